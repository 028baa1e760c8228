/*
 * Crono period that hands Go to its Action and exposes that action's referenced objects. When
 * Action is null or does not implement IReferencesObjects, it returns an empty array.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class GenericActionCronoPeriod : CronoPeriod, IReferencesObjects
    {
        public Action Action { get; set; }

        [ExcludeFromJson]
        public IEnumerable<object> ReferencedObjects
        {
            get { return (Action as IReferencesObjects)?.ReferencedObjects ?? new FunctionChannel[] { }; }
        }

        public override void Go()
        {
            // Action is dereferenced without a check, so it must be assigned before Go runs.
            Action.Go();
        }
    }
}
