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
    }
}
