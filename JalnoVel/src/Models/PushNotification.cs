/*
 * Abstract base for push notification payloads. Its public fields carry the JSON keys of the
 * message: the ThermoICE and installation it refers to, whether the device entered or left, and
 * the send time. Each subclass supplies Title, Message and Category.
 */
using Newtonsoft.Json;
using System;

namespace JalnoVel.Models
{
    public abstract class PushNotification
    {
        public enum ActionType
        {
            Execute = 0, // esegue la comunicazione
            Cancel = 1,  // cancella la comunicazione
        }

        public enum UiType
        {
            DIALOG, // una comunicazione con "testo+si+no"
            HIDE,   // una comunicazione "silenziosa"
        }

        public enum DirectionType
        {
            ENTER,  // ho raggiunto la TI
            EXIT    // ho lasciato la TI
        }

        public enum CategoryType
        {
            NORMAL,
            GEOFENCING,
            GEOFENCING_PING
        }

        /// <summary>
        /// The "action" key is read as a free string, not through ActionType.
        /// </summary>
        [JsonProperty("action")]
        public string NewCommand;

        [JsonProperty("direction")]
        public DirectionType Direction;

        [JsonProperty("ui")]
        public UiType Ui;

        [JsonProperty("ThermoICEId")]
        public string ThermoIceId;

        [JsonProperty("installationId")]
        public string InstallationId;

        [JsonProperty("ThermoICEName")]
        public string ThermoIceName;

        [JsonProperty("installationName")]
        public string InstallationName;

        /// <summary>
        /// DateTimeOffset keeps the sender's offset from UTC along with the time.
        /// </summary>
        [JsonProperty("sendTime")]
        public DateTimeOffset SendTime;

        public abstract string Title { get; }

        public abstract string Message { get; }

        public abstract CategoryType Category { get; }



    }

}
