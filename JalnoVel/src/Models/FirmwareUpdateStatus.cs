using Newtonsoft.Json;
using System;

namespace JalnoVel.Models
{
    /// <summary>
    /// descrive lo stato di aggiornamento del firmware
    /// </summary>
    public class FirmwareUpdateStatus
    {
        #region Properties

        /// <summary>
        /// fase dell'aggiornamento
        /// </summary>
        [JsonProperty("phase")]
        public string Phase { get; set; }

        /// <summary>
        /// percentuale di download
        /// </summary>
        [JsonProperty("percent")]
        public int Percent { get; set; }

        /// <summary>
        /// momento in cui è iniziato l'aggiornamento firmware
        /// </summary>
        [JsonProperty("timeStarted")]
        public DateTime TimeStarted { get; set; }

        /// <summary>
        /// file bar da aggiornare
        /// </summary>
        [JsonProperty("localFwFile")]
        public string LocalFwFile { get; set; }

        /// <summary>
        /// momento in cui è stato aggiornato l'ultimo update
        /// </summary>
        [JsonProperty("lastUpdate")]
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// stato dell'aggiornamento
        /// </summary>
        [JsonProperty("status")]
        public FirmwareUpdateStatusType Status { get; set; }

        /// <summary>
        /// messaggio da mostrare
        /// </summary>
        [JsonProperty("msg")]
        public string Message { get; set; }

        #endregion Properties
    }

}
