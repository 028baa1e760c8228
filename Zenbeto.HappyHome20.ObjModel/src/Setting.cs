/*
 * A named setting with an untyped value; binding groups and associations hold lists of these.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public class Setting
    {
        public virtual string Name { get; set; }
        public virtual object Value { get; set; }
    }
}
