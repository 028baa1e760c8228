/*
 * Push-notification contract: set it up, refresh the token, and clear the badge.
 */
namespace JalnoVel.Helpers
{
    public interface IPushNotificationHelper
    {
        void InitializePushNotification();

        void RefreshPushNotificationToken();

        void ClearPushNotificationBadge();
    }
}
