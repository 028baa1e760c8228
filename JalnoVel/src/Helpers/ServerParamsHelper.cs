/*
 * Resolves backend, websocket and OAuth URLs from built-in hosts per environment, with static
 * overrides that win when set. LoadConfigurationFile reads a JSON file from external storage and
 * fills those overrides through SetEndpoint. It also sets the simulated-error flag that
 * HttpRetryMessageHandler reads on every request. The state is process-wide static, so the last
 * load or setter call wins.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using JalnoVel.Models;
using JalnoVel.Pages;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JalnoVel.Helpers
{
    public class ServerParamsHelper
    {
        /// <summary>
        /// Production and Staging resolve to the same host; only Development differs.
        /// </summary>
        public enum ServerEnvironment
        {
            Production,
            Staging,
            Development
        }

        /// <summary>
        /// A null or whitespace override means the built-in URL for the requested environment is
        /// used.
        /// </summary>
        private static string _customBackendBaseUrl;
        private static string _customWebserviceBaseUrl;
        private static string _customOAuthBaseUrl;
        private static bool _mockThermostatErrors;

        /// <summary>
        /// The thermostat's own addresses: the discovery target, the port discovery replies come
        /// back to, and the access point that takes the Wi-Fi configuration.
        /// </summary>
        public static string ThermostatDiscoveryAddress { get; set; } = "255.255.255.255";
        public static int ThermostatDiscoveryPort { get; set; } = 1500;
        public static int ThermostatDiscoveryListeningPort { get; set; } = 1500;
        public static string ThermostatAccessPointAddress { get; set; } = "192.168.0.1";
        public static int ThermostatAccessPointPort { get; set; } = 2000;

        public static string BackendBaseUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            switch (serverEnvironment)
            {
                case ServerEnvironment.Production:
                case ServerEnvironment.Staging: return protocol + "://api.cloud.example/";
                case ServerEnvironment.Development: return protocol + "://api-dev.cloud.example/";
                // An unknown environment yields an empty string and ignores the protocol.
                default: return "";
            }
        }

        public static string BackendApiUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            return string.IsNullOrWhiteSpace(_customBackendBaseUrl)
                ? BackendBaseUrl(serverEnvironment, protocol) + "api/v1/"
                : _customBackendBaseUrl;
        }

        public static void SetCustomBackendApiUrl(string customBackendBaseUrl)
        {
            _customBackendBaseUrl = customBackendBaseUrl.EndsWith("/", StringComparison.Ordinal)
                ? customBackendBaseUrl
                : customBackendBaseUrl + "/";
        }

        /// <summary>
        /// LoadConfigurationFile calls the API-URL wrapper of this method with protocol "wss".
        /// </summary>
        public static string WebsocketBaseUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            switch (serverEnvironment)
            {
                case ServerEnvironment.Production:
                case ServerEnvironment.Staging: return protocol + "://api.cloud.example/";
                case ServerEnvironment.Development: return protocol + "://api-dev.cloud.example/";
                default: return "";
            }
        }

        public static string WebSocketApiUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            return string.IsNullOrWhiteSpace(_customWebserviceBaseUrl)
                ? WebsocketBaseUrl(serverEnvironment, protocol) + "api/v1/"
                : _customWebserviceBaseUrl;
        }

        public static void SetCustomWebsocketApiUrl(string customWebsocketBaseUrl)
        {
            // Same trailing-slash rule as the backend override.
            _customWebserviceBaseUrl = customWebsocketBaseUrl.EndsWith("/", StringComparison.Ordinal)
                ? customWebsocketBaseUrl
                : customWebsocketBaseUrl + "/";
        }

        public static string OAuthBaseUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            switch (serverEnvironment)
            {
                case ServerEnvironment.Production:
                case ServerEnvironment.Staging: return protocol + "://api.cloud.example/";
                case ServerEnvironment.Development: return protocol + "://api-dev.cloud.example/";
                default: return "";
            }
        }

        public static string OAuthApiUrl(ServerEnvironment serverEnvironment, string protocol = "https")
        {
            // The built-in OAuth URL ends in a query string, and an override replaces the whole
            // URL including it.
            return string.IsNullOrWhiteSpace(_customOAuthBaseUrl)
                ? OAuthBaseUrl(serverEnvironment, protocol) + "api/v1/identity/login?type=thermoice-app"
                : _customOAuthBaseUrl;
        }

        public static void SetCustomOAuthApiUrl(string customOAuthBaseUrl)
        {
            // Stored verbatim, with no trailing slash added, unlike the other two overrides.
            _customOAuthBaseUrl = customOAuthBaseUrl;
        }

        public static void SetMockThermostatErrors(bool mockThermostatErrors)
        {
            _mockThermostatErrors = mockThermostatErrors;
        }

        public static bool GetMockThermostatErrors()
        {
            // Read by HttpRetryMessageHandler on every request, so a change affects the next call
            // immediately.
            return _mockThermostatErrors;
        }

        /// <summary>
        /// Contains no await, so it runs to completion synchronously; callers cannot await it, and
        /// all exceptions are caught inside.
        /// </summary>
        [SuppressMessage("ReSharper", "AsyncVoidMethod")]
        public static async void LoadConfigurationFile()
        {
            try
            {
                // A null or empty file leaves every override and the mock flag unchanged.
                var configurationJsonString = DependencyService.Get<IFileHelper>()
                    .ReadExternalStorageFile(UIConstants.ConfigurationFileName);
                if (!string.IsNullOrEmpty(configurationJsonString))
                {
                    // If the JSON is the literal null, this returns null, and the next line's
                    // access throws into the catch below.
                    var configurationParams = DeserializeResponse<ConfigurationParams>(configurationJsonString);
                    // Each endpoint is resolved independently, since SetEndpoint swallows its own
                    // errors; only the websocket uses the "wss" scheme.
                    SetEndpoint(configurationParams, configurationParams.BackendEndpoint, UIConstants.DefaultBackendApiUrlFormat,
                        nameof(SetCustomBackendApiUrl), nameof(BackendApiUrl));
                    SetEndpoint(configurationParams, configurationParams.WebsocketEndpoint, UIConstants.DefaultWebsocketApiUrlFormat,
                        nameof(SetCustomWebsocketApiUrl), nameof(WebSocketApiUrl), "wss");
                    SetEndpoint(configurationParams, configurationParams.OAuthEndpoint, UIConstants.DefaultOAuthApiUrlFormat,
                        nameof(SetCustomOAuthApiUrl), nameof(OAuthApiUrl));
                    SetMockThermostatErrors(configurationParams.MockThermostatErrors);
                    ThermostatDiscoveryAddress = configurationParams.ThermostatDiscoveryAddress ?? ThermostatDiscoveryAddress;
                    ThermostatDiscoveryPort = configurationParams.ThermostatDiscoveryPort ?? ThermostatDiscoveryPort;
                    ThermostatDiscoveryListeningPort = configurationParams.ThermostatDiscoveryListeningPort ?? ThermostatDiscoveryListeningPort;
                    ThermostatAccessPointAddress = configurationParams.ThermostatAccessPointAddress ?? ThermostatAccessPointAddress;
                    ThermostatAccessPointPort = configurationParams.ThermostatAccessPointPort ?? ThermostatAccessPointPort;
                }
            }
            catch (Exception ex)
            {
                // A missing file is logged as a plain notice, while other failures log their
                // message; nothing is rethrown.
                switch (ex)
                {
                    case FileNotFoundException _:
                        TKLog.Log("Nessun file di configurazione presente");
                        break;
                    default:
                        TKLog.Log("Errore durante la configurazione degli url dal file customparams.json : {0}",
                            ex.Message);
                        break;
                }
            }
        }

        /// <summary>
        /// Logs the raw text, then deserializes it. Only JsonSerializationException is logged here
        /// before being rethrown, so malformed JSON reaches the caller's catch unlogged by this
        /// method.
        /// </summary>
        private static T DeserializeResponse<T>(string response)
        {
            TKLog.Log("RestServices - RESPONSE {0}", response);
            var serverResponse = default(T);
            try
            {
                serverResponse = JsonConvert.DeserializeObject<T>(response);
            }
            catch (JsonSerializationException jsonException)
            {
                TKLog.Log("Errore durante la deserializzazione della risposta {0}", jsonException.Message);
                throw;
            }

            return serverResponse;
        }

        /// <summary>
        /// Finds the public static setter and getter by name through reflection; if either name
        /// does not match, GetMethod returns null and the ?. calls silently do nothing.
        /// </summary>
        private static void SetEndpoint(ConfigurationParams configurationParams, string endpointUrl, string defaultEndpointUrl,
            string setCustomUrlMethod, string getUrlMethod, string protocol = "https")
        {
            try
            {
                var setCustomUrlInfo = typeof(ServerParamsHelper).GetMethod(setCustomUrlMethod,
                    BindingFlags.Static | BindingFlags.Public);
                var getCustomUrlInfo = typeof(ServerParamsHelper).GetMethod(getUrlMethod,
                    BindingFlags.Static | BindingFlags.Public);
                if (string.IsNullOrEmpty(endpointUrl))
                {
                    if (string.IsNullOrEmpty(configurationParams.Environment) || configurationParams.Environment.Equals("prod"))
                    {
                        setCustomUrlInfo?.Invoke(null, new[]
                        {
                            getCustomUrlInfo?.Invoke(null, new object[]
                            {
                                ServerEnvironment.Production, protocol
                            })
                        });
                    }
                    else
                    {
                        // For any other environment name, such as "dev", the name is substituted
                        // into the {0} placeholder of the default format.
                        setCustomUrlInfo?.Invoke(null, new[]
                        {
                            string.Format(defaultEndpointUrl, configurationParams.Environment)
                        });
                    }
                }
                else
                {
                    // An explicit URL from the file always wins and goes through the setter's
                    // normalisation.
                    setCustomUrlInfo?.Invoke(null, new[]
                    {
                        endpointUrl
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by an invoked setter arrive wrapped in
                // TargetInvocationException, so the logged message is the wrapper's.
                TKLog.Log("Errore durante l'impostazione dell'url {0} : {1}", endpointUrl, ex.Message);
            }
        }
    }
}
