namespace JalnoVel.Models
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// Time params.
    /// </summary>
    public class TimeParams : BaseModel
    {
        /// <summary>
        /// Gets or sets the universal time.
        /// </summary>
        /// <value>The universal time.</value>
        [JsonProperty("universalTime")]
        public DateTime UniversalTime { get; set; }

        /// <summary>
        /// Gets or sets the posix timezone.
        /// </summary>
        /// <value>The posix timezone.</value>
        [JsonProperty("timezone")]
        public string PosixTimezone { get; set; }
    }
}
