/*
 * Sends every backend request the app makes through one class. Public methods build a route and a
 * body, and the private string Call sends them over one shared HttpClient, adds the bearer token
 * from the cache service, and turns every failure into a RestServicesException. Typed calls
 * deserialize the response text with Json.NET. Thermostat JSON is applied onto existing Thermostat
 * objects by UpdateThermostat instead of replacing them. List variants fan out one call per item
 * through CallForEach, which runs them all at once and reports failures as a count. The cache
 * service is read and written for the tokens and the installation id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Services.CacheService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using static JalnoVel.Services.WebSocketService.WebSocketService;

namespace JalnoVel.Services.RestService
{
    /// <summary>
    /// REST service: the client of the cloud backend.
    /// Every route is relative to ServerParamsHelper.BackendApiUrl; only command routes contain "/commands/".
    /// </summary>
    public class RestServices : IRestServices
    {
        #region Fields

        /// <summary>
        /// server communication timeout: wide enough for the retry handler's 4 attempts of 30 s and its waits
        /// </summary>
        protected const int defaultTimeout = 150;

        /// <summary>
        /// Service Client
        /// </summary>
        protected readonly HttpClient _client;

        /// <summary>
        /// Cache service
        /// </summary>
        protected readonly ICacheService CacheService;

        private ServerParamsHelper.ServerEnvironment _environment;
        /// <summary>
        /// Selects the backend host. _baseUrl reads it on every request, so changing it redirects
        /// all later calls.
        /// </summary>
        public ServerParamsHelper.ServerEnvironment Environment
        {
            get { return _environment; }
            set
            {
                _environment = value;
            }
        }

        /// <summary>
        /// Built fresh for each request from Environment, always with the https scheme.
        /// </summary>
        protected string _baseUrl => ServerParamsHelper.BackendApiUrl(Environment, "https");

        #endregion

        #region Exceptions

        /// <summary>
        /// A failed call: Code is an ErrorCodes value (network, timeout) or the code the server sent, else the HTTP status
        /// </summary>
        public class RestServicesException : Exception
        {
            /// <summary>
            /// For example, a 404 whose body has no "code" keeps 404, while a body carrying a code
            /// replaces it.
            /// </summary>
            public int Code { get; }

            public RestServicesException(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        /// <summary>
        /// Some of the calls of a list variant failed
        /// </summary>
        public class MultipleCallsException : Exception
        {
            /// <summary>
            /// Public fields holding the counts that appear in the message.
            /// </summary>
            public int totalCalls;
            public int failedCalls;

            /// <summary>
            /// For example, 2 failures among 5 calls gives the message "2 of 5 calls failed".
            /// </summary>
            public MultipleCallsException(int totalCalls, int failedCalls) : base(string.Format("{0} of {1} calls failed", failedCalls, totalCalls))
            {
                this.totalCalls = totalCalls;
                this.failedCalls = failedCalls;
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RestServices"/> class.
        /// </summary>
        public RestServices(ICacheService cache = null)
        {
            CacheService = cache;

            // Every request passes through HttpRetryMessageHandler. That handler wraps the one
            // given by a registered IHttpClientService, or a plain HttpClientHandler when none is
            // registered. The timeout covers the whole SendAsync, retries included.
            _client = new HttpClient(new HttpRetryMessageHandler(DependencyService.Get<IHttpClientService>()?.GetInsecureHandler() ?? new HttpClientHandler()))
            {
                Timeout = TimeSpan.FromSeconds(defaultTimeout)
            };

            // New instances start on Production until Environment is set.
            Environment = ServerParamsHelper.ServerEnvironment.Production;
        }

        #region Session

        /// <summary>
        /// An explicit interface member, so it is reachable only through IRestServices.
        /// </summary>
        string IRestServices.GetLoginWebViewUrl()
        {
            return ServerParamsHelper.OAuthApiUrl(Environment);
        }

        public async Task RevokeToken(string jwtToken)
        {
            // Sent without the bearer header. The token is cleared only after the call succeeds,
            // because a failed call throws before the next line.
            await Call(RestMethod.POST, "identity/revoke", new JwtToken { IdToken = jwtToken }, false);
            CacheService.UserJwtToken = null;
        }

        /// <summary>
        /// True when the stored token is still valid or could be renewed with the refresh token
        /// </summary>
        public async Task<bool> AutoLogin()
        {
            // The checks run in order. With no token the result is false. A token that has not
            // expired gives true with no network call. An expired token with no refresh token
            // gives false. Only the last case renews.
            if (string.IsNullOrEmpty(CacheService.UserJwtToken))
                return false;

            if (!JwtToken.IsExpired(CacheService.UserJwtToken))
                return true;

            if (string.IsNullOrEmpty(CacheService.RefreshToken))
                return false;

            // The exception filter lets network-unreachable and timeout errors propagate to the
            // caller, so being offline is not treated as a refusal. Any other
            // RestServicesException gives false.
            try
            {
                // Sent unauthorized, since the id token is already expired. Both stored tokens are
                // then replaced by the returned ones.
                var token = await Call<JwtToken>(RestMethod.POST, "identity/token", new JwtToken { RefreshToken = CacheService.RefreshToken }, false);
                CacheService.UserJwtToken = token.IdToken;
                CacheService.RefreshToken = token.RefreshToken;
                return true;
            }
            catch (RestServicesException ex) when (ex.Code != (int)ErrorCodes.NetworkUnreachable && ex.Code != (int)ErrorCodes.NetworkTimeout)
            {
                TKLog.Log("RestServices - token refresh refused: {0}", ex.Message);
                return false;
            }
        }

        #endregion

        #region User

        /// <summary>
        /// Get the user, his profile and his installations with their thermostats
        /// </summary>
        public async Task<User> GetUser(List<CountryProvince.Country> countries, UserProfileValues userProfileValues)
        {
            // The three requests run one after another, not in parallel.
            var currentUser = await Call<User.CurrentUser>(RestMethod.GET, "me");
            var editProfile = await Call<User.EditProfile>(RestMethod.GET, "me/profile");
            var installations = new List<Installation>();
            foreach (JObject json in JArray.Parse(await Call(RestMethod.GET, "me/installations")))
            {
                var installation = json.ToObject<Installation>();
                // The "iotDevice" array is matched to installation.Thermostats by position:
                // thermostat i is updated from device JSON i.
                var devices = (JArray)json["iotDevice"];
                for (var i = 0; i < installation.Thermostats.Count; i++)
                {
                    UpdateThermostat(installation.Thermostats[i], (JObject)devices[i]);
                }
                installations.Add(installation);
            }

            return new User(currentUser, editProfile, installations, countries, userProfileValues);
        }

        public async Task<User> SaveCurrentUserProfile(User user)
        {
            // The server's stored profile is applied back onto the same user object, together with
            // the cached countries and profile values. The same instance is returned.
            var editProfile = await Call<User.EditProfile>(RestMethod.PUT, "me/profile", user.GetEditProfile());
            user.SetEditProfile(editProfile, CacheService.Countries, CacheService.UserProfileValues);
            return user;
        }

        public async Task ChangePassword(string actualPassword, string newPassword)
        {
            await Call(RestMethod.POST, "me/password", new ChangePassword(actualPassword, newPassword));
        }

        public async Task DeleteCurrentUserProfile()
        {
            await Call(RestMethod.DELETE, "me");
        }

        public async Task<string> GetCurrentLanguageSetting()
        {
            // Returns the "language" field, or null when the field is absent.
            return (string)JObject.Parse(await Call(RestMethod.GET, "me/language"))["language"];
        }

        public async Task SetCurrentLanguageSetting(string languageIdentifier)
        {
            // The anonymous object serializes as {"language": value}.
            await Call(RestMethod.PUT, "me/language", new { language = languageIdentifier });
        }

        public async Task SaveNotificationTokenForCurrentDevice(string token, User user)
        {
            // DeviceUuid creates and stores the installation id the first time it is needed.
            await Call(RestMethod.POST, "me/devices", new NotificationDeviceUpdate(DeviceUuid(), Device.RuntimePlatform, token, user.Email));
        }

        public async Task DeleteNotificationTokenForCurrentDevice()
        {
            await Call(RestMethod.DELETE, "me/devices/" + Escape(DeviceUuid()));
        }

        public async Task<List<CountryProvince.Country>> GetCountryAndProvince()
        {
            return await Call<List<CountryProvince.Country>>(RestMethod.GET, "countries");
        }

        public async Task<UserProfileValues> GetUserProfileValues()
        {
            var profileValues = await Call<UserProfileValues>(RestMethod.GET, "profilevalues");
            profileValues.PrepareUserTypesAndSubTypes();
            return profileValues;
        }

        #endregion

        #region Installations

        public async Task SaveInstallationSettings(Installation installation)
        {
            await Call(RestMethod.PUT, "installations/" + installation.InstallationId, installation);
        }

        public async Task<List<User>> GetUsersForInstallation(Installation installation)
        {
            var associatedUsers = await Call<List<User.AssociatedUser>>(RestMethod.GET, "installations/" + installation.InstallationId + "/users");
            // Each associated user is wrapped together with the installation it was listed for.
            return associatedUsers.Select(associatedUser => new User(associatedUser, installation)).ToList();
        }

        public async Task DeleteInstallationForCurrentUser(Installation installation)
        {
            await Call(RestMethod.DELETE, "installations/" + installation.InstallationId);
        }

        public async Task DeleteUserFromInstallation(Installation installation, User user)
        {
            await Call(RestMethod.DELETE, "installations/" + installation.InstallationId + "/users/" + Escape(user.Email));
        }

        public async Task<string> GetTimeZoneForCoordinates(double latitude, double longitude)
        {
            // The invariant culture keeps a dot as the decimal separator. For example, latitude
            // 45.5 is sent as "45.5", never "45,5", whatever the phone's locale.
            var response = await Call<GoogleTimeZoneResponse>(RestMethod.GET, string.Format(CultureInfo.InvariantCulture, "timezone?lat={0}&lng={1}", latitude, longitude));
            return response.TimeZone;
        }

        #endregion

        #region Association

        /// <summary>
        /// Associate the thermostat to the installation for the current user
        /// </summary>
        public async Task AssociateThermostat(Thermostat thermostat, Installation installation, string newNameOfThermostat = null)
        {
            // An empty user list: only the calling user's association is made.
            await Associate(thermostat, installation, new List<User.AssociatedUser>(), newNameOfThermostat);
        }

        /// <summary>
        /// Associate the thermostat to the installation (created first when it is new) for the given users
        /// </summary>
        public async Task AssociateThermostat(Thermostat thermostat, Installation installation, Dictionary<User, UserRole> usersAndRoles, string newNameOfThermostat = null)
        {
            // Each user becomes an AssociatedUser that carries its role for this one thermostat.
            var associatedUsers = usersAndRoles.Select(userAndRole => AssociatedUser(userAndRole.Key, thermostat, userAndRole.Value)).ToList();
            await Associate(thermostat, installation, associatedUsers, newNameOfThermostat);
        }

        /// <summary>
        /// Make these the user's thermostats in the installation, with the role (an Administrator gets every thermostat of the installation)
        /// </summary>
        public async Task AssociateThermostat(List<Thermostat> thermostats, Installation installation, User user, UserRole userRole)
        {
            // Example: the installation holds A, B and C. A non-administrator given [A] is
            // associated to A and then removed from B and C. For an administrator the list becomes
            // all three, so the removal step gets an empty list and does nothing.
            if (userRole == UserRole.Administrator)
                thermostats = installation.Thermostats.ToList();

            await CallForEach(thermostats, thermostat => Associate(thermostat, installation, new List<User.AssociatedUser> { AssociatedUser(user, thermostat, userRole) }, null));
            // Runs only after every association has finished. Thermostats are compared by
            // MacAddress.
            await DisassociateThermostats(installation.Thermostats.Where(item => !thermostats.Exists(thermostat => thermostat.MacAddress.Equals(item.MacAddress))).ToList(), user);
        }

        /// <summary>
        /// Hide the thermostat for the user (the current user when null)
        /// </summary>
        public async Task DisassociateThermostat(Thermostat thermostat, User user = null)
        {
            // With a null user the route uses "me"; otherwise it uses the escaped email.
            await Call(RestMethod.DELETE, ThermostatPath(thermostat) + "/users/" + (user == null ? "me" : Escape(user.Email)));
        }

        public async Task DisassociateThermostats(List<Thermostat> thermostats, User user = null)
        {
            await CallForEach(thermostats, thermostat => DisassociateThermostat(thermostat, user));
        }

        public async Task DeleteThermostatFromInstallation(Thermostat thermostat, User currentUser)
        {
            // The installation id comes from the thermostat's own Installation, not from any
            // separate argument.
            await Call(RestMethod.DELETE, "installations/" + thermostat.Installation.InstallationId + "/" + ThermostatPath(thermostat));
        }

        public async Task DeleteThermostatsFromInstallation(List<Thermostat> thermostats, User currentUser)
        {
            await CallForEach(thermostats, thermostat => DeleteThermostatFromInstallation(thermostat, currentUser));
        }

        private async Task Associate(Thermostat thermostat, Installation installation, List<User.AssociatedUser> associatedUsers, string newNameOfThermostat)
        {
            // An id of 0 marks an installation not yet created. The POST creates it and writes the
            // new id onto the passed object.
            if (installation.InstallationId == 0)
            {
                installation.InstallationId = (await Call<Installation>(RestMethod.POST, "installations", installation)).InstallationId;
            }

            var path = "installations/" + installation.InstallationId + "/" + ThermostatPath(thermostat);
            // A null or empty name adds no query; any other name is escaped into it.
            if (!string.IsNullOrEmpty(newNameOfThermostat))
                path += "?name=" + Escape(newNameOfThermostat);

            await Call(RestMethod.POST, path, new Installation.InnerInstallation { Name = installation.Name, AssociatedUsers = associatedUsers });
        }

        /// <summary>
        /// The role string is keyed by the thermostat's MAC address, so each AssociatedUser covers
        /// exactly one thermostat.
        /// </summary>
        private static User.AssociatedUser AssociatedUser(User user, Thermostat thermostat, UserRole userRole)
        {
            return new User.AssociatedUser
            {
                UserName = user.Email,
                Name = user.Name,
                Surname = user.Surname,
                ThermoIceUserDatas = new Dictionary<string, User.ThermoICEUserData>
                {
                    { thermostat.MacAddress, new User.ThermoICEUserData { Role = EnumExtensions<UserRole>.GetEnumValueString(userRole) } }
                }
            };
        }

        #endregion

        #region Thermostat

        /// <summary>
        /// Update the thermostat in place with its state, its channel values and/or its configurations
        /// </summary>
        public async Task<Thermostat> GetThermostat(Thermostat thermostat, GetThermostatInfos getThermostatInfos)
        {
            // The enum name goes into the query. The passed object is updated in place, and the
            // same instance is returned.
            var json = JObject.Parse(await Call(RestMethod.GET, ThermostatPath(thermostat) + "?infos=" + getThermostatInfos));
            UpdateThermostat(thermostat, json);
            return thermostat;
        }

        public async Task ChangeThermostatName(Thermostat thermostat, string name)
        {
            // The anonymous object serializes as {"name": value}.
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/name", new { name });
        }

        public async Task SaveThermoStatConfigParameters(Thermostat thermostat, ThermoICEConfigParameters configParameters)
        {
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/config", configParameters);
        }

        public async Task SaveThermostatServerConfig(Thermostat thermostat, ThermoICEServerConfig serverConfig)
        {
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/serverconfig", serverConfig);
        }

        public async Task SetTimeParamsToThermostat(Thermostat thermostat, TimeParams timeParams)
        {
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/time", timeParams);
        }

        public async Task ChangeThermostatProperty(Thermostat thermostat, ThermoIceChannel channel, string property, object value)
        {
            // The channel enum name becomes a path segment. The value is serialized on its own as
            // the body, so 21.5 is sent as 21.5. A null value sends no body at all.
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/channels/" + channel + "/properties/" + property, value);
        }

        public async Task ChangeThermostatsProperty(List<Thermostat> thermostats, ThermoIceChannel channel, string property, object value)
        {
            await CallForEach(thermostats, thermostat => ChangeThermostatProperty(thermostat, channel, property, value));
        }

        public async Task CallThermostatCommand(Thermostat thermostat, ThermoIceChannel channel, string command, params object[] values)
        {
            // The params array is serialized as a JSON array. With no values it is [], still sent,
            // since the array itself is not null.
            await Call(RestMethod.POST, ThermostatPath(thermostat) + "/channels/" + channel + "/commands/" + command, values);
        }

        public async Task CallThermostatsCommand(List<Thermostat> thermostats, ThermoIceChannel channel, string command, params object[] values)
        {
            await CallForEach(thermostats, thermostat => CallThermostatCommand(thermostat, channel, command, values));
        }

        public async Task<List<TelemetryValue>> GetTelemetryValues(Thermostat thermostat, TelemetryTerm term, TelemetryAggregationType aggregationType, DateTime referenceDateTime)
        {
            // The reference time is formatted in the invariant culture without an offset, so it is
            // sent as local wall-clock text.
            return await Call<List<TelemetryValue>>(RestMethod.GET, ThermostatPath(thermostat) + "/telemetry/" + term + "?aggregation=" + aggregationType + "&from=" + referenceDateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
        }

        public async Task RequestFirmwareUpdateForThermostat(Thermostat thermostat)
        {
            await Call(RestMethod.POST, ThermostatPath(thermostat) + "/firmware/update");
        }

        public async Task RequestFirmwareUpdateForThermostats(List<Thermostat> thermostats)
        {
            await CallForEach(thermostats, RequestFirmwareUpdateForThermostat);
        }

        public async Task<FirmwareUpdateStatus> GetFirmwareUpdateStatusForThermostat(Thermostat thermostat)
        {
            return await Call<FirmwareUpdateStatus>(RestMethod.GET, ThermostatPath(thermostat) + "/firmware/status");
        }

        public async Task<Dictionary<Thermostat, FirmwareUpdateStatus>> GetFirmwareUpdateStatusForThermostats(List<Thermostat> thermostats)
        {
            var result = new Dictionary<Thermostat, FirmwareUpdateStatus>();
            // The callbacks can finish on different threads at the same time, so writes to the
            // dictionary are locked. If any call fails, CallForEach throws and the partly filled
            // dictionary is not returned.
            await CallForEach(thermostats, async thermostat =>
            {
                var status = await GetFirmwareUpdateStatusForThermostat(thermostat);
                lock (result) result[thermostat] = status;
            });
            return result;
        }

        /// <summary>
        /// Apply a thermostat JSON of the backend: the annotated fields, "stateInfo", "channels" (channel → property → value,
        /// applied as the websocket's values are), "configParameters" and "serverConfig"
        /// </summary>
        private static void UpdateThermostat(Thermostat thermostat, JObject json)
        {
            // A copy with the four nested objects removed, so PopulateObject sets only the
            // top-level fields. Each nested object is handled below.
            var fields = (JObject)json.DeepClone();
            new[] { "stateInfo", "channels", "configParameters", "serverConfig" }.ToList().ForEach(name => fields.Remove(name));
            JsonConvert.PopulateObject(fields.ToString(), thermostat);

            if (json["stateInfo"] is JObject stateInfo)
            {
                thermostat.CurrentStateInfo = stateInfo.ToObject<Thermostat.StateInfo>();
                // The connection flag is copied out of the state info into the thermostat's own
                // property.
                thermostat.IsConnected = thermostat.CurrentStateInfo.IsConnected;
            }

            if (json["channels"] is JObject channels)
            {
                // Every channel object is created if missing before any value is applied; existing
                // objects are kept and updated.
                thermostat.ThermoIceWiFiActuatorChannel = thermostat.ThermoIceWiFiActuatorChannel ?? new ThermoICEWiFiActuatorChannel();
                thermostat.TemperatureSensorWiFiSensorChannel = thermostat.TemperatureSensorWiFiSensorChannel ?? new TemperatureSensorWiFiSensorChannel();
                thermostat.AuxTemperatureSensorWiFiSensorChannel = thermostat.AuxTemperatureSensorWiFiSensorChannel ?? new TemperatureSensorWiFiSensorChannel();
                thermostat.HumiditySensorWiFiSensorChannel = thermostat.HumiditySensorWiFiSensorChannel ?? new HumiditySensorWiFiSensorChannel();
                thermostat.RemoteValveControllerWiFiActuatorChannel = thermostat.RemoteValveControllerWiFiActuatorChannel ?? new RemoteValveControllerWiFiActuatorChannel();
                thermostat.RemoteHumidityControllerWiFiActuatorChannel = thermostat.RemoteHumidityControllerWiFiActuatorChannel ?? new RemoteHumidityControllerWiFiActuatorChannel();

                foreach (var channel in channels.Properties())
                {
                    // Enum.Parse is case-sensitive and throws for a channel name that is not a
                    // ThermoIceChannel member.
                    var thermoIceChannel = (ThermoIceChannel)System.Enum.Parse(typeof(ThermoIceChannel), channel.Name);
                    foreach (var property in ((JObject)channel.Value).Properties())
                    {
                        // Each value becomes an invariant-culture string, the same form the
                        // websocket delivers. For example, 21.5 is passed as "21.5". The JValue
                        // cast throws if a value is an object or an array.
                        thermostat.UpdateWithWebsocketData(new WebSocketData
                        {
                            ThermoIceChannel = thermoIceChannel,
                            PropertyName = property.Name,
                            PropertyValue = ((JValue)property.Value).ToString(CultureInfo.InvariantCulture)
                        });
                    }
                }
            }

            // Replaced as a whole, not merged into the previous object.
            if (json["configParameters"] is JObject configParameters)
                thermostat.ConfigParameters = configParameters.ToObject<ThermoICEConfigParameters>();

            if (json["serverConfig"] is JObject serverConfig)
                thermostat.ServerConfigs = serverConfig.ToObject<ThermoICEServerConfig>();
        }

        #endregion

        #region Geofencing

        public async Task<List<LocalizedSmartphone>> GetEnabledSmartphonesForGeofencing(Thermostat thermostat)
        {
            // The page models read CacheService.InstallationUuid to enable this phone after listing: make the id
            // here, as the demo service does, when no push registration has made it yet.
            DeviceUuid();
            return await Call<List<LocalizedSmartphone>>(RestMethod.GET, ThermostatPath(thermostat) + "/geofencing/smartphones");
        }

        public async Task EnableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone)
        {
            // The smartphone's id is escaped into the route, and the full object is sent as the
            // body.
            await Call(RestMethod.PUT, ThermostatPath(thermostat) + "/geofencing/smartphones/" + Escape(localizedSmartphone.SmartphoneId), localizedSmartphone);
        }

        public async Task DisableCurrentSmartphoneForGeofence(Thermostat thermostat)
        {
            await Call(RestMethod.DELETE, ThermostatPath(thermostat) + "/geofencing/smartphones/" + Escape(DeviceUuid()));
        }

        public async Task DisableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone)
        {
            await Call(RestMethod.DELETE, ThermostatPath(thermostat) + "/geofencing/smartphones/" + Escape(localizedSmartphone.SmartphoneId));
        }

        public async Task DisableAllSmartphoneForGeofence(Thermostat thermostat, List<LocalizedSmartphone> localizedSmartphones)
        {
            await CallForEach(localizedSmartphones, localizedSmartphone => DisableSmartphoneForGeofence(thermostat, localizedSmartphone));
        }

        public async Task GeofencingChangeState(string thermostatId, GeofencingState geofencingState)
        {
            // The body names this device as the smartphone and sends the state's enum name.
            await Call(RestMethod.POST, "thermoice/" + Escape(thermostatId) + "/geofencing/state",
                new { smartphoneId = DeviceUuid(), state = geofencingState.ToString() });
        }

        public async Task ExecuteGeofenceAction(string thermostatId, bool suppressAction, GeofencingState geofencingState)
        {
            await Call(RestMethod.POST, "thermoice/" + Escape(thermostatId) + "/geofencing/action",
                new { smartphoneId = DeviceUuid(), suppressAction, state = geofencingState.ToString() });
        }

        #endregion

        #region HTTP

        /// <summary>
        /// Null becomes an empty segment instead of throwing. For example, "a b" becomes "a%20b".
        /// </summary>
        private static string Escape(string value) => Uri.EscapeDataString(value ?? "");

        /// <summary>
        /// The id of this app installation, which keys its push registration and its geofencing smartphone; made on first use
        /// </summary>
        private string DeviceUuid()
        {
            // Stored in the cache, so every later call gets the same id.
            if (string.IsNullOrEmpty(CacheService.InstallationUuid))
                CacheService.InstallationUuid = Guid.NewGuid().ToString();
            return CacheService.InstallationUuid;
        }

        private static string ThermostatPath(Thermostat thermostat) => "thermoice/" + Escape(thermostat.MacAddress);

        private async Task<T> Call<T>(RestMethod method, string path, object body = null, bool authorized = true)
        {
            var response = await Call(method, path, body, authorized);
            // An empty body on a successful response is reported as a ServerError instead of
            // deserializing to a default value.
            if (string.IsNullOrEmpty(response))
                throw new RestServicesException((int)ErrorCodes.ServerError, "Empty response");
            return JsonConvert.DeserializeObject<T>(response);
        }

        /// <summary>
        /// Send a request with the bearer token and a JSON body; give back the response text or throw a RestServicesException
        /// </summary>
        private async Task<string> Call(RestMethod method, string path, object body = null, bool authorized = true)
        {
            // The HTTP method name is the enum name, so RestMethod.GET sends "GET".
            var request = new HttpRequestMessage(new HttpMethod(method.ToString()), _baseUrl + path);
            if (authorized)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", CacheService.UserJwtToken);
            // With a null body the request has no content.
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

            HttpResponseMessage response;
            try
            {
                // A timeout surfaces as TaskCanceledException and maps to NetworkTimeout;
                // HttpRequestException maps to NetworkUnreachable. Any other exception passes
                // through unchanged.
                response = await _client.SendAsync(request);
            }
            catch (TaskCanceledException ex)
            {
                throw new RestServicesException((int)ErrorCodes.NetworkTimeout, ex.Message);
            }
            catch (HttpRequestException ex)
            {
                throw new RestServicesException((int)ErrorCodes.NetworkUnreachable, ex.Message);
            }

            // The body is read before the status check so an error body can be parsed.
            var content = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            TKLog.Log("RestServices - RESPONSE {0} {1}: {2}", method, path, (int)response.StatusCode);

            if (!response.IsSuccessStatusCode)
            {
                // Starts from the HTTP status and reason phrase. A JSON body's "code" and
                // "message" replace them when present. An empty or non-JSON body raises
                // JsonReaderException, which is ignored, so the status stays. For example, a 404
                // HTML page gives code 404.
                var code = (int)response.StatusCode;
                var message = response.ReasonPhrase;
                try
                {
                    var error = JObject.Parse(content ?? "");
                    code = (int?)error["code"] ?? code;
                    message = (string)error["message"] ?? message;
                }
                catch (JsonReaderException)
                {
                }
                throw new RestServicesException(code, message);
            }

            // A successful response may be empty or null here; only Call<T> rejects that.
            return content;
        }

        /// <summary>
        /// Run a call for each item; one failing item of one rethrows its error, failures among several give a MultipleCallsException
        /// </summary>
        private static async Task CallForEach<T>(List<T> items, Func<T, Task> call)
        {
            // Select starts every call at once, so the calls run concurrently.
            var tasks = items.Select(call).ToList();
            try
            {
                // WhenAll waits for all of them, even after the first failure.
                await Task.WhenAll(tasks);
            }
            catch (Exception ex)
            {
                // With one item, the original exception is rethrown, keeping its code. An empty
                // list never reaches here, because WhenAll of nothing completes at once.
                if (tasks.Count == 1)
                    throw;

                TKLog.Log("RestServices - list call failed: {0}", ex.Message);
                // For example, 5 items with 2 failed give MultipleCallsException(5, 2). A single
                // failure among several is reported the same way; canceled tasks are not counted.
                throw new MultipleCallsException(tasks.Count, tasks.Count(task => task.IsFaulted));
            }
        }

        #endregion
    }
}
