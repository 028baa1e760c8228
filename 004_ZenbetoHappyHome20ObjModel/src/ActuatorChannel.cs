using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using static Zenbeto.HappyHome20.ObjModel.FunctionChannel.Attributemap;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class ActuatorChannel : FunctionChannel
    {
        public override bool IsActuator { get { return true; } }
    }
}
