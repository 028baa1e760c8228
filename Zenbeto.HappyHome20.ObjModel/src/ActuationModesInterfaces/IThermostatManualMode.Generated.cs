/*
 * Manual-mode flag as boolean state, with one setter that takes the new flag value.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IThermostatManualMode
    {
        IStateProperty<bool> IsThermostatInManualMode { get; }

        void SetThermostatManualMode(bool v);
    }
}
