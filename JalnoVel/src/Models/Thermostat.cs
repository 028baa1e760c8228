/*
 * Nested types for data attached to a thermostat: device state info with firmware versions and
 * software components, an associated thermostat's MAC address and role, and copyable software
 * component entries. JsonProperty names containing dots or hyphens are matched by Newtonsoft.Json
 * as literal keys, not as paths.
 */
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public partial class Thermostat
    {
        public class StateInfo
        {
            [JsonProperty("name")]
            public string Name { set; get; }
            
            [JsonProperty("device-name")]
            public string DeviceName { get; set; }

            [JsonProperty("onlineSince")]
            public System.DateTime OnlineSince { get; set; }
            
            [JsonProperty("uptime")]
            public float Uptime { get; set; }
            
            [JsonProperty("isConnected")]
            public bool IsConnected { get; set; }
            
            [JsonProperty("lastConnectionState")]
            public string LastConnectionState { get; set; }
            
            [JsonProperty("lastActivity")]
            public System.DateTime? LastActivity { get; set; }

            /// <summary>
            /// FirmwareUpdateAvailable compares this with ReportedAllVersion, and
            /// NewFirmwareUpdateVersion returns it.
            /// </summary>
            [JsonProperty("desired.all-version")]
            public string DesiredAllVersion { get; set; }
            
            [JsonProperty("reported.all-version")]
            public string ReportedAllVersion { get; set; }

            [JsonProperty("wlan0.ip")]
            public string WLanIp { get; set; }

            [JsonProperty("publicIP")]
            public string PublicIp { get; set; }

            [JsonProperty("swcomponents")]
            public SwComponentList SwComponents { get; set; }
        }
        
        /// <summary>
        /// Has no JsonProperty names, so its members serialize under their C# names.
        /// </summary>
        public class AssociatedThermostat
        {
            public string MacAddress { get; set; }
            public UserRole Role { get; set; }
        }

        /// <summary>
        /// The fields map the IMAGE, WiFiFirmware and TOUCH component keys; a key absent from the
        /// JSON leaves its field null.
        /// </summary>
        public class SwComponentList
        {
            [JsonProperty("IMAGE")]
            public SwComponentItem Firmware;
            [JsonProperty("WiFiFirmware")]
            public SwComponentItem WiFiModuleFirmware;
            [JsonProperty("TOUCH")]
            public SwComponentItem DisplayModuleFirmware;
        }
        
        public class SwComponentItem
        {
            [JsonProperty("type")]
            public string Type;
            [JsonProperty("version-retrival")]
            public string VersionRetrival;
            [JsonProperty("version")]
            public string Version;

            public SwComponentItem()
            {
            }

            /// <summary>
            /// Copies the three strings from another item; a null argument throws
            /// NullReferenceException.
            /// </summary>
            public SwComponentItem(SwComponentItem swComponentItem)
            {
                Type = swComponentItem.Type;
                Version = swComponentItem.Version;
                VersionRetrival = swComponentItem.VersionRetrival;
            }
        }
    }
}
