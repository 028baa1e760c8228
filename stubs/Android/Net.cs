// Stands in for Mono.Android's Android.Net and Android.Net.Wifi: the device's Wi-Fi and the process's network binding.
// The networks in range and the one the device is on are settings of the stand-in device: WifiManager.NetworksInRange
// (default: the environment variable JV_WIFI_NETWORKS, "SSID|BSSID|capabilities;...", e.g.
// "Home|aa:bb:cc:dd:ee:ff|[WPA2-PSK];GWTHERMOICE2_1234|11:22:33:44:55:66|[ESS]") and WifiManager.ConnectedSsid (default:
// JV_WIFI_CONNECTED). A scan broadcasts SCAN_RESULTS; enabling a configured network that is in range joins it.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.Net
{
    public class Network : Java.Lang.Object
    {
        internal Network(string ssid) { Ssid = ssid; }
        internal string Ssid { get; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        internal static readonly ConnectivityManager Instance = new ConnectivityManager();

        /// <summary>The device's Wi-Fi network while it is on one, else null.</summary>
        public Network ActiveNetwork => Wifi.WifiManager.ConnectedSsid == null ? null : new Network(Wifi.WifiManager.ConnectedSsid);

        /// <summary>Binds the process to the network (null unbinds); false when the device is no longer on it.</summary>
        public bool BindProcessToNetwork(Network network)
        {
            return network == null || network.Ssid == Wifi.WifiManager.ConnectedSsid;
        }
    }
}

namespace Android.Net.Wifi
{
    public class ScanResult : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string Bssid { get; set; }
        public string Capabilities { get; set; }
    }

    public class WifiInfo : Java.Lang.Object
    {
        /// <summary>The SSID in double quotes, or "&lt;unknown ssid&gt;" when not connected (as Android gives it).</summary>
        public string SSID { get; internal set; }
        public string BSSID { get; internal set; }
    }

    public class WifiConfiguration : Java.Lang.Object
    {
        /// <summary>The SSID in double quotes.</summary>
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
    }

    public class WifiManager : Java.Lang.Object
    {
        public const string ScanResultsAvailableAction = "android.net.wifi.SCAN_RESULTS";

        internal static readonly WifiManager Instance = new WifiManager();

        /// <summary>Stand-in device setting: the networks in range.</summary>
        public static List<ScanResult> NetworksInRange { get; set; } = Parse(Environment.GetEnvironmentVariable("JV_WIFI_NETWORKS"));

        /// <summary>Stand-in device setting: the SSID of the network the device is on, or null.</summary>
        public static string ConnectedSsid { get; set; } = Environment.GetEnvironmentVariable("JV_WIFI_CONNECTED");

        readonly List<WifiConfiguration> _configured = new List<WifiConfiguration>();

        /// <summary>The results of the last scan.</summary>
        public IList<ScanResult> ScanResults { get; private set; } = new List<ScanResult>();

        public WifiInfo ConnectionInfo
        {
            get
            {
                var ssid = ConnectedSsid;
                return new WifiInfo
                {
                    SSID = ssid == null ? "<unknown ssid>" : "\"" + ssid + "\"",
                    BSSID = ssid == null ? null : NetworksInRange.FirstOrDefault(n => n.Ssid == ssid)?.Bssid
                };
            }
        }

        public bool StartScan()
        {
            ScanResults = NetworksInRange.ToList();
            Application.Context?.SendBroadcast(new Intent(ScanResultsAvailableAction));
            return true;
        }

        public int AddNetwork(WifiConfiguration config)
        {
            lock (_configured)
            {
                _configured.Add(config);
                return _configured.Count - 1;
            }
        }

        /// <summary>Joins the configured network if it is in range.</summary>
        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            WifiConfiguration config;
            lock (_configured)
                config = netId >= 0 && netId < _configured.Count ? _configured[netId] : null;
            var ssid = config?.Ssid?.Trim('"');
            if (ssid == null || !NetworksInRange.Any(n => n.Ssid == ssid))
                return false;
            if (attemptConnect)
                ConnectedSsid = ssid;
            return true;
        }

        static List<ScanResult> Parse(string networks) =>
            (networks ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Split('|'))
                .Select(f => new ScanResult { Ssid = f[0], Bssid = f.Length > 1 ? f[1] : null, Capabilities = f.Length > 2 ? f[2] : "" })
                .ToList();
    }
}
