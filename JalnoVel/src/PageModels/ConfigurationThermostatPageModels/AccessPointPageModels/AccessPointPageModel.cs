/*
 * Runs a carousel wizard that sends home Wi-Fi settings and a thermostat name to a thermostat
 * through its own access point. On Android it starts at position 0, where the base class scans
 * nearby networks. Picking one fills the SSID and security mode, then the password step and the
 * name step follow. Position 3 lists only thermostat access points, and tapping one starts
 * configuration. On iOS the wizard starts at 1 with the current network prefilled and jumps from 2
 * to 4, where Done starts configuration. RunWiFiConfiguration sends the form through
 * ConfigurationService and keeps the subscription so that leaving the page disposes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Resources;
using JalnoVel.Services;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using JalnoVel.Helpers.Extensions;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace JalnoVel.PageModels.ConfigurationThermostatPageModels.AccessPointPageModels
{
    public class AccessPointPageModel : ConfigurationThermostatPageModel
    {
        private string _wiFiSSIDEntryText;
        private string _wiFiPasswordEntryText;
        private bool _wiFiPasswordEnable;
        private WiFiSecurityMode? _wiFiSecurityModeSelectedItem;
        private WiFiNetwork _selectedThermoIceWiFi;
        private ObservableCollection<WiFiNetwork> _thermoIceWiFiNetworks;
        private int _thermoIceWiFiNetworksListHeight;
        private bool _thermoIceEmptyListViewIsVisible;
        private bool _isStaticIpSelected;
        private string _ipAddressEntryText;
        private string _subnetmaskEntryText;
        private string _gatewayEntryText;
        private string _dns1EntryText;
        private string _dns2EntryText;
        private bool _ipConfigurationViewIsExpanded;
        private string _thermostatNameEntryText;
        private ICommand _openWiFiButtonCommand;
        private ICommand _selectedThermoIceWiFiCommand;
        /// <summary>
        /// Subscription returned by ConfigurationService.WiFiConfiguration, disposed in
        /// ViewIsDisappearing.
        /// </summary>
        private IDisposable _wifiConfigurationDisposable;

        public string WiFiSSIDEntryText
        {
            get => _wiFiSSIDEntryText;
            set
            {
                _wiFiSSIDEntryText = value;
                // The field is stored before validating because FormValidation reads the property,
                // so Done follows the new SSID.
                FormValidation();
                RaisePropertyChanged(nameof(WiFiSSIDEntryText));
            }
        }
        public string WiFiPasswordEntryText
        {
            get => _wiFiPasswordEntryText;
            set
            {
                _wiFiPasswordEntryText = value;
                FormValidation();
                RaisePropertyChanged(nameof(WiFiPasswordEntryText));
            }
        }
        public bool WiFiPasswordEnable
        {
            get => _wiFiPasswordEnable;
            set
            {
                _wiFiPasswordEnable = value;
                RaisePropertyChanged(nameof(WiFiPasswordEnable));
            }
        }
        public WiFiSecurityMode? WiFiSecurityModeSelectedItem
        {
            get => _wiFiSecurityModeSelectedItem;
            set
            {
                _wiFiSecurityModeSelectedItem = value;
                // Choosing no security disables and clears the password, and the cleared password
                // reruns FormValidation through its setter. Any other mode re-enables the field
                // and keeps its text.
                if (WiFiSecurityModeSelectedItem == WiFiSecurityMode.None)
                {
                    WiFiPasswordEnable = false;
                    WiFiPasswordEntryText = "";
                } else
                {
                    WiFiPasswordEnable = true;
                }
                FormValidation();
                RaisePropertyChanged(nameof(WiFiSecurityModeSelectedItem));
            }
        }

        public WiFiNetwork SelectedThermoIceWiFi {
            get => _selectedThermoIceWiFi;
            set
            {
                _selectedThermoIceWiFi = value;
                RaisePropertyChanged(nameof(SelectedThermoIceWiFi));
            }
        }

        public ObservableCollection<WiFiNetwork> ThermoIceWiFiNetworks { 
            get => _thermoIceWiFiNetworks; 
            set => _thermoIceWiFiNetworks = value; 
        }
        public int ThermoIceWiFiNetworksListHeight
        {
            get => _thermoIceWiFiNetworksListHeight;
            set
            {
                _thermoIceWiFiNetworksListHeight = value;
                RaisePropertyChanged(nameof(ThermoIceWiFiNetworksListHeight));
            }
        }
        public bool ThermoIceEmptyListViewIsVisible
        {
            get => _thermoIceEmptyListViewIsVisible;
            set
            {
                _thermoIceEmptyListViewIsVisible = value;
                RaisePropertyChanged(nameof(ThermoIceEmptyListViewIsVisible));
            }
        }
        public bool IsStaticIpSelected
        {
            get => _isStaticIpSelected;
            set
            {
                _isStaticIpSelected = value;
                // Selecting static IP also expands the IP fields panel, and clearing it collapses
                // the panel.
                IpConfigurationViewIsExpanded = value;
                RaisePropertyChanged(nameof(IsStaticIpSelected));
            }
        }
        public string IpAddressEntryText
        {
            get => _ipAddressEntryText;
            set
            {
                _ipAddressEntryText = value;
                RaisePropertyChanged(nameof(IpAddressEntryText));
            }
        }
        public string SubnetmaskEntryText
        {
            get => _subnetmaskEntryText;
            set
            {
                _subnetmaskEntryText = value;
                RaisePropertyChanged(nameof(SubnetmaskEntryText));
            }
        }
        public string GatewayEntryText
        {
            get => _gatewayEntryText;
            set
            {
                _gatewayEntryText = value;
                RaisePropertyChanged(nameof(GatewayEntryText));
            }
        }
        public string Dns1EntryText
        {
            get => _dns1EntryText;
            set
            {
                _dns1EntryText = value;
                RaisePropertyChanged(nameof(Dns1EntryText));
            }
        }
        public string Dns2EntryText
        {
            get => _dns2EntryText;
            set
            {
                _dns2EntryText = value;
                RaisePropertyChanged(nameof(Dns2EntryText));
            }
        }
        public bool IpConfigurationViewIsExpanded
        {
            get => _ipConfigurationViewIsExpanded;
            set
            {
                _ipConfigurationViewIsExpanded = value;
                RaisePropertyChanged(nameof(IpConfigurationViewIsExpanded));
            }
        }
        public string ThermostatNameEntryText
        {
            get => _thermostatNameEntryText;
            set
            {
                // The stored name has quotes removed by RemoveQuotes, while Done is enabled from
                // the raw value as typed.
                _thermostatNameEntryText = value.RemoveQuotes();
                DonePageButtonIsEnabled = !string.IsNullOrEmpty(value);
                RaisePropertyChanged(nameof(ThermostatNameEntryText));
            }
        }

        public ICommand OpenWiFiButtonCommand
        {
            get => _openWiFiButtonCommand;
            set
            {
                _openWiFiButtonCommand = value;
                RaisePropertyChanged(nameof(OpenWiFiButtonCommand));
            }
        }

        public ICommand SelectedThermoIceWiFiCommand
        {
            get => _selectedThermoIceWiFiCommand;
            set
            {
                _selectedThermoIceWiFiCommand = value;
                RaisePropertyChanged(nameof(SelectedThermoIceWiFiCommand));
            }
        }

        public AccessPointPageModel(IContainer container) : base(container)
        {
            // Setting security to None here runs FormValidation with a null SSID, so Done starts
            // disabled.
            AddManualSsidCellIsVisible = true;
            WiFiSecurityModeSelectedItem = WiFiSecurityMode.None;
            // Tapping a thermostat access point records it and starts configuration at once,
            // without a Done press.
            SelectedThermoIceWiFiCommand = new TKCommand(async (parameter) =>
            {
                if (parameter is WiFiNetwork selectedWiFi)
                {
                    SelectedThermoIceWiFi = selectedWiFi;
                    await RunWiFiConfiguration();
                }
            });
            // Tapping a scanned home network copies its SSID and security mode into the form and
            // advances one step.
            SelectedWiFiCommand = new TKCommand((parameter) =>
            {
                if (parameter is WiFiNetwork selectedWiFi)
                {
                    SelectedWiFi = selectedWiFi;
                    WiFiSSIDEntryText = selectedWiFi.SSID;
                    WiFiSecurityModeSelectedItem = selectedWiFi.SecurityMode;
                    CarouselPosition += 1;
                }
            });
            OpenWiFiButtonCommand = new TKCommand(() =>
            {
                // Opens the device Wi-Fi settings through the iOS settings URI.
                Device.OpenUri(new Uri("App-Prefs:root=WIFI"));
            });
            // Manual entry unlocks the SSID field, which the Android scan disables, and moves to
            // the next step.
            AddManualSsidCommand = new TKCommand(async () =>
            {                
                IsEnabledSsidEntry = true;
                CarouselPosition += 1;
            });
            PreviousPageButtonCommand = new TKCommand(() =>
            {

                // iOS never visits position 3, so Back from 4 returns to 2, mirroring Done at 2
                // jumping to 4.
                if (Device.RuntimePlatform.Equals("iOS") && CarouselPosition == 4)
                {
                    CarouselPosition = 2;
                }
                else
                {
                    // Going back from 1 to the scan list discards the typed SSID and password and
                    // shows the manual-SSID cell again.
                    if (CarouselPosition == 1)
                    {
                        WiFiSSIDEntryText = string.Empty;
                        WiFiPasswordEntryText = string.Empty;
                        AddManualSsidCellIsVisible = true;
                    }
                    CarouselPosition -= 1;
                }
            });

            DonePageButtonCommand = new TKCommand(async () => {
                // Done depends on the step. On Android, 2 goes to 3, which triggers the
                // access-point scan in OnCarouselPositionChanged; on iOS, 2 jumps to 4. At 4 it
                // runs configuration, and any other position just advances.
                switch (CarouselPosition)
                {
                    case 2:
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            CarouselPosition = 4;
                        }
                        else
                        {
                            // Hides the manual-SSID cell before the thermostat access-point list
                            // is shown.
                            AddManualSsidCellIsVisible = false;
                            CarouselPosition += 1;
                        }
                        break;
                    case 4:
                        await RunWiFiConfiguration();

                        break;
                    default:
                        CarouselPosition += 1;
                        break;
                }
            });
        }
        

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Disposing the configuration subscription stops its callbacks, so no popup or
            // navigation follows once the page is hidden.
            _wifiConfigurationDisposable?.Dispose();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // iOS starts at 1 because the SSID is taken from the currently joined network below,
            // not from a scan list.
            CarouselPosition = Device.RuntimePlatform.Equals("iOS") ? 1 : 0;

            if (Device.RuntimePlatform.Equals("iOS"))
            {
                // Prefills the form from the network the phone is on, with security None until
                // changed, and blanks the password and static IP fields.
                SelectedWiFi = new WiFiNetwork { 
                    SSID = NetworkService.GetCurrentSSID(),
                    BSSID = NetworkService.GetCurrentBSSID(),
                    SecurityMode = WiFiSecurityMode.None
                };
                WiFiSSIDEntryText = SelectedWiFi.SSID;
                WiFiSecurityModeSelectedItem = SelectedWiFi.SecurityMode;
                WiFiPasswordEntryText = string.Empty;
                IpAddressEntryText = string.Empty;
                SubnetmaskEntryText = string.Empty;
                GatewayEntryText = string.Empty;
                Dns1EntryText = string.Empty;
                Dns2EntryText = string.Empty;
            }
        }
                
        protected override void OnCarouselPositionChanged(int position)
        {
            // The base runs first and clears the list at 0. Any running scan is then stopped, so
            // only the scan for the new position is live.
            base.OnCarouselPositionChanged(position);
            StopWiFiScan();
            switch (position)
            {
                case 0:
                    // Position 0 scans all networks, and position 3 scans only thermostat access
                    // points.
                    ScanWiFiNetworks();
                    break;
                case 2:
                    DonePageButtonIsEnabled = !string.IsNullOrEmpty(ThermostatNameEntryText);
                    // Clearing the name through its setter leaves Done disabled until a new name
                    // is typed.
                    ThermostatNameEntryText = string.Empty;
                    break;
                case 3:
                    // Collapses and empties the shared list before scanning with the thermostat
                    // filter, so home networks from step 0 do not linger.
                    ThermoIceWiFiNetworksListHeight = 0;
                    WiFiNetworks.Clear();
                    ScanWiFiNetworks(WiFiFilter.GwThermoIce);
                    break;
            }
        }

        private void FormValidation()
        {
            // Done needs an SSID, plus a password unless security is None. With an SSID, mode None
            // and an empty password this gives true; with any other mode and an empty password it
            // gives false. A null mode also requires a password.
            DonePageButtonIsEnabled = !string.IsNullOrEmpty(WiFiSSIDEntryText) && (WiFiSecurityModeSelectedItem == WiFiSecurityMode.None || !string.IsNullOrEmpty(WiFiPasswordEntryText));
        }

        /// <summary>
        /// Shows a progress HUD and packs the form into a WiFiNetwork. On Android it first joins
        /// the selected thermostat access point and waits 2 seconds, then subscribes to
        /// ConfigurationService.WiFiConfiguration. Both the error and the completion path unbind
        /// from networks, dismiss the HUD and show a popup.
        /// </summary>
        private async Task RunWiFiConfiguration()
        {
            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);

            // Stays true on platforms other than Android, where no connection is attempted here.
            bool connectionAvailable = true;
            var wiFiNetwork = new WiFiNetwork
            {
                SSID = WiFiSSIDEntryText,
                Passphrase = WiFiPasswordEntryText,
                SecurityMode = WiFiSecurityModeSelectedItem.GetValueOrDefault(),
                IsStaticIp = IsStaticIpSelected,
                IpAddress = IpAddressEntryText,
                Gateway = GatewayEntryText,
                Subnetmask = SubnetmaskEntryText,
                PrimaryDNS = Dns1EntryText,
                SecondaryDNS = Dns2EntryText
            };

            if (Device.RuntimePlatform.Equals("Android"))
            {
                TKLog.Log($"===> CTN - START CONNECTION");
                // Joins the thermostat access point picked at position 3 (SelectedThermoIceWiFi),
                // not the home network being configured.
                connectionAvailable = await NetworkService.ConnectToNetwork(SelectedThermoIceWiFi);
                TKLog.Log($"===> CTN - CONNECTION DONE:{connectionAvailable.ToString()}");
                await Task.Delay(2000);
                TKLog.Log($"===> CTN - AFTER DELAY");
            }
            
            if (connectionAvailable)
            {
                Device.BeginInvokeOnMainThread(() => {
                    // Subscribing inside BeginInvokeOnMainThread starts configuration from the UI
                    // thread; the handle is kept for disposal on disappearing.
                    _wifiConfigurationDisposable = ConfigurationService.WiFiConfiguration(wiFiNetwork, ThermostatNameEntryText).SubscribeOn(Scheduler.CurrentThread).ObserveOn(Scheduler.CurrentThread).Subscribe(
                        l => {
                        }, async error =>
                        {
                            // Unbinds from the thermostat network first, on both the failure path
                            // and the success path.
                            NetworkService.UnbindFromAllNetworks();
                            await Hud.Instance.Dismiss();
                            TKLog.Log($"CWT - ERRORE RICEVUTO NEL VIEWMODEL");
                            // Each known configuration error type gets its own message, and any
                            // other error shows the generic popup.
                            if (error is JalnoVel.Services.ConfigurationService.ConfigurationErrorWiFiConnectionError)
                            {
                                await ShowErrorPopup(AppLocalizations.configuration_thermostat_page_config_wifi_connection_error_1);
                            }
                            else if (error is JalnoVel.Services.ConfigurationService.ConfigurationErrorWiFiWritingPayloadError)
                            {
                                await ShowErrorPopup(AppLocalizations.configuration_thermostat_page_config_wifi_writing_error);
                            }
                            else if (error is JalnoVel.Services.ConfigurationService.ConfigurationErrorWiFiConfigParametersNotApplied)
                            {
                                await ShowErrorPopup(AppLocalizations.configuration_thermostat_page_config_parameters_not_applied);
                            }
                            else
                            {
                                await ShowErrorPopup(AppLocalizations.popup_generic_error);
                            }
                        }, async () =>
                        {
                            NetworkService.UnbindFromAllNetworks();
                            await Hud.Instance.Dismiss();
                            TKLog.Log($"CWT - Configurazione WiFi eseguita con successo");
                            await ShowPopup(AppLocalizations.configuration_thermostat_page_config_wifi_success);

                            // On success the scan is stopped, this page is popped and the
                            // discovery page is pushed.
                            StopWiFiScan();
                            await CoreMethods.PopPageModel(true);
                            await CoreMethods.PushPageModel<PageModels.DiscoveryPageModels.DiscoveryPageModel>(null, true);
                        });
                    });
                } else
                { 
                    // Reached only when the Android connection to the thermostat access point
                    // fails.
                    await Hud.Instance.Dismiss();

                    await ShowErrorPopup(AppLocalizations.configuration_thermostat_page_config_wifi_connection_error);
                }
        }
    }
}
