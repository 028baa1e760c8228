/*
 * Forced up/down control: a boolean force-control flag and an UpDown force direction as state,
 * three priority commands, and one setter for each state property.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPriorityUpDown
    {
        IStateProperty<UpDown> ForceUpDownDirection { get; }
        IStateProperty<bool> ForceUpDownControl { get; }

        void PriorityUp();
        void PriorityDown();
        void PriorityUpDownNotSet();
        void SetUpDownForceControl(bool v);
        void SetForceUpDownDirection(UpDown v);
    }
}
