/*
 * Asynchronous contract for the backend covering authentication, user profile, language,
 * installations and their users, thermostat association and configuration, telemetry, firmware
 * updates and geofencing. Most thermostat operations come in a single form and a list form.
 * Device-level changes are addressed by a ThermoIceChannel plus a property or command name.
 * Environment selects the server environment and can be set at run time. The RestMethod enum
 * beside the interface lists HTTP verbs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Models;
using static JalnoVel.Models.CountryProvince;
using JalnoVel.Models.Enum;

namespace JalnoVel.Services.RestService
{
    public interface IRestServices
    {
        ServerParamsHelper.ServerEnvironment Environment { get; set; }

        string GetLoginWebViewUrl();

        Task RevokeToken(string jwtToken);

        Task<bool> AutoLogin();

        /// <summary>
        /// Needs the country list and the profile values up front, the same types that
        /// GetCountryAndProvince and GetUserProfileValues return.
        /// </summary>
        Task<User> GetUser(List<Country> countries, UserProfileValues userProfileValues);

        Task<User> SaveCurrentUserProfile(User user);

        Task ChangePassword(string actualPassword, string newPassword);

        Task DeleteCurrentUserProfile();

        Task<string> GetCurrentLanguageSetting();

        Task SetCurrentLanguageSetting(string languageIdentifier);

        Task SaveInstallationSettings(Installation installation);

        Task<List<User>> GetUsersForInstallation(Installation installation);

        Task DeleteInstallationForCurrentUser(Installation installation);

        Task DeleteUserFromInstallation(Installation installation, User user);

        /// <summary>
        /// Three overloads: one thermostat with an optional new name; one thermostat with a role
        /// for each user; or a list of thermostats sharing one user and one role.
        /// </summary>
        Task AssociateThermostat(Thermostat thermostat, Installation installation, string newNameOfThermostat = null);

        Task AssociateThermostat(Thermostat thermostat, Installation installation, Dictionary<User, UserRole> usersAndRoles, string newNameOfThermostat = null);

        Task AssociateThermostat(List<Thermostat> thermostats, Installation installation, User user, UserRole userRole);

        Task DisassociateThermostat(Thermostat thermostat, User user = null);

        Task DisassociateThermostats(List<Thermostat> thermostats, User user = null);

        Task DeleteThermostatFromInstallation(Thermostat thermostat, User currentUser);

        Task DeleteThermostatsFromInstallation(List<Thermostat> thermostats, User currentUser);

        Task ChangeThermostatName(Thermostat thermostat, string name);

        /// <summary>
        /// GetThermostatInfos chooses whether properties, configs or both are fetched into the
        /// returned thermostat.
        /// </summary>
        Task<Thermostat> GetThermostat(Thermostat thermostat, GetThermostatInfos getThermostatInfos);

        Task SaveThermoStatConfigParameters(Thermostat thermostat, ThermoICEConfigParameters configParameters);

        Task SaveThermostatServerConfig(Thermostat thermostat, ThermoICEServerConfig serverConfig);

        Task SetTimeParamsToThermostat(Thermostat thermostat, TimeParams timeParams);

        /// <summary>
        /// property is a string name and value an untyped object, so neither is checked at compile
        /// time; channel selects which part of the device receives the change.
        /// </summary>
        Task ChangeThermostatProperty(Thermostat thermostat, ThermoIceChannel channel, string property, object value);

        Task ChangeThermostatsProperty(List<Thermostat> thermostats, ThermoIceChannel channel, string property, object value);

        /// <summary>
        /// params lets callers pass command arguments inline, or pass none and get an empty array.
        /// </summary>
        Task CallThermostatCommand(Thermostat thermostat, ThermoIceChannel channel, string command, params object[] values);

        Task CallThermostatsCommand(List<Thermostat> thermostats, ThermoIceChannel channel, string command, params object[] values);

        Task SaveNotificationTokenForCurrentDevice(string token, User user);

        Task DeleteNotificationTokenForCurrentDevice();

        Task<List<Country>> GetCountryAndProvince();

        Task<UserProfileValues> GetUserProfileValues();

        /// <summary>
        /// referenceDateTime anchors the period whose buckets aggregationType defines.
        /// </summary>
        Task<List<TelemetryValue>> GetTelemetryValues(Thermostat thermostat, TelemetryTerm term, TelemetryAggregationType aggregationType, DateTime referenceDateTime);

        Task<string> GetTimeZoneForCoordinates(double latitude, double longitude);

        Task RequestFirmwareUpdateForThermostat(Thermostat thermostat);
        Task RequestFirmwareUpdateForThermostats(List<Thermostat> thermostats);
        Task<FirmwareUpdateStatus> GetFirmwareUpdateStatusForThermostat(Thermostat thermostat);
        Task<Dictionary<Thermostat, FirmwareUpdateStatus>> GetFirmwareUpdateStatusForThermostats(List<Thermostat> thermostats);

        /// <summary>
        /// Geofencing calls list, enable and disable smartphones for each thermostat; the last two
        /// report state changes and run actions, using only a thermostat id.
        /// </summary>
        Task<List<LocalizedSmartphone>> GetEnabledSmartphonesForGeofencing(Thermostat thermostat);
        Task EnableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone);
        Task DisableCurrentSmartphoneForGeofence(Thermostat thermostat);
        Task DisableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone);
        Task DisableAllSmartphoneForGeofence(Thermostat thermostat, List<LocalizedSmartphone> localizedSmartphones);
        Task GeofencingChangeState(string thermostatId, GeofencingState geofencingState);
        Task ExecuteGeofenceAction(string thermostatId, bool suppressAction, GeofencingState geofencingState);
    }

    /// <summary>
    /// HTTP verbs, named as in the protocol.
    /// </summary>
    public enum RestMethod
    {
        GET, POST, PUT, PATCH, DELETE
    }
}
