namespace JalnoVel.Models
{
    using JalnoVel.Models.Enum;

    /// <summary>
    /// Wi-fi network.
    /// </summary>
    public class WiFiNetwork
    {
        /// <summary>
        /// Gets or sets the SSID.
        /// </summary>
        /// <value>The SSID.</value>
        public string SSID { get; set; }

        /// <summary>
        /// Gets or sets the BSSID.
        /// </summary>
        /// <value>The BSSID.</value>
        public string BSSID { get; set; }

        /// <summary>
        /// Gets or sets the passphrase.
        /// </summary>
        /// <value>The passphrase.</value>
        public string Passphrase { get; set; }

        /// <summary>
        /// Gets or sets the security mode.
        /// </summary>
        /// <value>The security mode.</value>
        public WiFiSecurityMode SecurityMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is static IP.
        /// </summary>
        /// <value><c>true</c> if instance is static IP; otherwise, <c>false</c>.</value>
        public bool IsStaticIp { get; set; }

        /// <summary>
        /// Gets or sets the ip address.
        /// </summary>
        /// <value>The ip address.</value>
        public string IpAddress { get; set; }

        /// <summary>
        /// Gets or sets the gateway.
        /// </summary>
        /// <value>The gateway.</value>
        public string Gateway { get; set; }

        /// <summary>
        /// Gets or sets the subnetmask.
        /// </summary>
        /// <value>The subnetmask.</value>
        public string Subnetmask { get; set; }

        /// <summary>
        /// Gets or sets the primary DNS.
        /// </summary>
        /// <value>The primary DNS.</value>
        public string PrimaryDNS { get; set; }

        /// <summary>
        /// Gets or sets the secondary DNS.
        /// </summary>
        /// <value>The secondary DNS.</value>
        public string SecondaryDNS { get; set; }
    }
}
