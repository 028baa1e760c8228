/*
 * Declares every IShutterUpDown member plus a SetMoving command taking a bool; the two interfaces
 * are unrelated types.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IShutterUpDownSensor
    {
        IStateProperty<bool> IsMoving { get; }
        IStateProperty<UpDown> MovingDirection { get; }

        void Up();
        void Down();
        void SetMoving(bool v);
        void StopMovement();
    }
}
