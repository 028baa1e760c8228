/*
 * Wi-Fi for the shared code through the Android Wi-Fi manager. A scan's results come back with the
 * scan-results broadcast and are pushed, as WiFiNetwork items, on the subject the shared code
 * handed over. Joining a network adds and enables its configuration, then binds the process to it,
 * so the traffic to the thermostat's access point goes over that Wi-Fi; unbinding releases it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.NetworkHelper))]
namespace Evdelia.Droid.Helpers
{
    public class NetworkHelper : INetworkHelper
    {
        /// <summary>
        /// The SSID Android reports while the device is on no Wi-Fi network.
        /// </summary>
        private const string UnknownSsid = "<unknown ssid>";

        private ISubject<List<WiFiNetwork>> _wiFiNetworksSubject;
        private WiFiScanReceiver _wiFiScanReceiver;

        private static WifiManager WifiManager => (WifiManager)Application.Context.GetSystemService(Context.WifiService);

        private static ConnectivityManager ConnectivityManager => (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);

        public void SetWiFiNetworksSubject(ISubject<List<WiFiNetwork>> wiFiNetworksSubject)
        {
            _wiFiNetworksSubject = wiFiNetworksSubject;
        }

        public string GetCurrentSSID()
        {
            // Android gives the SSID in double quotes.
            string ssid = WifiManager.ConnectionInfo.SSID;
            return ssid == UnknownSsid ? null : ssid.Trim('"');
        }

        public string GetCurrentBSSID()
        {
            return WifiManager.ConnectionInfo.BSSID;
        }

        public void StartWiFiScan()
        {
            // The receiver stays registered until the scan is stopped, so each periodic scan
            // reaches the subject.
            if (_wiFiScanReceiver == null)
            {
                _wiFiScanReceiver = new WiFiScanReceiver(this);
                Application.Context.RegisterReceiver(_wiFiScanReceiver, new IntentFilter(WifiManager.ScanResultsAvailableAction));
            }
            WifiManager.StartScan();
        }

        public void StopWiFiScan()
        {
            if (_wiFiScanReceiver != null)
            {
                Application.Context.UnregisterReceiver(_wiFiScanReceiver);
                _wiFiScanReceiver = null;
            }
        }

        public Task<bool> ConnectToNetwork(WiFiNetwork wiFiNetwork)
        {
            var wifiConfiguration = new WifiConfiguration { Ssid = "\"" + wiFiNetwork.SSID + "\"" };
            if (!string.IsNullOrEmpty(wiFiNetwork.Passphrase))
            {
                wifiConfiguration.PreSharedKey = "\"" + wiFiNetwork.Passphrase + "\"";
            }

            int networkId = WifiManager.AddNetwork(wifiConfiguration);
            bool connected = WifiManager.EnableNetwork(networkId, true) &&
                ConnectivityManager.BindProcessToNetwork(ConnectivityManager.ActiveNetwork);
            return Task.FromResult(connected);
        }

        public void UnbindFromAllNetworks()
        {
            ConnectivityManager.BindProcessToNetwork(null);
        }

        private void OnScanResultsAvailable()
        {
            List<WiFiNetwork> wiFiNetworks = WifiManager.ScanResults.Select(scanResult => new WiFiNetwork
            {
                SSID = scanResult.Ssid,
                BSSID = scanResult.Bssid,
                SecurityMode = GetSecurityMode(scanResult.Capabilities)
            }).ToList();
            _wiFiNetworksSubject?.OnNext(wiFiNetworks);
        }

        /// <summary>
        /// The security from the scan's capabilities, for example "[WPA2-PSK-CCMP][ESS]" is
        /// WPA_WPA2 and "[ESS]" is None.
        /// </summary>
        private static WiFiSecurityMode GetSecurityMode(string capabilities)
        {
            if (capabilities.Contains("WEP"))
            {
                return WiFiSecurityMode.WEP;
            }
            return capabilities.Contains("WPA") ? WiFiSecurityMode.WPA_WPA2 : WiFiSecurityMode.None;
        }

        private class WiFiScanReceiver : BroadcastReceiver
        {
            private readonly NetworkHelper _networkHelper;

            public WiFiScanReceiver(NetworkHelper networkHelper)
            {
                _networkHelper = networkHelper;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _networkHelper.OnScanResultsAvailable();
            }
        }
    }
}
