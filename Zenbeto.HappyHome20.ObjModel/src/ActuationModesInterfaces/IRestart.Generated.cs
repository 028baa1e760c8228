/*
 * Exposes a restart device as read-only state properties, typed by primitives and by the byte and
 * ushort enums of Zenbeto.RestartWifi.Backend, plus two parameterless commands, Restart and
 * RestartWithReset.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.RestartWifi.Backend;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    [TSInclude]
    public partial interface IRestart
    {
        IStateProperty<DateTime> LastRestart { get; }
        IStateProperty<CriticalEvent> CriticalEvent { get; }
        IStateProperty<bool> HandleState { get; }
        IStateProperty<int> VLine { get; }
        IStateProperty<int> TemperatureK { get; }
        IStateProperty<RestartState> State { get; }
        IStateProperty<RestartGeneralState> GeneralState { get; }
        /// <summary>
        /// RestartAnomalies is a Flags enum, so one value can carry several anomalies at once; for
        /// example 5 is 1 | 4, meaning Motor and HandleNotLow together.
        /// </summary>
        IStateProperty<RestartAnomalies> Anomalies { get; }
        IStateProperty<int> LastReleaseTimeMs { get; }
        IStateProperty<LastRestartType> LastRestartType { get; }
        IStateProperty<bool> AuxState { get; }
        IStateProperty<RestartLedState> UprLedGreen { get; }
        IStateProperty<RestartLedState> UprLedRed { get; }
        IStateProperty<RestartLedState> DwgLed { get; }
        IStateProperty<RestartLedState> AuxMode { get; }
        IStateProperty<int> RestartsCounter { get; }
        IStateProperty<LastBreakReason> LastBreakReason { get; }

        void Restart();
        void RestartWithReset();
    }
}
