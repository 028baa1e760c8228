/*
 * Keeps the two boolean force flags and their setters from IPriorityOnOff, but drops its three
 * priority commands.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPriorityOnOffSensor
    {
        IStateProperty<bool> ForceValue { get; }
        IStateProperty<bool> ForceControl { get; }

        void SetForceControl(bool v);
        void SetForceValue(bool v);
    }
}
