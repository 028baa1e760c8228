/*
 * Wraps the platform INetworkHelper resolved through DependencyService for Wi-Fi scanning,
 * connection and reading the current network. Scan results arrive through a Subject that is handed
 * to the helper in the constructor. Starting and stopping scans, connecting and unbinding act only
 * on Android; on other platforms they do nothing or return false.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using JalnoVel.Helpers;
using JalnoVel.Models;
using Xamarin.Forms;

namespace JalnoVel.Services.NetworkService
{
    public class NetworkService : INetworkService
    {
        private readonly INetworkHelper _networkHelper;
        private Subject<List<WiFiNetwork>> _wiFiNetworkSubject;

        public NetworkService()
        {
            _networkHelper = DependencyService.Get<INetworkHelper>();
            _wiFiNetworkSubject = new Subject<List<WiFiNetwork>>();
            // Gives the helper the subject it publishes scan results into. Subscribers to
            // GetWiFiNetworkSubject see only results pushed after they subscribe.
            _networkHelper.SetWiFiNetworksSubject(_wiFiNetworkSubject);
        }

        public string GetCurrentBSSID()
        {
            return _networkHelper.GetCurrentBSSID();
        }

        public IObservable<List<WiFiNetwork>> GetWiFiNetworkSubject()
        {
            return _wiFiNetworkSubject.AsObservable();
        }

        public void StopScanWiFiNetworks()
        {
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                _networkHelper.StopWiFiScan();
            }
        }

        public string GetCurrentSSID()
        {
            return _networkHelper.GetCurrentSSID();
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an INetworkService
        /// reference.
        /// </summary>
        void INetworkService.ScanWiFiNetworks()
        {
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                _networkHelper.StartWiFiScan();
            }
        }

        /// <summary>
        /// On any platform other than Android this returns false without trying to connect.
        /// </summary>
        public async Task<bool> ConnectToNetwork(WiFiNetwork ssid)
        {
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                return await _networkHelper.ConnectToNetwork(ssid);
            }
            else
            {
                return false;
            }
        }

        public void UnbindFromAllNetworks()
        {
            if (Device.RuntimePlatform.Equals(Device.Android))
            {
                _networkHelper.UnbindFromAllNetworks();
            }
        }
    }
}
