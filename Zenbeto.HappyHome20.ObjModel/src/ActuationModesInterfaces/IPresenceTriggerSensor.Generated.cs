/*
 * Read-only occupancy flag as boolean state, without the two actions IPresenceTrigger declares.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPresenceTriggerSensor
    {
        IStateProperty<bool> IsOccupied { get; }
    }
}
