/*
 * Wi-Fi control. Scan results arrive on an observable between ScanWiFiNetworks and
 * StopScanWiFiNetworks, and the interface also reads the current SSID and BSSID, connects to a
 * network, and unbinds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalnoVel.Models;

namespace JalnoVel.Services.NetworkService
{
    public interface INetworkService
    {
        IObservable<List<WiFiNetwork>> GetWiFiNetworkSubject();
        void StopScanWiFiNetworks();
        string GetCurrentSSID();
        string GetCurrentBSSID();
        void ScanWiFiNetworks();
        Task<bool> ConnectToNetwork(WiFiNetwork ssid);
        void UnbindFromAllNetworks();
    }
}
