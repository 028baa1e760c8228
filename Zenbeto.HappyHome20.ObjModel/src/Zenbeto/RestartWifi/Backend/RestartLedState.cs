namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to RestartLedState int the connector
    public enum RestartLedState : byte
    {
        None = 0,
        Off = 1,
        On = 2,
        Duty50_1Hz = 3,
        Duty50_10Hz = 4,
        sec5_ms150_ms250_ms150 = 5,
        Duty50_1Hz_Sync = 6,
        sec1_ms150_ms250_ms150 = 7
    }

}
