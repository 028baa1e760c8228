/*
 * Shared store for session and preference data: tokens, language, temperature unit, notification
 * and haptic flags, reference lists, and geofencing bookkeeping. Everything is read and written
 * through plain properties.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using JalnoVel.Models;
using static JalnoVel.Models.CountryProvince;
using JalnoVel.Models.Enum;

namespace JalnoVel.Services.CacheService
{
    public interface ICacheService
    {
        string UserJwtToken { get; set; }
        string RefreshToken { get; set; }
        Language Language { get; set; }
        bool NotificationsActive { get; set; }
        TemperatureUnitMeasure CurrentTemperatureUnitMeasure { get; set; }
        /// <summary>
        /// A BehaviorSubject replays its latest unit to each new subscriber, so an observer
        /// receives the current value as soon as it subscribes.
        /// </summary>
        BehaviorSubject<TemperatureUnitMeasure> CurrentTemperatureUnitMeasureSubject { get; set; }
        bool TapticFeedbackEnabled { get; set; }
        string InstallationUuid { get; set; }
        UserProfileValues UserProfileValues { get; set; }
        List<Country> Countries { get; set; }
        string PushNotificationToken { get; set; }

        void ResetUserData();

        /// <summary>
        /// The values are nullable, so a key can exist with no known in-or-out state.
        /// </summary>
        Dictionary<string, GeofencingState?> LastGeofenceStates { get; set; }
        Dictionary<string, DateTime> LastGeofenceUpdateForInstallation { get; set; }
        List<string> GeofencePushNotificationIds { get; set; }
        List<GeofencePushNotificationPair> GeofencePushNotificationPairs { get; set; }
    }
}
