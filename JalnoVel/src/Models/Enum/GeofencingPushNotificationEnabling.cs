/*
 * A two-way switch that allows or denies geofencing push notifications.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum GeofencingPushNotificationEnabling
    {
        Allow,
        Deny
    }
}
