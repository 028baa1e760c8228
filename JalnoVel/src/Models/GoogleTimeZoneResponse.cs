using Newtonsoft.Json;

namespace JalnoVel.Models
{
    /// <summary>
    /// model per la serializzazione della risposta del server google map per un determinato "GoogleMapSpot".
    /// </summary>
    public class GoogleTimeZoneResponse : BaseModel
    {
        #region Properties

        /// <summary>
        /// Stringa dinamica del fuso orario in secondi rispetto al l'ora UTC.
        /// è possibile utilizzare questo valore per far visualizzare l'ora corrente in base alla località.
        /// </summary>
        [JsonProperty("dstOffset", NullValueHandling = NullValueHandling.Ignore)]
        public int DstOffset { get; set; }

        /// <summary>
        /// Stringa dinamica del fuso orario in secondi rispetto al standard UTC.
        /// ad esempio se la località si trova alle Hawaii questo valore sarà -36000.
        /// </summary>
        [JsonProperty("rawOffset", NullValueHandling = NullValueHandling.Ignore)]
        public int RawOffset { get; set; }

        /// <summary>
        /// Stringa di identificazione nel database di timezone fornito da google di una determinata locazione.
        /// ad esempio: Sydney NSW si trova in Australia/Sydney.
        /// </summary>
        [JsonProperty("timeZoneId")]
        public string TimeZone { get; set; }

        /// <summary>
        /// Stringa del timezone comprensiva di offset standard + offset dinamico ipotizzando una località in Europa
        /// ad esempio questo valore sarà CEST.
        /// </summary>
        [JsonProperty("timeZoneName", NullValueHandling = NullValueHandling.Ignore)]
        public string TimeZoneName { get; set; }

        #endregion
    }
}
