/*
 * Builds a modal page that moves through seven settings views in a carousel and keeps a shared
 * header and bottom button bar in step with the carousel's position. The constructor runs SetupUI,
 * which creates the header labels, both action bars and the carousel's template list. When a
 * ThermostatAdvancedSettingsPageModel becomes the binding context, the page subscribes to that
 * model's carousel-position stream through ThrottleFirst with a 500 ms window. Each position that
 * arrives resets the buttons and chooses the header text for that page. The position numbers in
 * the switch match the order of the templates in SetupUI.
 */
using System;
using System.Collections.Generic;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.ThermostatAdvancedSettingsPageModels;
using Xamarin.Forms;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    /// <summary>
    /// Carousel pages and header titles are linked only by index: position n in the switch
    /// describes the nth DataTemplate in SetupUI.
    /// </summary>
    public class ThermostatAdvancedSettingsPage : ModalBasePage
    {
        /// <summary>
        /// SetupUI runs before any binding context can be set, so _headerLabel and _subheaderLabel
        /// already exist when the position callback uses them.
        /// </summary>
        public ThermostatAdvancedSettingsPage()
        {
            SetupUI();
        }

        #region Override

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Only a ThermostatAdvancedSettingsPageModel supplies the position stream; any other
            // context leaves the header and buttons as SetupUI left them.
            if (BindingContext is ThermostatAdvancedSettingsPageModel pageModel)
            {
                pageModel.GetCarouselPositionSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Subscribe(carouselPosition =>
                    {
                        // The button bar is rebuilt at every position, so the Done button added at
                        // position 5 goes away when the carousel moves to any other page.
                        ButtonsBar.Children = new List<View>() { PrevPageButton, ClosePageButton };

                        switch (carouselPosition)
                        {
                            // Only the first page rebuilds HeaderBar, stacking the title above the
                            // subheader that is bound to SubheaderLabelText; the other positions
                            // change only the text of that same title label.
                            case 0:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_settings_page_advanced_settings;

                                HeaderBar.Children = new List<View>()
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Children =
                                        {
                                            _headerLabel,
                                            _subheaderLabel
                                        }
                                    }
                                };
                                break;
                            case 1:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_temperature_control;
                                break;
                            case 2:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_control_algorithm_title;
                                break;
                            case 3:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_umidity_control;
                                break;
                            case 4:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_display_audio;
                                break;
                            // The edit-name page is the only one that adds DonePageButton after
                            // the previous and close buttons.
                            case 5:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name;
                                ButtonsBar.Children = new List<View>() { PrevPageButton, ClosePageButton, DonePageButton };
                                break;
                            case 6:
                                _headerLabel.Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_geofencing_title;
                                break;
                            // A position outside 0 to 6 keeps the previous title but still gets
                            // the plain previous and close buttons set above.
                            default:
                                break;
                        }
                    });
            }
        }

        #endregion
        #region Private

        private void SetupUI()
        {
            IsModal = true;

            // The title is limited to one line and truncated at its end, so a long localized title
            // shortens instead of making the header taller.
            _headerLabel = new Label
            {
                Style = UIConstants.Regular18TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _subheaderLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // The subheader text comes from the model's SubheaderLabelText through this binding,
            // not from the switch, so it follows the model rather than the carousel position.
            _subheaderLabel.SetBinding(Label.TextProperty, new Binding(nameof(ThermostatAdvancedSettingsPageModel.SubheaderLabelText)));

            // Both bars use the modal style; the position callback fills in their children later.
            HeaderBar = new ActionBar
            {
                IsModalStyle = true
            };

            ButtonsBar = new ActionBar
            {
                IsModalStyle = true
            };

            // The order of these templates sets carousel positions 0 to 6, which the switch in
            // OnBindingContextChanged reads. Inserting or reordering a view here changes which
            // title and buttons each page gets. Each template's factory creates a new view
            // whenever the carousel needs that item.
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => new ThermostatAdvancedSettingsView()),
                new DataTemplate(() => new SettingsTemperatureView()),
                new DataTemplate(() => new ControlAlgorithmView()),
                new DataTemplate(() => new SettingsHumidityView()),
                new DataTemplate(() => new SettingsDisplayAudioView()),
                new DataTemplate(() => new EditThermostatNameView()),
                new DataTemplate(() => new ThermostatGeofencingView())
            };
        }

        #endregion
        #region Field

        /// <summary>
        /// Both labels are created once in SetupUI and reused for every position; only the header
        /// label's Text is rewritten each time.
        /// </summary>
        private Label _headerLabel;
        private Label _subheaderLabel;

        #endregion
    }
}
