/*
 * Runs geofencing as a foreground location service that keeps a low-importance notification on
 * screen. Each start builds that notification, registers its channel once per process on Android
 * 8.0 and later, promotes the service to the foreground and keeps a reference to
 * `GeofencingHelper.Current`. Binding hands clients a `GeofencingServiceBinder` that wraps this
 * service. Through it, clients call `StartGeofencingUpdates` or `StopLocationUpdates`, which pass
 * straight on to the static `GeofencingHelper` methods.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace JalnoVel.Droid.Services
{
    [Service(Exported = false,
        ForegroundServiceType = ForegroundService.TypeLocation)]
    public class GeofenceService : Service
    {
        public static string NotificationChannelId { get; set; } = "geofencing-notification-channel-id";
        public static string NotificationChannelName { get; set; } = "Geofencing";

        private IBinder? _binder;
        /// <summary>
        /// Static, so channel creation runs at most once per process, however many times
        /// `OnStartCommand` is called.
        /// </summary>
        private static bool _channelCreated = false;

        public GeofencingHelper GeofencingHelperInstance { get; private set; }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var notificationBuilder = new AndroidX.Core.App.NotificationCompat.Builder(this, NotificationChannelId);

            var notificationIntent = new Intent(this, typeof(MainActivity));
            notificationIntent.PutExtra("tracking", true);
            // `ClearTop` together with `SingleTop` brings an existing `MainActivity` to the top
            // and hands it this intent, rather than stacking a second instance.
            notificationIntent.AddFlags(ActivityFlags.ClearTop);
            notificationIntent.AddFlags(ActivityFlags.SingleTop);

            // `PendingIntentFlags.Immutable` exists only from API 23 (M), so older devices get
            // `UpdateCurrent` alone. `UpdateCurrent` replaces the extras of an existing pending
            // intent that has request code 0.
            var intentFlags = Build.VERSION.SdkInt >= BuildVersionCodes.M ? PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent : PendingIntentFlags.UpdateCurrent;
            var pendingIntent = PendingIntent.GetActivity(this, 0, notificationIntent, intentFlags);

            var notification = notificationBuilder.SetContentIntent(pendingIntent)
                                    .SetSmallIcon(Resource.Drawable.app_logo_notification)
                                    .SetAutoCancel(true)
                                    .SetTicker(Android.App.Application.Context.Resources.GetString(Resource.String.geofenceNotificationTicker))
                                    .SetContentTitle(Android.App.Application.Context.Resources.GetString(Resource.String.geofenceNotificationTitle))
                                    .SetContentText(Android.App.Application.Context.Resources.GetString(Resource.String.geofenceNotificationMessage))
                                    .SetBadgeIconType(AndroidX.Core.App.NotificationCompat.BadgeIconNone)
                                    .Build();

            // The `as` cast gives null rather than throwing, which the check below relies on.
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            // notifications for Android 8.0 (Oreo) and higher
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && !_channelCreated)
            {
                var channel = new NotificationChannel(NotificationChannelId, NotificationChannelName, NotificationImportance.Low);
                // The flag is set as soon as the channel object exists, before it is registered.
                _channelCreated = true;

                channel.EnableLights(true);
                channel.EnableVibration(false);
                channel.SetShowBadge(false);

                if (notificationManager != null)
                {
                    notificationManager.CreateNotificationChannel(channel);
                }
            }

            // On Android 8.0 and later this has to follow channel creation, because the
            // notification was built against `NotificationChannelId`.
            StartForeground(16, notification);

            GeofencingHelperInstance = GeofencingHelper.Current;

            // `Sticky` asks the system to recreate the service after killing it. `OnStartCommand`
            // then runs again, possibly with a null intent.
            return StartCommandResult.Sticky;
        }

        public override IBinder? OnBind(Intent intent)
        {
            // Each bind creates a new binder, and `_binder` keeps only the latest one.
            _binder = new GeofencingServiceBinder(this);
            return _binder;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Raises event notifications.
        /// </summary>
        public void StartGeofencingUpdates()
        {
            GeofencingHelper.StartGeofencingService();
        }

        /// <summary>
        /// Stops event notifications.
        /// </summary>
        public void StopLocationUpdates()
        {
            GeofencingHelper.StopGeofencingService();

        }
    }
}
