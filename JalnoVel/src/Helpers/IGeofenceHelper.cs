/*
 * Platform contract with one call that stops the geofence service.
 */
namespace JalnoVel.Helpers
{
    public interface IGeofenceHelper
    {
        void StopGeofenceService();
    }
}
