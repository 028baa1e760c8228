/*
 * Whether the geofence popup should be shown or hidden.
 */
namespace JalnoVel.Models.Enum
{
    public enum GeofencePopupAction
    {
        SHOW,
        HIDE
    }
}
