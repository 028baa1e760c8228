/*
 * Base for sensor channels: IsActuator returns false, and Targets, marked MainLocation so that
 * IsPtr reports false for it, holds their sensor–actuator associations.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class SensorChannel : FunctionChannel
    {
        public override bool IsActuator { get { return false; } }

        [MainLocation]
        public IEnumerable<SensorActuatorAssociation> Targets;
    }
}
