namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to LastBreakReason in the connector
    public enum LastBreakReason : byte
    {
        NoBreak = 0,
        RCDBreaker = 1,
        ThermalMagneticBreaker = 2,
        Autotest = 3
    }

}
