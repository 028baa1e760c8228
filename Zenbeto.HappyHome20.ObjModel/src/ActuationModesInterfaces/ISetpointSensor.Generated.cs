/*
 * Declares the same setpoint state, setter and step commands as ISetpoint, but as an unrelated
 * type.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface ISetpointSensor
    {
        IStateProperty<float> Setpoint { get; }

        void SetSetpoint(float t);
        void SetpointUp();
        void SetpointDown();
    }
}
