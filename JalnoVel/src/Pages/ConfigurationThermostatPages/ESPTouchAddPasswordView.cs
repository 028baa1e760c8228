/*
 * Builds the password step of the ESP touch flow: a centred heading above a masked password entry
 * with a show/hide toggle, placed in a two-row grid. Both controls bind by name to
 * ESPTouchPageModel properties through the inherited binding context; the view keeps no state of
 * its own beyond its controls.
 */
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.ESPTouchPageModels;
using JalnoVel.PageModels.ConfigurationThermostatPageModels;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.ConfigurationThermostatPages
{
    public class ESPTouchAddPasswordView : ContentView
    {
        #region Views and Properties

        private Label _wifiPasswordLabel;

        #endregion

        #region Constructors

        public ESPTouchAddPasswordView()
        {
            SetupUI();
        }

        #endregion

        #region Private methods

        private void SetupUI()
        {
            // The localized Text is only a build-time value; the FormattedText binding below lets
            // the model supply styled text instead.
            _wifiPasswordLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.esp_touch_page_insert_password,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // Binds FormattedText rather than Text, so WiFiPasswordLabelText must yield a
            // FormattedString for the binding to apply.
            _wifiPasswordLabel.SetBinding(
                Label.FormattedTextProperty,
                new Binding(
                    nameof(ESPTouchPageModel.WiFiPasswordLabelText)));

            // Wifi password
            var wifiPasswordEntry = new ExtendedEntry
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.White,
                TintColor = UIConstants.DarkTealColor,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = UIConstants.DefaultEntryHeight,
                Margin = new Thickness(UIConstants.Padding32, 0),
                IsPassword = true,
                ShowHidePasswordIsVisible = true,
            };

            // Entry.Text binds two-way by default, so the password typed here is written back to
            // WiFiPasswordEntryText on the model.
            wifiPasswordEntry.SetBinding(
                Entry.TextProperty,
                new Binding(
                    nameof(ESPTouchPageModel.WiFiPasswordEntryText)));

            // Panel grid
            var grid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
            };

            // This is the same 12:88 star split as the other panels, so the heading row lines up
            // across the carousel steps.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star) });

            grid.Children.Add(_wifiPasswordLabel, 0, 0);
            grid.Children.Add(wifiPasswordEntry, 0, 1);

            this.Content = grid;
        }

        #endregion
    }
}
