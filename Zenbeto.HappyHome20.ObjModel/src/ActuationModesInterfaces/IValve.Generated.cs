/*
 * Independent heating and cooling on/off flags as boolean state, each with its own turn-on and
 * turn-off command.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IValve
    {
        IStateProperty<bool> HeatOnOff { get; }
        IStateProperty<bool> CoolOnOff { get; }

        void TurnOnHeat();
        void TurnOffHeat();
        void TurnOnCool();
        void TurnOffCool();
    }
}
