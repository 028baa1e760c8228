namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to LastAutotestType in the connector
    public enum LastAutotestType : byte
    {
        Button = 0,
        Timeout = 1,
        Remote = 2
    }
}
