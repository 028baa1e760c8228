/*
 * Runs a single-step ESPTouch setup. On appearing it reads the phone's current network and builds
 * a label asking for that network's password. Done runs ConfigurationService.ESPTouchConfiguration
 * under a progress HUD. On success it shows the address from the result and moves to the discovery
 * page; a null or failed result shows a failure popup.
 */
using System;
using JalnoVel.CustomViews;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Pages;
using JalnoVel.Resources;
using JalnoVel.Services;
using Xamarin.Forms;

namespace JalnoVel.PageModels.ConfigurationThermostatPageModels.ESPTouchPageModels
{
    public class ESPTouchPageModel: ConfigurationThermostatPageModel
    {
        public FormattedString WiFiPasswordLabelText
        {
            get => _wiFiPasswordLabelText;
            set
            {
                _wiFiPasswordLabelText = value;
                RaisePropertyChanged(nameof(WiFiPasswordLabelText));
            }
        }
        private FormattedString _wiFiPasswordLabelText;

        public string WiFiPasswordEntryText
        {
            get => _wiFiPasswordEntryText;
            set
            {
                _wiFiPasswordEntryText = value;
                // Done is enabled as soon as any password is typed.
                DonePageButtonIsEnabled = !string.IsNullOrEmpty(value);
                RaisePropertyChanged(nameof(WiFiPasswordEntryText));
            }
        }
        private string _wiFiPasswordEntryText;

        public ESPTouchPageModel(IContainer container) : base(container)
        {
            // No scan list is used here, so the manual-SSID cell stays hidden.
            AddManualSsidCellIsVisible = false;
            DonePageButtonCommand = new TKCommand(async () => {
                await Hud.Instance.ShowProgress(AppLocalizations.esp_touch_page_configuration_in_progress, true);
                // Android passes the selected network plus the password; other platforms pass only
                // the password.
                var result = Device.RuntimePlatform.Equals("Android") ? await ConfigurationService.ESPTouchConfiguration(SelectedWiFi, WiFiPasswordEntryText) : await ConfigurationService.ESPTouchConfiguration(WiFiPasswordEntryText);
                await Hud.Instance.Dismiss();

                // A null result is treated the same as a failed one.
                if (result != null)
                {
                    if (result.isSuc())
                    {
                        await ShowPopup(string.Format(AppLocalizations.esp_touch_page_popup_success_message, result.getInetAddress()));
                        await CoreMethods.PopPageModel(true);
                        await CoreMethods.PushPageModel<PageModels.DiscoveryPageModels.DiscoveryPageModel>(null, true);
                    } else {
                        await ShowErrorPopup(AppLocalizations.esp_touch_page_popup_failure_message);  
                    }
                } else
                {
                    await ShowErrorPopup(AppLocalizations.esp_touch_page_popup_failure_message);
                }
            });
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            CarouselPosition = 0;
            // The SSID and BSSID come from the network the phone is currently joined to, not from
            // a scan.
            SelectedWiFi = new WiFiNetwork { 
                SSID = NetworkService.GetCurrentSSID(),
                BSSID = NetworkService.GetCurrentBSSID()
            };
            var formattedString = new FormattedString();
            // The label reads as the password prompt, a line break, then the SSID in bold.
            formattedString.Spans.Add(new Span { Text = $"{AppLocalizations.esp_touch_page_insert_password}{Environment.NewLine}", Style = UIConstants.Regular14TextStyle });
            formattedString.Spans.Add(new Span { Text = SelectedWiFi?.SSID, Style = UIConstants.Bold14TextStyle });
            WiFiPasswordLabelText = formattedString;
        }
    }
}
