/*
 * A carousel step showing a centred instruction message above one white, rounded button. The
 * button's command comes from the binding context's OpenWiFiButtonCommand property, so the view
 * has no behaviour of its own. Its layout mirrors the other step views: a two-row grid in which
 * the message sits in the top row and the button in the bottom row.
 */
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.ConfigurationThermostatPages.AccessPointPages
{
    /// <summary>
    /// Class to display the OpenIOSWiFiNetworkListView.
    /// </summary>
    public class OpenIOSWiFiNetworkListView : ContentView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OpenIOSWiFiNetworkListView()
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
                Text = AppLocalizations.access_point_page_open_ios_wifi_networks_header,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var openiOSWiFiNetworkListButton = new Button
            {
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = UIConstants.DefaultEntryHeight,
                BackgroundColor = Color.White,
                CornerRadius = UIConstants.DefaultCornerRadius,
                TextColor = UIConstants.DarkTealColor,
                Text = AppLocalizations.access_point_page_open_ios_wifi_networks_button,
                FontSize = UIConstants.FontSize18,
                FontFamily = UIConstants.FontSemiBold,
                Margin = new Thickness(UIConstants.Padding32, 0)
            };

            // The command is bound by property name to the inherited binding context, which here
            // is the hosting page's model. If that property is missing, the button is left without
            // a command.
            openiOSWiFiNetworkListButton.SetBinding(Button.CommandProperty, "OpenWiFiButtonCommand");

            // The star rows split the height 12:88. The message's End alignment pushes it down
            // against the button, whose Start alignment keeps it at the top of its row.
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
                    { openiOSWiFiNetworkListButton, 0, 1 },
                }
            };
        }
    }
}
