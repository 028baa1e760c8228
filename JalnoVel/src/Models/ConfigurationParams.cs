/*
 * Holds app settings that Json.NET maps from fixed JSON keys: backend and websocket endpoints,
 * environment name, an OAuth endpoint, a thermostat error-mock flag, and thermostat discovery and
 * access-point addresses and ports. Dotted keys such as "thermostat.ap.port" are single flat JSON
 * names, not nested objects.
 */
using System;
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public class ConfigurationParams
    {
        public ConfigurationParams()
        {
        }

	    [JsonProperty("backend")]
	    public string BackendEndpoint { get; set; }

	    [JsonProperty("wsbackend")]
	    public string WebsocketEndpoint { get; set; }

	    [JsonProperty("environment")]
	    public string Environment { get; set; }

		[JsonProperty("ms.oauth.endpoint")]
	    public string OAuthEndpoint { get; set; }

        [JsonProperty("mock.thermostat.errors")]
	    public bool MockThermostatErrors { get; set; }

        [JsonProperty("thermostat.discovery.address")]
        public string ThermostatDiscoveryAddress { get; set; }

        /// <summary>
        /// The three ports are nullable, so a key missing from the JSON leaves them null rather
        /// than 0.
        /// </summary>
        [JsonProperty("thermostat.discovery.port")]
        public int? ThermostatDiscoveryPort { get; set; }

        [JsonProperty("thermostat.discovery.listening.port")]
        public int? ThermostatDiscoveryListeningPort { get; set; }

        [JsonProperty("thermostat.ap.address")]
        public string ThermostatAccessPointAddress { get; set; }

        [JsonProperty("thermostat.ap.port")]
        public int? ThermostatAccessPointPort { get; set; }
    }
}
