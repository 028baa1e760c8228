/*
 * Platform Wi-Fi contract. The caller hands over a subject once, then starts and stops scans whose
 * results arrive as lists on that subject. It also reads the current SSID and BSSID, joins a
 * network asynchronously, and unbinds the app from networks.
 */
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using JalnoVel.Models;

namespace JalnoVel.Helpers
{
    public interface INetworkHelper
    {
        /// <summary>
        /// Scan methods return nothing, so scan results reach the caller only through the subject
        /// given here.
        /// </summary>
        void SetWiFiNetworksSubject(ISubject<List<WiFiNetwork>> wiFiNetworksSubject);

        /// <summary>
        /// Gets the current ssid.
        /// </summary>
        string GetCurrentSSID();

        /// <summary> 
        /// Gets the current BSSID. The BSSID format is "xx:xx:xx:xx:xx:xx"
        /// </summary>
        string GetCurrentBSSID();

        /// <summary>
        /// Starts executing WiFi networks scan.
        /// The listining WiFi networks list observable will emit a list on each OnError event
        /// </summary>
        void StartWiFiScan();

        /// <summary>
        /// Stops the executing WiFi network scan
        /// </summary>
        void StopWiFiScan();

        /// <summary>
        /// Connects to network.
        /// </summary>
        /// <returns>True if succeeds otherwise False</returns>
        /// <param name="wiFiNetwork">Wi fi network.</param>
        Task<bool> ConnectToNetwork(WiFiNetwork wiFiNetwork);

        /// <summary>
        /// Unbind application from the current connected network
        /// </summary>
        void UnbindFromAllNetworks();
    }
}
