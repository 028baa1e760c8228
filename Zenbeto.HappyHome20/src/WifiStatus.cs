using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20
{
    /// <summary>
    /// A WifiNetwork for scanning results. It is not a linux network as we don't configure
    /// nor particulaly optimize everything
    /// </summary>
    public struct WifiNetwork
    {
        public string BSSID;
        public float Frequency;
        public int SignalLevel;
        public HashSet<string> Flags;
        public string SSID;

        public override string ToString()
        {
            return SSID;
        }
    }

    /// <summary>
    /// Represents the current wifi adapter status
    /// </summary>
    public struct WifiStatus
    {
        public string BSSID;
        public int Frequency;
        public string SelectedInterface;
        public int Id;
        public string Mode;
        public string PairwiseCipher;
        public string KeyMgmt;
        public string WpaState;
        public string IpAddress;
        public string UUID;
        public string GroupCipher;
        public string P2pDeviceAddress;
        public string Address;
        public string SSID;
        public override string ToString()
        {
            return BSSID + ": " + SSID;
        }
    }
}
