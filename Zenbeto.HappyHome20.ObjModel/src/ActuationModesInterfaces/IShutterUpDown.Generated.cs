/*
 * A moving flag and an UpDown direction as state, with parameterless commands to move up, move
 * down and stop.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IShutterUpDown
    {
        IStateProperty<bool> IsMoving { get; }
        IStateProperty<UpDown> MovingDirection { get; }

        void Up();
        void Down();
        void StopMovement();
    }
}
