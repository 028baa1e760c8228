/*
 * Eight function categories, valued from Actuator = 0 to AlwaysOnBehaviour = 7.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum FunctionCategory
    {
        Actuator,
        Light,
        Thermoregulation,
        EnergyManagement,
        Sensor,
        Motor,
        BurglarAlarm,
        AlwaysOnBehaviour
    }
}
