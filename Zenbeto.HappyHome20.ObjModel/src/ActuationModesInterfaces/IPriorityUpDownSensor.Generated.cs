/*
 * Keeps the force-control flag, the UpDown force direction and their two setters from
 * IPriorityUpDown, without its three priority commands.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPriorityUpDownSensor
    {
        IStateProperty<UpDown> ForceUpDownDirection { get; }
        IStateProperty<bool> ForceUpDownControl { get; }

        void SetUpDownForceControl(bool v);
        void SetForceUpDownDirection(UpDown v);
    }
}
