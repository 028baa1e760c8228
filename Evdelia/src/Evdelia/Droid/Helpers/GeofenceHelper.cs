/*
 * Stops the geofencing foreground service for the shared code.
 */
using JalnoVel.Droid.Services;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.GeofenceHelper))]
namespace Evdelia.Droid.Helpers
{
    public class GeofenceHelper : IGeofenceHelper
    {
        public void StopGeofenceService()
        {
            GeofencingHelper.StopGeofencingService();
        }
    }
}
