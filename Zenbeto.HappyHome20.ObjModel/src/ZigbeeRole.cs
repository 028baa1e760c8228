/*
 * Zigbee node roles; Undefined = 0 is also the default value of an uninitialized field.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum ZigbeeRole
    {
        Undefined,
        Coordinator,
        Router,
        EndDevice
    }
}
