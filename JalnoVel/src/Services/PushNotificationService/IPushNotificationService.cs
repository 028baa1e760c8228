/*
 * Callbacks for push events: token refresh, ordinary and geofence notifications, user actions on
 * geofence notifications, and geofencing pings.
 */
using JalnoVel.Models;

namespace JalnoVel.Services.PushNotificationService
{
    public interface IPushNotificationService
    {
        void OnRefreshToken(string token);

        void OnReceive(PushNotification pushNotification);

        void OnGeofenceReceive(PushNotification pushNotification);

        void OnGeofenceNotificationAction(PushNotification pushNotification, PushNotification.ActionType action);

        void OnGeofencingPing(PushNotification pushNotification);
    }
}
