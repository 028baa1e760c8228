/*
 * Three reconnect policies valued 0 to 2, two of them named relative to the disconnect policy.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum ReconnectPolicy
    {
        AsDisconnectPolicy,
        AsNotDisconnectPolicy,
        Manual
    }
}
