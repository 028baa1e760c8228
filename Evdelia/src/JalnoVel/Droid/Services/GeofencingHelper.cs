/*
 * Starts and stops GeofenceService, the foreground location service that keeps geofencing alive.
 * Current is the helper of the running service and is null while it is stopped. From Android 8.0
 * on the service is started as a foreground service.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace JalnoVel.Droid.Services
{
    public class GeofencingHelper
    {
        public static GeofencingHelper Current { get; private set; }

        public static void StartGeofencingService()
        {
            var context = Application.Context;
            Current = Current ?? new GeofencingHelper();

            var intent = new Intent(context, typeof(GeofenceService));
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                context.StartForegroundService(intent);
            }
            else
            {
                context.StartService(intent);
            }
        }

        public static void StopGeofencingService()
        {
            var context = Application.Context;
            context.StopService(new Intent(context, typeof(GeofenceService)));
            Current = null;
        }
    }
}
