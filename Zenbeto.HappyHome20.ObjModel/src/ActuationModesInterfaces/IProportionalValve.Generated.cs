/*
 * Separate float apertures for heating and cooling as state, each with its own setter taking a
 * float value.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IProportionalValve
    {
        IStateProperty<float> HeatAperture { get; }
        IStateProperty<float> CoolAperture { get; }

        void SetHeatValue(float value);
        void SetCoolValue(float value);
    }
}
