/*
 * Persists app settings and session data in the platform settings store through CrossSettings,
 * with one key per value. Simple values such as tokens, installation id, flags and enums stored as
 * strings are read and written straight through on every access. Lists, dictionaries and the
 * profile object are JSON-serialized with Newtonsoft.Json. After the first successful read or any
 * assignment they are kept in a private field, so later reads skip parsing. The temperature unit
 * also feeds a BehaviorSubject that the constructor seeds from the stored value, and ResetUserData
 * clears only the session-related keys.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using JalnoVel.Models;
using static JalnoVel.Models.CountryProvince;
using JalnoVel.Models.Enum;
using Plugin.Settings;
using JalnoVel.Helpers.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JalnoVel.Services.CacheService
{
    public class CacheService : ICacheService
    {
        /// <summary>
        /// Keys under which each value is stored in CrossSettings; renaming one makes previously
        /// saved data unreachable, since reads would fall back to their defaults.
        /// </summary>
        const string UserTokenCacheKey = "thermoice.usertoken_key";
        const string RefreshTokenCacheKey = "thermoice.refreshtoken_key";
        const string LanguageCacheKey = "thermoice.language_key";
        const string NotificationsActiveCacheKey = "thermoice.notification_status_key";
        const string TapticFeedbackEnabledCacheKey = "thermoice.taptic_feedback_enabled_key";
        const string TemperatureUnitCacheKey = "thermoice.temperature_unit_key";
        const string CountriesCacheKey = "thermoice.countries_key";
        const string UserProfileValuesCacheKey = "thermoice.user_profile_values_key";
        const string InstallationIdCacheKey = "thermoice.installation_id";
        const string PushNotificationTokenKey = "thermoice.pushnotificationtoken_key";
        const string LastGeofenceUpdateInstallationsKey = "thermoice.lastgeofenceupdateinstallations_key";
        const string LastGeofenceStatesKey = "thermoice.lastgeofencestates_key";
        const string GeofencePushNotificationIdsCacheKey = "thermoice.geofencepushnotificationids_key";
        const string GeofencePushNotificationPairsCacheKey = "thermoice.geofencepushnotificationpairs_key";


        /// <summary>
        /// Day-first format with a dot between hour and minute and no seconds, so DateTime values
        /// written with DateTimeConverter lose their seconds when read back.
        /// </summary>
        public static readonly string DateTimeFormat = "dd/MM/yyyy H.mm";
        public static readonly IsoDateTimeConverter DateTimeConverter = new IsoDateTimeConverter {DateTimeFormat = DateTimeFormat};

        /// <summary>
        /// In-memory copies of the JSON-backed values; null means not loaded yet, so the matching
        /// getter parses the stored string on its next access.
        /// </summary>
        List<Country> _countries;
        List<string> _geofencePushNotificationIds;
        List<GeofencePushNotificationPair> _geofencePushNotificationPairs;
        Dictionary<string, GeofencingState?> _lastGeofenceStates;
        Dictionary<string, DateTime> _lastGeofenceUpdateForInstallation;

        UserProfileValues _userProfileValues;


        public string UserJwtToken
        {
            // Returns an empty string, not null, when no token has been stored.
            get => CrossSettings.Current.GetValueOrDefault(UserTokenCacheKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(UserTokenCacheKey, value);
        }

        public string RefreshToken
        {
            get => CrossSettings.Current.GetValueOrDefault(RefreshTokenCacheKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(RefreshTokenCacheKey, value);
        }

        public Language Language
        {
            // The enum is stored as its string form; when nothing is stored, the string for
            // Language.None is parsed back, so the getter yields None.
            get => EnumExtensions<Language>.GetEnumValueFromString(CrossSettings.Current.GetValueOrDefault(LanguageCacheKey, EnumExtensions<Language>.GetEnumValueString(Language.None)));
            set => CrossSettings.Current.AddOrUpdateValue(LanguageCacheKey, EnumExtensions<Language>.GetEnumValueString(value));
        }

        public bool NotificationsActive
        {
            // Defaults to true when the key has never been written.
            get => CrossSettings.Current.GetValueOrDefault(NotificationsActiveCacheKey, true);
            set => CrossSettings.Current.AddOrUpdateValue(NotificationsActiveCacheKey, value);
        }

        public bool TapticFeedbackEnabled
        {
            get => CrossSettings.Current.GetValueOrDefault(TapticFeedbackEnabledCacheKey, true);
            set
            {
                // Keeps the app-wide flag in step with the stored value; the constructor does the
                // same at startup.
                App.HapticFeedbackEnabled = value;
                CrossSettings.Current.AddOrUpdateValue(TapticFeedbackEnabledCacheKey, value);
            }
        }

        public TemperatureUnitMeasure CurrentTemperatureUnitMeasure
        {
            // Falls back to Celsius when no unit is stored.
            get => EnumExtensions<TemperatureUnitMeasure>.GetEnumValueFromString(CrossSettings.Current.GetValueOrDefault(TemperatureUnitCacheKey, EnumExtensions<TemperatureUnitMeasure>.GetEnumValueString(TemperatureUnitMeasure.Celsius)));
            set
            {
                // Persists before notifying, so a subscriber that reads this property inside its
                // callback already sees the new unit.
                CrossSettings.Current.AddOrUpdateValue(TemperatureUnitCacheKey, EnumExtensions<TemperatureUnitMeasure>.GetEnumValueString(value));
                CurrentTemperatureUnitMeasureSubject.OnNext(value);
            }
        }

        public string InstallationUuid
        {
            get => CrossSettings.Current.GetValueOrDefault(InstallationIdCacheKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(InstallationIdCacheKey, value);
        }

        public List<Country> Countries
        {
            get
            {
                // Lazy load: the stored JSON is parsed once and kept in _countries.
                if (_countries == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(CountriesCacheKey, string.Empty);
                    // Unlike the geofence collections, an absent value yields null here, and
                    // nothing is cached, so the store is checked again on the next read.
                    if (string.IsNullOrEmpty(savedString)) return null;

                    _countries = JsonConvert.DeserializeObject<List<Country>>(savedString, DateTimeConverter);
                }

                return _countries;
            }

            set
            {
                // Assigning null clears both the cached copy and the stored key.
                if (value == null)
                {
                    _countries = null;
                    CrossSettings.Current.Remove(CountriesCacheKey);
                }
                else
                {
                    // Serialized before the field is assigned, so if serialization throws neither
                    // the cache nor the store changes. The instance itself is cached, so in-place
                    // changes show up in reads but are not saved until it is assigned again.
                    var savedString = JsonConvert.SerializeObject(value);
                    _countries = value;
                    CrossSettings.Current.AddOrUpdateValue(CountriesCacheKey, savedString);
                }
            }
        }

        public List<string> GeofencePushNotificationIds
        {
            get
            {
                if (_geofencePushNotificationIds == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(GeofencePushNotificationIdsCacheKey, string.Empty);
                    // With nothing stored, a new empty list is returned on each call and not kept,
                    // so items added to it are lost unless the list is assigned back through the
                    // setter.
                    if (string.IsNullOrEmpty(savedString)) return new List<string>();

                    _geofencePushNotificationIds = JsonConvert.DeserializeObject<List<string>>(savedString, DateTimeConverter);
                }

                return _geofencePushNotificationIds;
            }

            set
            {
                if (value == null)
                {
                    // Null becomes an empty cached list, so later reads return that list without
                    // touching the store.
                    _geofencePushNotificationIds = new List<string>();
                    CrossSettings.Current.Remove(GeofencePushNotificationIdsCacheKey);
                }
                else
                {
                    var savedString = JsonConvert.SerializeObject(value);
                    _geofencePushNotificationIds = value;
                    CrossSettings.Current.AddOrUpdateValue(GeofencePushNotificationIdsCacheKey, savedString);
                }
            }
        }

        public List<GeofencePushNotificationPair> GeofencePushNotificationPairs
        {
            get
            {
                if (_geofencePushNotificationPairs == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(GeofencePushNotificationPairsCacheKey, string.Empty);
                    // Same rule as GeofencePushNotificationIds: an empty list that is not cached
                    // when the key is absent.
                    if (string.IsNullOrEmpty(savedString)) return new List<GeofencePushNotificationPair>();

                    _geofencePushNotificationPairs = JsonConvert.DeserializeObject<List<GeofencePushNotificationPair>>(savedString, DateTimeConverter);
                }

                return _geofencePushNotificationPairs;
            }

            set
            {
                if (value == null)
                {
                    _geofencePushNotificationPairs = new List<GeofencePushNotificationPair>();
                    CrossSettings.Current.Remove(GeofencePushNotificationPairsCacheKey);
                }
                else
                {
                    var savedString = JsonConvert.SerializeObject(value);
                    _geofencePushNotificationPairs = value;
                    CrossSettings.Current.AddOrUpdateValue(GeofencePushNotificationPairsCacheKey, savedString);
                }
            }
        }

        public Dictionary<string, GeofencingState?> LastGeofenceStates
        {
            get
            {
                if (_lastGeofenceStates == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(LastGeofenceStatesKey, string.Empty);
                    if (string.IsNullOrEmpty(savedString)) return new Dictionary<string, GeofencingState?>();

                    // Parsed without DateTimeConverter; each value may be null.
                    _lastGeofenceStates = JsonConvert.DeserializeObject<Dictionary<string, GeofencingState?>>(savedString);
                }

                return _lastGeofenceStates;
            }

            set
            {
                if (value == null)
                {
                    _lastGeofenceStates = new Dictionary<string, GeofencingState?>();
                    CrossSettings.Current.Remove(LastGeofenceStatesKey);
                }
                else
                {
                    var savedString = JsonConvert.SerializeObject(value);
                    _lastGeofenceStates = value;
                    CrossSettings.Current.AddOrUpdateValue(LastGeofenceStatesKey, savedString);
                }
            }
        }

        public Dictionary<string, DateTime> LastGeofenceUpdateForInstallation
        {
            get
            {
                if (_lastGeofenceUpdateForInstallation == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(LastGeofenceUpdateInstallationsKey, string.Empty);
                    if (string.IsNullOrEmpty(savedString)) return new Dictionary<string, DateTime>();

                    // Read with DateTimeConverter, matching the setter, so timestamps round-trip
                    // through DateTimeFormat.
                    _lastGeofenceUpdateForInstallation = JsonConvert.DeserializeObject<Dictionary<string, DateTime>>(savedString, DateTimeConverter);
                }

                return _lastGeofenceUpdateForInstallation;
            }

            set
            {
                if (value == null)
                {
                    _lastGeofenceUpdateForInstallation = new Dictionary<string, DateTime>();
                    CrossSettings.Current.Remove(LastGeofenceUpdateInstallationsKey);
                }
                else
                {
                    // Unlike the other collection setters, this one serializes with
                    // DateTimeConverter, so stored dates follow DateTimeFormat.
                    var savedString = JsonConvert.SerializeObject(value, DateTimeConverter);
                    _lastGeofenceUpdateForInstallation = value;
                    CrossSettings.Current.AddOrUpdateValue(LastGeofenceUpdateInstallationsKey, savedString);
                }
            }
        }

        public UserProfileValues UserProfileValues
        {
            get
            {
                if (_userProfileValues == null)
                {
                    var savedString = CrossSettings.Current.GetValueOrDefault(UserProfileValuesCacheKey, string.Empty);
                    // Returns null when no profile is stored, so callers must handle a missing
                    // profile.
                    if (string.IsNullOrEmpty(savedString)) return null;

                    _userProfileValues = JsonConvert.DeserializeObject<UserProfileValues>(savedString, DateTimeConverter);
                }

                return _userProfileValues;
            }

            set
            {
                if (value == null)
                {
                    _userProfileValues = null;
                    CrossSettings.Current.Remove(UserProfileValuesCacheKey);
                }
                else
                {
                    var savedString = JsonConvert.SerializeObject(value);
                    _userProfileValues = value;
                    CrossSettings.Current.AddOrUpdateValue(UserProfileValuesCacheKey, savedString);
                }
            }
        }

        public string PushNotificationToken
        {
            get => CrossSettings.Current.GetValueOrDefault(PushNotificationTokenKey, string.Empty);
            set => CrossSettings.Current.AddOrUpdateValue(PushNotificationTokenKey, value);
        }

        /// <summary>
        /// A BehaviorSubject hands a new subscriber the latest unit immediately. Replacing this
        /// instance detaches existing subscribers from the updates the unit setter pushes.
        /// </summary>
        public BehaviorSubject<TemperatureUnitMeasure> CurrentTemperatureUnitMeasureSubject { get; set; }

        public CacheService()
        {
            // Seeds the subject from the stored unit, so the first value subscribers see matches
            // what the property returns.
            CurrentTemperatureUnitMeasureSubject = new BehaviorSubject<TemperatureUnitMeasure>(CurrentTemperatureUnitMeasure);
            // Copies the stored haptic preference to the app-wide flag at startup; the setter is
            // the only other place here that updates it.
            App.HapticFeedbackEnabled = TapticFeedbackEnabled;
        }

        public void ResetUserData()
        {
            // Removes only the two tokens, the installation id and the push token; language,
            // preferences, countries, profile values and geofence data stay. None of these four
            // keys has a cached field, so reads return empty strings right away.
            CrossSettings.Current.Remove(UserTokenCacheKey);
            CrossSettings.Current.Remove(RefreshTokenCacheKey);
            CrossSettings.Current.Remove(InstallationIdCacheKey);
            CrossSettings.Current.Remove(PushNotificationTokenKey);   
        }
    }
}
