/*
 * Same members as IShutterPosition, lift-position command included, declared as a separate
 * unrelated type.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IShutterPositionSensor
    {
        IStateProperty<float> Position { get; }

        void GoToLiftPosition(float v);
    }
}
