/*
 * Timing-active flag as boolean state, with parameterless commands to start, stop and toggle
 * timing.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface ITimed
    {
        IStateProperty<bool> IsTimingActive { get; }

        void StartTiming();
        void StopTiming();
        void ToggleTiming();
    }
}
