/*
 * An abstract FunctionChannel whose only addition is IsActuator returning true for every subclass.
 */
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class ActuatorChannel : FunctionChannel
    {
        public override bool IsActuator { get { return true; } }
    }
}
