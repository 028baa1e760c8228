/*
 * Builds a read-only info panel for a thermostat: seven labelled fields for device address,
 * network addresses, firmware versions and last contact time, stacked inside a rounded frame,
 * followed by an install-update button and a no-update label. All values arrive through bindings
 * on string paths, so they resolve against whatever BindingContext the view receives; none is set
 * here. CreateDataField builds each header/value pair, and one visibility flag from the context
 * switches between the update button and the label.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Resources;
using Evdelia.Renderers;
using ValueConverters;
using Xamarin.Forms;

namespace JalnoVel.Pages.ThermostatSettingsPages
{
    public class InfoThermostatView : CommonBaseView
    {
        public InfoThermostatView()
        {
            // The layout is built once here; later changes to the context only update bound
            // values, not the structure.
            SetupUI();

        }

        private void SetupUI()
        {
            var macAddressStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_mac_address, "Thermostat.MacAddress");

            var wlanIpStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_wlan_ip, "ThermostatStateInfo.WLanIp");

            var publicIpStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_public_ip, "ThermostatStateInfo.PublicIp");

            var firmwareVersionStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_firmware_version, "FirmwareVersion");

            var displayFirmwareVersionStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_display_firmware_version, "DisplayFirmwareVersion");

            var wifiFirmwareVersionStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_wifi_firmware_version, "WiFiFirmwareVersion");

            // Passes null for the converter, so CreateDataField falls back to EmptyStringConverter
            // like the other fields, and isLast true so no divider line follows the final entry.
            var lastActivityStack = CreateDataField(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_last_contact_time, "LastActivity", null, true);

            var noUpdateStack = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = UIConstants.Regular12TextStyle,
                Text = AppLocalizations.thermostat_advanced_settings_page_info_thermostat_no_update,
                HeightRequest = UIConstants.DefaultItemListCellHeight
            };
            // Uses the same InstallUpdateButtonIsVisible flag as the install button, but through
            // InverseBoolConverter, so both visibilities follow one source value.
            noUpdateStack.SetBinding(VisualElement.IsVisibleProperty, "InstallUpdateButtonIsVisible", mode: BindingMode.Default, converter: new InverseBoolConverter());

            var installUpdateButton = new ButtonView
            {
                RightImageSource = "update",
                HtmlText = AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update,
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            // Command, visibility and HTML text all come from the context; once the
            // InstallUpdateButtonText binding resolves, it replaces the HtmlText set in the
            // initializer.
            installUpdateButton.SetBinding(ButtonView.ButtonTapCommandProperty, "InstallUpdateButtonCommand");
            installUpdateButton.SetBinding(VisualElement.IsVisibleProperty, "InstallUpdateButtonIsVisible");
            installUpdateButton.SetBinding(ButtonView.HtmlTextProperty, "InstallUpdateButtonText");

            var infoStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    macAddressStack,
                    wlanIpStack,
                    publicIpStack,
                    firmwareVersionStack,
                    displayFirmwareVersionStack,
                    wifiFirmwareVersionStack,
                    lastActivityStack,
                }
            };

            // The margin adds a Padding16 gap above the frame, on top of the view's own Padding5.
            var infoFrame = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding8,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                Content = infoStack
            };

            Padding = UIConstants.Padding5;

            // The scroll bar is hidden but scrolling still works, keeping the frame and button
            // reachable when they are taller than the screen.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = UIConstants.Padding8,
                    Children =
                    {
                        infoFrame,
                        installUpdateButton,
                        noUpdateStack
                    }
                }
            };

        }
        /// <summary>
        /// Returns a vertical stack of a fixed header label, a bound value label and a BoxView. A
        /// null converter becomes EmptyStringConverter, so every value goes through some converter.
        /// With isLast the third child is a zero-height box. Otherwise it is a 1-unit line of white
        /// at 40% alpha with Padding8 above and below, giving dividers between fields but not after
        /// the last one.
        /// </summary>
        private View CreateDataField(string headerString, string bindingText, IValueConverter converter = null, bool isLast = false)
        {
            if (converter is null)
            {
                converter = new EmptyStringConverter();
            }

            var headerLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                Text = headerString
            };

            var dataLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle
            };
            // Only this label follows the context; the header text is set once from headerString.
            dataLabel.SetBinding(Label.TextProperty, new Binding(bindingText, BindingMode.Default, converter));

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding4,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    headerLabel,
                    dataLabel,
                    isLast ?
                    new BoxView{ HeightRequest = 0 }:
                    new BoxView{ HeightRequest = 1, BackgroundColor = Color.White.MultiplyAlpha(0.4) , Margin = new Thickness(0, UIConstants.Padding8)}
                }
            };
        }
    }
}
