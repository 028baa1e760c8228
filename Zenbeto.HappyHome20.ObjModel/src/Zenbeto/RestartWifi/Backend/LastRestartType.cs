namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to LastRestartType in the connector
    public enum LastRestartType : byte
    {
        Device = 0,
        Remote = 1
    }

}
