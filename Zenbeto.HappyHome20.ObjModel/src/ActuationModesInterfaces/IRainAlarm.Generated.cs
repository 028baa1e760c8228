/*
 * Rain alarm as boolean state, with parameterless commands to set it and to reset it.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IRainAlarm
    {
        IStateProperty<bool> RainAlarm { get; }
        void SetRainAlarm();
        void ResetRainAlarm();
    }
}
