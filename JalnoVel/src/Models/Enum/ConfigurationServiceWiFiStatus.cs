namespace JalnoVel.Models.Enum
{
    /// <summary>
    /// Available status for communication with configuration service.
    /// </summary>
    public enum ConfigurationServiceWiFiStatus
    {
        /// <summary>
        /// The ThermoICE wifi connection error.
        /// </summary>
        ConnectionToThermoICEWifiError,

        /// <summary>
        /// The payload error.
        /// </summary>
        WritingPayloadError,

        /// <summary>
        /// Existence of a socket connection to ThermoICE Configuration Service.
        /// </summary>
        Connected,

        /// <summary>
        /// The payload was sent.
        /// </summary>
        PayloadSent
    }
}
