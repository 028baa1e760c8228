/*
 * Abstract base for home-automation devices. It holds identifying strings, channels and global
 * settings, and a parent hub reference that is kept out of JSON. It also has overridable defaults
 * for firmware version, receiver power and virtuality.
 */
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExamineDerived]
    public abstract class HADevice
    {
        [ExcludeFromJson, PutParentHere]
        public ElveVo ContainingHub { get; set; }
        public string GWCode { get; set; }
        public string ManufacturerName { get; set; }
        public string ModelName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Reports "?" unless a subclass overrides it.
        /// </summary>
        public virtual string FWVersion => "?";
        public abstract string IndividualAddress { get; }
        public List<FunctionChannel> Channels { get; set; }
        public IEnumerable<Setting> GlobalSettings { get; set; }
        [ExcludeFromJson]
        public virtual bool IsReceiverAlwaysOn => true;
        [ExcludeFromJson]
        public virtual bool IsVirtual => false;
        /// <summary>
        /// Starts as an empty dictionary, so reads need no null check unless a caller assigns null.
        /// </summary>
        public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();
    }
}
