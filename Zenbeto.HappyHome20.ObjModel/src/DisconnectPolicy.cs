/*
 * Three disconnect policies, one priority-driven and two consumption-driven, valued 0 to 2.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum DisconnectPolicy
    {
        PriorityDriven,
        ConsumptionDriven,
        ConsumptionDrivenDesc
    }
}
