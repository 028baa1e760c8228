/*
 * A serializable smartphone record with its geofencing state and a flag for whether localization
 * is on. Two instances count as equal when their SmartphoneId strings match, whatever their other
 * fields hold.
 */
using JalnoVel.Models.Enum;
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public class LocalizedSmartphone : BaseModel
    {
        [JsonProperty("smartphone_Id")]
        public string SmartphoneId { get; set; }

        [JsonProperty("smartphone_Name")]
        public string SmartphoneName { get; set; }

        [JsonProperty("state")]
        public GeofencingState? GeofencingState { get; set; }

        [JsonProperty("localizationEnabled")]
        public bool LocalizationEnabled { get; set; }

        public LocalizedSmartphone(string smartphoneId, string smartphoneName, GeofencingState geofencingState, bool localizationEnabled)
        {
            this.SmartphoneId = smartphoneId;
            this.SmartphoneName = smartphoneName;
            this.GeofencingState = geofencingState;
            this.LocalizationEnabled = localizationEnabled;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            LocalizedSmartphone b = obj as LocalizedSmartphone;
            if (b == null) return false;
            // Compares ids only, so a renamed phone or one with a changed state still equals the
            // earlier instance. Two null ids are equal.
            return string.Equals(this.SmartphoneId, b.SmartphoneId);
        }
    }
}
