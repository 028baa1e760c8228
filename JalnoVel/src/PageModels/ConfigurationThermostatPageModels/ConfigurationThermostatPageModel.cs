/*
 * Shared base for the thermostat setup wizards. It holds the scanned Wi-Fi list with its list
 * height and empty-state message, the chosen network, the manual-SSID controls, and the Close and
 * Back commands. On Android, ScanWiFiNetworks asks for location permission, then subscribes to
 * NetworkService scan results and LocationService GPS state, and starts a timer that requests a
 * new scan every 30 seconds. StopWiFiScan tears all of these down, and it runs whenever the page
 * disappears. Each scan batch replaces the list in place, sorted by SSID and optionally filtered
 * to thermostat access points.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Resources;
using JalnoVel.Services;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.PageModels.Profile;
using Microsoft.AppCenter.Crashes;

namespace JalnoVel.PageModels.ConfigurationThermostatPageModels
{
    public class ConfigurationThermostatPageModel : ModalBasePageModel
    {
        /// <summary>
        /// Seconds between the repeated scan requests made by _discoveryTimer.
        /// </summary>
        private const int RefreshNetworkScanTime = 30;
        /// <summary>
        /// These handles are created by ScanWiFiNetworks and released by StopWiFiScan.
        /// </summary>
        private Timer _discoveryTimer;
        private IDisposable _scanWiFiDisposable;
        private IDisposable _gpsIsEnabledDisposable;

        private WiFiNetwork _selectedWiFi;
        /// <summary>
        /// SSID text used by the GwThermoIce filter; a network matches if its SSID contains it
        /// anywhere, not only as a prefix.
        /// </summary>
        private readonly string GwThermoIceSSID = "GWTHERMOICE2_";

        public WiFiNetwork SelectedWiFi
        {
            get => _selectedWiFi;
            set
            {
                _selectedWiFi = value;
                RaisePropertyChanged(nameof(SelectedWiFi));
            }
        }

        private ObservableCollection<WiFiNetwork> _wiFiNetworks;
        /// <summary>
        /// The setter raises no change event; the list is cleared and refilled in place instead of
        /// being replaced.
        /// </summary>
        public ObservableCollection<WiFiNetwork> WiFiNetworks { 
            get => _wiFiNetworks;
            set
            {
                _wiFiNetworks = value;
            }
        }
        public int WiFiNetworksListHeight
        {
            get => _wiFiNetworksListHeight;
            set
            {
                _wiFiNetworksListHeight = value;
                RaisePropertyChanged(nameof(WiFiNetworksListHeight));
            }
        }
        public bool EmptyListViewIsVisible
        {
            get => _emptyListViewIsVisible;
            set
            {
                _emptyListViewIsVisible = value;
                RaisePropertyChanged(nameof(EmptyListViewIsVisible));
            }
        }
        public string EmptyListViewText
        {
            get => _emptyListViewText;
            set
            {
                _emptyListViewText = value;
                RaisePropertyChanged(nameof(EmptyListViewText));
            }
        }

        private int _wiFiNetworksListHeight;
        private bool _emptyListViewIsVisible;
        private string _emptyListViewText;

        public ICommand SelectedWiFiCommand
        {
            get => _selectedWiFiCommand;
            set
            {
                _selectedWiFiCommand = value;
                RaisePropertyChanged(nameof(SelectedWiFiCommand));
            }
        }
        private ICommand _selectedWiFiCommand;

        public bool AddManualSsidCellIsVisible
        {
            get => _addManualSsidCellIsVisible;
            set
            {
                _addManualSsidCellIsVisible = value;
                RaisePropertyChanged(nameof(AddManualSsidCellIsVisible));
            }
        }
        private bool _addManualSsidCellIsVisible;

        public TKCommand AddManualSsidCommand
        {
            get => _addManualSsidCommand;
            set
            {
                _addManualSsidCommand = value;
                RaisePropertyChanged(nameof(AddManualSsidCommand));
            }
        }
        private TKCommand _addManualSsidCommand;

        public bool IsEnabledSsidEntry
        {
            get => _isEnabledSsidEntry;
            set
            {
                _isEnabledSsidEntry = value;
                RaisePropertyChanged(nameof(IsEnabledSsidEntry));
            }
        }
        private bool _isEnabledSsidEntry;

        public ConfigurationThermostatPageModel(IContainer container) : base(container)
        {
            // Created once so that subclasses and scan callbacks can Clear and Add without null
            // checks.
            WiFiNetworks = new ObservableCollection<WiFiNetwork>();
            IsEnabledSsidEntry = true;
            ClosePageButtonCommand = new TKCommand(async () =>
            {
                // Close stops platform scanning before popping the modal page.
                NetworkService.StopScanWiFiNetworks();
                await CoreMethods.PopPageModel(true);
            });

            // Default Back only steps the carousel; AccessPointPageModel replaces this command.
            PreviousPageButtonCommand = new TKCommand(() =>
            {
                CarouselPosition -= 1;
            });
        }

        protected override void OnCarouselPositionChanged(int position)
        {
            base.OnCarouselPositionChanged(position);
            switch (position)
            {
                // Returning to the first step empties the list, so stale networks are not shown
                // before the next scan.
                case 0:
                    WiFiNetworks.Clear();
                    break;
            }
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            StopWiFiScan();
        }

        /// <summary>
        /// Acts only on Android. It disables manual SSID entry and collapses the list, then, if
        /// location permission is granted, wires the GPS and scan subscriptions and the rescan
        /// timer; otherwise it shows the empty view.
        /// </summary>
        protected async void ScanWiFiNetworks( WiFiFilter wiFiFilter = WiFiFilter.None)
        {
            if (Device.RuntimePlatform.Equals("Android"))
            {
                IsEnabledSsidEntry = false;
                WiFiNetworksListHeight = 0;
                if (await IsLocationPermissionGranted(AppLocalizations.discovery_page_request_location_permission_popup_message))
                {
                    // While the list is empty, the empty message is shown only when GPS is off;
                    // ThrottleFirst passes at most one GPS event per 500 ms.
                    _gpsIsEnabledDisposable = LocationService.GetGpsIsEnabledSubject().ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                        .Subscribe(gpsIsEnabled =>
                        {
                            if (WiFiNetworks.Count == 0)
                            {
                                EmptyListViewText = AppLocalizations.configuration_thermostat_page_no_wifi_found;
                                EmptyListViewIsVisible = !gpsIsEnabled;
                            }
                        });


                    // Each scan batch replaces the list: sorted by SSID, filtered when asked, then
                    // UpdateUI recomputes height and empty state. For example, Attic,
                    // GWTHERMOICE2_01 and Home with the GwThermoIce filter leave only
                    // GWTHERMOICE2_01.
                    _scanWiFiDisposable = NetworkService.GetWiFiNetworkSubject().ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                        .Subscribe(wiFiNetworkList =>
                            {
                                WiFiNetworks.Clear();
                                var wifiNetworkSortedList = wiFiNetworkList.OrderBy(item => item.SSID).ToList();
                                if (wiFiFilter.Equals(WiFiFilter.GwThermoIce))
                                {
                                    wifiNetworkSortedList = wifiNetworkSortedList.Where(item => item.SSID.Contains(GwThermoIceSSID)).ToList();
                                }
                                wifiNetworkSortedList.ForEach(WiFiNetworks.Add);
                                UpdateUI(wiFiFilter);
                            }, exception =>
                                {

                                });

                    // Due time 0 requests a scan at once, then every RefreshNetworkScanTime
                    // seconds until StopWiFiScan.
                    _discoveryTimer = new Timer(e =>
                    {
                        NetworkService.ScanWiFiNetworks();
                    }, null, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(RefreshNetworkScanTime));
                }
                else
                {
                    EmptyListViewIsVisible = true;
                }
            }
        }

        protected void StopWiFiScan()
        {
            // Null-conditional calls let this run when no scan was started. The timer is stopped,
            // disposed and nulled so a later ScanWiFiNetworks creates a fresh one.
            _scanWiFiDisposable?.Dispose();
            _gpsIsEnabledDisposable?.Dispose();
            NetworkService.StopScanWiFiNetworks();
            _discoveryTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _discoveryTimer?.Dispose();
            _discoveryTimer = null;
        }

        private void UpdateUI(WiFiFilter wiFiFilter)
        {
            // List height grows with the item count; for example, 3 networks give 3 ×
            // DefaultItemListCellHeight.
            WiFiNetworksListHeight = WiFiNetworks.Count * UIConstants.DefaultItemListCellHeight;
            // When filtered to thermostat access points, the empty message names them instead of
            // Wi-Fi in general.
            EmptyListViewText = WiFiFilterMethods.IsFilteredOnThermoIce(wiFiFilter) ? AppLocalizations.configuration_thermostat_page_no_thermoice_wifi_found : AppLocalizations.configuration_thermostat_page_no_wifi_found;
            EmptyListViewIsVisible = WiFiNetworks.Count == 0;
        }
    }
}
