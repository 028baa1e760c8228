/*
 * Two receivers for system broadcasts. One restarts the geofence service after a full boot when
 * the plugin still holds regions. The other pushes the current GPS provider state into a subject
 * whenever location providers change.
 */
using System.Reactive.Subjects;

using Android.App;
using Android.Content;
using Android.Locations;
using Android.Util;

using Plugin.Geofence;

namespace JalnoVel.Droid.Receivers
{
    [BroadcastReceiver(Enabled = true,
        Name = "jalnoVel.droid.receivers.bootBroadcastReceiver",
        Exported = false)]
    [IntentFilter(new[] { Intent.ActionBootCompleted, Intent.ActionLockedBootCompleted })]
    public class BootBroadcastReceiver : BroadcastReceiver
    {
        private static readonly string TAG = "ZenbetoBootBroadcastReceiver";

        public override void OnReceive(Context context, Intent intent)
        {
            bool isBootCompleted = false;
            string action = intent.Action;

            Log.Info(TAG, "===> BootBroadcastReceiver: Receive action " + action + ", user unlocked");

            // Both boot actions are filtered, but only `ActionBootCompleted` gets past this check.
            // A locked-boot broadcast logs its action and then returns.
            if (Intent.ActionBootCompleted == action)
            {
                isBootCompleted = true;
            }

            if (!isBootCompleted)
            {
                return;
            }

            Log.Info(TAG, "===> BootBroadcastReceiver: Starting geofence service");

            var regions = CrossGeofence.Current.Regions;

            // If no regions are stored, nothing is started.
            if (regions.Count > 0)
            {
                Droid.Services.GeofencingHelper.StartGeofencingService();
            }
        }
    } //end class


    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { LocationManager.ProvidersChangedAction })]
    public class LocationReceiver : BroadcastReceiver
    {
        // Assigned by whoever registers the receiver. While it is null, broadcasts are dropped by
        // the `?.` below.
        public ISubject<bool> GpsIsEnabledSubject { get; set; }

        public override void OnReceive(Context context, Intent intent)
        {
            LocationManager locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
            // The state is queried fresh rather than read from the intent. Every providers-changed
            // broadcast emits, so the same value can repeat.
            bool isGpsEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);

            GpsIsEnabledSubject?.OnNext(isGpsEnabled);
        }
    }
}
