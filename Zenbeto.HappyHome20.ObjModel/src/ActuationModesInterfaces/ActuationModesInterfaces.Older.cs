// Older copies of six interfaces, from before the *.Generated.cs files; the implementers use the Generated copies.
// Kept out of the build (<Compile Remove> in the csproj).
using System;
using Zenbeto.RestartWifi.Backend;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [Attributes.TSInclude]
    public interface IOnOff
    {
        [Attributes.InternalUse] IStateProperty<bool> OnOffState { get; }

        void On();

        void Off();

        void SwitchState();
    }

    [Attributes.TSInclude]
    public interface IOnOffSensor
    {
        IStateProperty<bool> OnOffState { get; }
    }

    /// <summary>
    /// Map the Open/Close/Stop state encoding
    /// </summary>
    [Attributes.TSInclude]
    public interface IShutterUpDown
    {
        void MoveUp();
        void MoveDown();
        void Stop();
    }

    [Attributes.TSInclude]
    public interface ISetCurrentSetpoint
    {
        /// <summary>
        /// Property SetpointSettingMode
        /// </summary>
        IStateProperty<int> SetpointSettingMode { get; }
    }

    /// <summary>
    /// Map the Day of Week and Time state encoding
    /// </summary>
    [Attributes.TSInclude]
    public interface ITime
    {
        IStateProperty<TimeOnly> Time { get; }
        IStateProperty<string> TimeAsString { get; }
        IStateProperty<DayOfTheWeek?> DayOfWeek { get; }
        IStateProperty<string> TimeOfDayAsString { get; }
    }

    [Attributes.TSInclude]
    public interface ISetpointMode
    {
        IStateProperty<SetpointMode> ModeCurrentSetpoint { get; }
        void SetSetpointMode(SetpointMode mode);
    }
}
