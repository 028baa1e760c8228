/*
 * Forced on/off control: a force-control flag and a forced value, both boolean state, with three
 * priority commands alongside a direct setter for each flag.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IPriorityOnOff
    {
        IStateProperty<bool> ForceValue { get; }
        IStateProperty<bool> ForceControl { get; }

        void PriorityOn();
        void PriorityOff();
        void PriorityNotSet();
        void SetForceControl(bool v);
        void SetForceValue(bool v);

    }
}
