/*
 * Push notifications for the shared code. The push manager is set up when the application starts
 * (MainApplication), so initialising leaves nothing to do. Refreshing hands the current
 * registration token to the push-notification service, which stores it and sends it to the backend
 * for the signed-in user. Android has no badge count of its own: clearing the badge removes the
 * push notifications from the notification bar, while the geofencing service keeps its notice.
 */
using Android.App;
using Android.Content;
using FreshMvvm;
using JalnoVel.Helpers;
using JalnoVel.Services.PushNotificationService;
using Plugin.PushNotification;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.PushNotificationHelper))]
namespace Evdelia.Droid.Helpers
{
    public class PushNotificationHelper : IPushNotificationHelper
    {
        public void InitializePushNotification()
        {
        }

        public void RefreshPushNotificationToken()
        {
            // Before the push service has issued a token there is nothing to send.
            string token = CrossPushNotification.Current.Token;
            if (!string.IsNullOrEmpty(token))
            {
                FreshIOC.Container.Resolve<IPushNotificationService>().OnRefreshToken(token);
            }
        }

        public void ClearPushNotificationBadge()
        {
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            foreach (var statusBarNotification in notificationManager.GetActiveNotifications())
            {
                if (statusBarNotification.Notification.ChannelId == PushNotificationManager.DefaultNotificationChannelId)
                {
                    notificationManager.Cancel(statusBarNotification.Tag, statusBarNotification.Id);
                }
            }
        }
    }
}
