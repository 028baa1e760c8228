/*
 * A carousel step for entering the Wi-Fi network the thermostat should join. It has SSID and
 * password fields, a security-mode picker, and a DHCP/Manual switch that controls an expandable
 * block of five IP settings. Every input is two-way bound, by property name, to the inherited
 * binding context, so the model holds all the values. The model also drives this view's state:
 * whether the SSID is editable, whether the password is shown, and whether the IP block is
 * expanded. The layout mirrors the other step views, with a message row above a content row, here
 * wrapped in a ScrollView.
 */
using System;
using System.Collections.Generic;
using Expandable;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.ConfigurationThermostatPages.AccessPointPages
{
    /// <summary>
    /// Class to display the WiFi Network Configuration View.
    /// </summary>
    public class WiFiNetworkConfigurationView : CommonBaseView
    {
        /// <summary>
        /// Expandable View with IP Configuration.
        /// </summary>
        private ExpandableView _ipConfigurationExpandableView;

        /// <summary>
        /// Constructor
        /// </summary>
        public WiFiNetworkConfigurationView()
        {
            SetupUI();
        }

        /// <summary>
        /// Method to setup the UI.
        /// </summary>
        private void SetupUI()
        {
            var message = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.access_point_page_wifi_network_configuration,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var ssidEntry = new ExtendedEntry
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.White,
                TintColor = UIConstants.DarkTealColor,
                Placeholder = AppLocalizations.access_point_page_ssid,
                PlaceholderFontFamily = UIConstants.FontRegular,
                PlaceholderFontSize = UIConstants.FontSize14,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = UIConstants.DefaultEntryHeight
            };

            // TwoWay binding writes typed text back to WiFiSSIDEntryText. IsEnabledSsidEntry lets
            // the model lock the field, for example when the SSID is already known.
            ssidEntry.SetBinding(Entry.TextProperty, "WiFiSSIDEntryText", BindingMode.TwoWay);
            ssidEntry.SetBinding(IsEnabledProperty, "IsEnabledSsidEntry");

            var passwordEntry = new ExtendedEntry
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.White,
                TintColor = UIConstants.DarkTealColor,
                Placeholder = AppLocalizations.access_point_page_password,
                PlaceholderFontFamily = UIConstants.FontRegular,
                PlaceholderFontSize = UIConstants.FontSize14,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = UIConstants.DefaultEntryHeight,
                IsPassword = true,
                ShowHidePasswordIsVisible = true
            };
            passwordEntry.SetBinding(Entry.TextProperty, "WiFiPasswordEntryText", BindingMode.TwoWay);
            // The model hides the password field entirely through WiFiPasswordEnable, rather than
            // disabling it.
            passwordEntry.SetBinding(IsVisibleProperty, "WiFiPasswordEnable");

            // The picker's options come from the WiFiSecurityMode enum, and the chosen value flows
            // back to WiFiSecurityModeSelectedItem.
            var securityMode = new PickerEnumField<Models.Enum.WiFiSecurityMode>();
            securityMode.SetBinding(PickerEnumField<Models.Enum.WiFiSecurityMode>.SelectedItemProperty, "WiFiSecurityModeSelectedItem", BindingMode.TwoWay);

            SegmentedControl segmentedControlDHCP = new SegmentedControl
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                Children = new List<string>
                {
                    AppLocalizations.access_point_page_dhcp,
                    AppLocalizations.access_point_page_manual
                }
            };

            // The segment order is DHCP then Manual. The converter translates between the selected
            // segment index and the model's IsStaticIpSelected bool.
            segmentedControlDHCP.SetBinding(SegmentedControl.SelectedIndexSegmentProperty, "IsStaticIpSelected", BindingMode.TwoWay, new InverseIntegerToBoolConverter());

            // Each of the five IP fields is built by the base-class helper from a binding name, a
            // placeholder, a numeric keyboard and an IP-address behaviour from
            // GetIpAddressBehaviour(null).
            var ipAddressEntry = CreateValidableEntry("IpAddress", AppLocalizations.access_point_page_ip_address, Keyboard.Numeric, new List<Behavior> { GetIpAddressBehaviour(null) });
            var subnetmaskEntry = CreateValidableEntry("Subnetmask", AppLocalizations.access_point_page_subnet_mask, Keyboard.Numeric, new List<Behavior> { GetIpAddressBehaviour(null) });
            var gatewayEntry = CreateValidableEntry("Gateway", AppLocalizations.access_point_page_gateway, Keyboard.Numeric, new List<Behavior> { GetIpAddressBehaviour(null) });
            var dns1Entry = CreateValidableEntry("Dns1", AppLocalizations.access_point_page_dns_1, Keyboard.Numeric, new List<Behavior> { GetIpAddressBehaviour(null) });
            var dns2Entry = CreateValidableEntry("Dns2", AppLocalizations.access_point_page_dns_2, Keyboard.Numeric, new List<Behavior> { GetIpAddressBehaviour(null) });

            // The expanded height is fixed rather than measured: five entries plus four gaps at
            // the same spacing as the stack. With an entry height of 40 and a gap of 8, for
            // example, that gives 5×40 + 4×8 = 232. Changing the number of fields or the spacing
            // requires updating this figure.
            _ipConfigurationExpandableView = new ExpandableView
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                SecondaryViewTemplate = new DataTemplate(() =>
                {
                    return new StackLayout
                    {
                        Spacing = UIConstants.Padding8,
                        Children =
                        {
                            ipAddressEntry,
                            subnetmaskEntry,
                            gatewayEntry,
                            dns1Entry,
                            dns2Entry,
                        }
                    };
                }),
                SecondaryViewHeightRequest = (UIConstants.DefaultEntryHeight * 5) + (UIConstants.Padding8 * 4)
            };

            // Expansion is driven by the model rather than by the segmented control directly, so
            // the model decides when the IP block opens.
            _ipConfigurationExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "IpConfigurationViewIsExpanded");

            var contentStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(UIConstants.Padding32, 0, UIConstants.Padding32, UIConstants.Padding32),
                Spacing = UIConstants.Padding8,
                Children =
                {
                    ssidEntry,
                    passwordEntry,
                    securityMode,
                    segmentedControlDHCP,
                    _ipConfigurationExpandableView
                }
            };

            // The ScrollView lets the form stay reachable when the expanded IP block or the
            // keyboard takes up space on short screens.
            Content = new ScrollView
            {
                Content = new Grid
                {
                    RowSpacing = UIConstants.Padding8,
                    Padding = new Thickness(UIConstants.Padding5, 0),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star)},
                        new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star)}
                    },
                    Children =
                    {
                        { message, 0, 0 },
                        { contentStackLayout, 0, 1 },
                    }
                }
            };
        }
    }
}
