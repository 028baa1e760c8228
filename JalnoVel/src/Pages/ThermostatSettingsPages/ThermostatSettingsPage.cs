/*
 * Hosts the four thermostat settings panes in a modal page's carousel and changes the header and
 * bottom buttons to suit the visible pane. SetupUI creates the labels, both action bars, the copy
 * button and the carousel templates in the constructor. When the binding context becomes a
 * ThermostatSettingsPageModel, the page subscribes to the model's carousel-position stream. Each
 * index then picks the title, subheader and buttons for that pane. Because the switch uses the
 * same label instances, they must be created before any position arrives.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.ThermostatSettingsPages
{
    public class ThermostatSettingsPage : ModalBasePage
    {
        /// <summary>
        /// The same two label instances are reused by every carousel case. Each case only changes
        /// their text or the layout that holds them.
        /// </summary>
        Xamarin.Forms.Label _headerLabel;
        Xamarin.Forms.Label _subheaderLabel;


        public ThermostatSettingsPage()
        {
            SetupUI();
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ThermostatSettingsPageModel pageModel)
            {
                // Positions pass through ThrottleFirst with a 500 ms window. No handle to this
                // subscription is kept.
                pageModel.GetCarouselPositionSubject().ThrottleFirst(TimeSpan.FromMilliseconds(500)).Subscribe(
                    (int carouselPosition) =>
                        {
                            // The indices follow the order of ContentCarousel.ItemsSource: 0 is
                            // base, 1 profiles, 2 geofencing, 3 thermostat info. Any other value
                            // changes nothing.
                            switch (carouselPosition)
                            {
                                case 0: // Base
                                _headerLabel.Text = AppLocalizations.thermostat_settings_page_title;
                                _subheaderLabel.Text = pageModel.SubheaderLabelText;
                                // Puts title and subheader into a new vertical stack in the header
                                // bar, and leaves only the close button at the bottom.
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
                                    ButtonsBar.Children = new List<View>()
                                    {
                                        ClosePageButton
                                    };
                                    break;
                                // Only the title changes here. The HeaderBar children and
                                // subheader text stay as the last case that set them left them.
                                case 1: // Profiles
                                    _headerLabel.Text = pageModel.HeaderLabelText;
                                    // Only the profiles pane shows DonePageButton, the
                                    // copy-profile button, next to the back and close buttons.
                                    ButtonsBar.Children = new List<View>()
                                    {
                                        PrevPageButton,
                                        ClosePageButton,
                                        DonePageButton
                                    };
                                    break;
                                // Rebuilds the title and subheader stack like case 0, but with the
                                // geofencing title and the back and close buttons.
                                case 2: // Geofencing
                                    _headerLabel.Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_title;
                                    _subheaderLabel.Text = pageModel.SubheaderLabelText;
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
                                    ButtonsBar.Children = new List<View>()
                                    {
                                        PrevPageButton,
                                        ClosePageButton
                                    };
                                    break;
                                // As with profiles, only the title changes and the header layout
                                // is kept from the previous case.
                                case 3: // Thermostat info
                                    _headerLabel.Text = AppLocalizations.thermostat_advanced_settings_page_info_thermostat_title;
                                    ButtonsBar.Children = new List<View>()
                                    {
                                        PrevPageButton,
                                        ClosePageButton
                                    };
                                    break;
                            }
                        });
            }
        }


        void SetupUI() {
            IsModal = true;

            _headerLabel = new Xamarin.Forms.Label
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
            _subheaderLabel = new Xamarin.Forms.Label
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

            HeaderBar = new ActionBar
            {
                IsModalStyle = true
            };

            ButtonsBar = new ActionBar
            {
                IsModalStyle = true
            };

            // Shows a tinted "copy" image. InputTransparent passes taps through to the surrounding
            // view, which carries the bound command.
            DonePageButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "copy",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    InputTransparent = true
                }
            };
            // Runs CopyProfileButtonCommand and is enabled only while CurrentUserIsAdministrator
            // is true.
            DonePageButton.SetBinding(ExtendedContentView.CommandProperty, new Binding(nameof(ThermostatSettingsPageModel.CopyProfileButtonCommand)));
            DonePageButton.SetBinding(IsEnabledProperty, new Binding(nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator)));

            // Each template builds its pane view lazily, and the order of this list sets the
            // indices handled in OnBindingContextChanged.
            ContentCarousel.ItemsSource = new List<DataTemplate>
                {
                    new DataTemplate(() => new ThermostatBaseSettingsView()),
                    new DataTemplate(() => new ThermoregulationProfileView()),
                    new DataTemplate(() => new ThermostatEnduserGeofencingView()),
                    new DataTemplate(() => new InfoThermostatView())
            };
        }
    }
}
