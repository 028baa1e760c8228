/*
 * A registration payload that ties an installation and a user to a device's push token. The
 * platform name is translated to a push service identifier.
 */
using Newtonsoft.Json;
using System;

namespace JalnoVel.Models
{
    public class NotificationDeviceUpdate : BaseModel
    {
        [JsonProperty("installationId")]
        public string InstallationId { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("pushChannel")]
        public string Token { get; set; }

        [JsonProperty("app")]
        public string App { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        public NotificationDeviceUpdate(string installationId, string platform, string token, string user)
        {
            this.InstallationId = installationId;

            // Only the exact strings "Android" and "iOS" are accepted, and they map to "fcm" and
            // "apns". Any other value, null included, throws before the token and user are set.
            if (platform == "Android")
            {
                this.Platform = "fcm";
            }
            else if (platform == "iOS")
            {
                this.Platform = "apns";
            }
            else
            {
                throw new ArgumentException("Platform passata non valida");
            }
            this.Token = token;
            this.App = "THERMOICE";
            this.User = user;
        }
    }
}
