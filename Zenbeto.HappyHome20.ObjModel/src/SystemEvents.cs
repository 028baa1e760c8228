/*
 * Five system events: sunrise, sunset, hub power-up, and KNX bus connect and disconnect.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum SystemEvents
    {
        Sunrise,
        Sunset,
        HubPoweredUp,
        KnxBusConnected,
        KnxBusDisconnected
    }
}
