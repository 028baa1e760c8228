/*
 * Always-on logic object stored under the Timers container. It pairs a Schedule with an Action and
 * a repetition interval in minutes, and its bind, unbind and Init hooks are empty.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class Timer : AlwaysOnLogicBase
    {
        protected override string ContainerName => "Timers";

        public string RefId { get; set; }
        
        public Schedule Schedule { get; set; }

        public Action Action { get; set; }

        public int RepetitionIntervalMinutes { get; set; }

        /// <summary>
        /// Kept out of JSON, so it is lost when the object is serialized.
        /// </summary>
        [ExcludeFromJson]
        public int? elapsedMinSinceLastSchedule;

        public override void BindPropertyChange() {}
        public override void UnbindPropertyChange() {}
        public override void Init() {}

        /// <summary>
        /// A timer whose Id starts with TEMP- reports as invalid. Id must be non-null, or
        /// StartsWith throws.
        /// </summary>
        [ExcludeFromJson]
        public bool IsValid { get { return !Id.StartsWith("TEMP-"); } }

        /// <summary>
        /// Returns an empty array when Action is null or does not implement IReferencesObjects.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            get { return (Action as IReferencesObjects)?.ReferencedObjects ?? new FunctionChannel[] { }; }
        }
    }
}
