/*
 * Keeps every cached value only in auto-properties, so nothing outlives the instance and nothing
 * is written to storage. The constructor seeds the temperature subject with the property's initial
 * value, which is the enum's default. Setting CurrentTemperatureUnitMeasure later does not push
 * anything to the subject.
 */
using System;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using System.Collections.Generic;
using System.Reactive.Subjects;
using static JalnoVel.Models.CountryProvince;

namespace JalnoVel.Services.CacheService
{
    public class InMemoryCacheService : ICacheService
    {
        public string UserJwtToken { get; set; }
        public string RefreshToken { get; set; }
        public Language Language { get; set; }
        public bool NotificationsActive { get; set; }
        public bool TapticFeedbackEnabled { get; set; }
        public TemperatureUnitMeasure CurrentTemperatureUnitMeasure { get; set; }
        public bool PushNotificationIsRegistered { get; set; }
        public string InstallationUuid { get; set; }
        public UserProfileValues UserProfileValues { get; set; }
        public List<Country> Countries { get; set; }
        public string PushNotificationToken { get; set; }
        public Dictionary<string, DateTime> LastGeofenceUpdateForInstallation { get; set; }
        public List<string> GeofencePushNotificationIds { get; set; }
        public List<GeofencePushNotificationPair> GeofencePushNotificationPairs { get; set; }
        public BehaviorSubject<TemperatureUnitMeasure> CurrentTemperatureUnitMeasureSubject { get; set; }
        public Dictionary<string, GeofencingState?> LastGeofenceStates { get; set; }

        public InMemoryCacheService()
        {
            CurrentTemperatureUnitMeasureSubject = new BehaviorSubject<TemperatureUnitMeasure>(CurrentTemperatureUnitMeasure);
        }

        public void ResetUserData()
        {
            // Blanks the two tokens and the installation id with empty strings, the same value the
            // persistent getters return when unset; PushNotificationToken and every other property
            // keep their values.
            UserJwtToken = "";
            RefreshToken = "";
            InstallationUuid = "";
        }


  }
}
