/*
 * A modal step-by-step page for setting up a thermostat's Wi-Fi through its access point. A
 * carousel holds five step views, and a header shows a title and subtitle. When an
 * AccessPointPageModel becomes the binding context, the page subscribes to the model's
 * carousel-position stream. On each position it rebuilds the bottom button bar, so the buttons
 * offered match the current step. SetupUI runs once in the constructor, before any binding context
 * is set.
 */
using System;
using System.Collections.Generic;
using JalnoVel.CustomViews;
using JalnoVel.Pages.DiscoveryPages;
using Xamarin.Forms;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.AccessPointPageModels;
using System.Reactive.Concurrency;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Resources;

namespace JalnoVel.Pages.ConfigurationThermostatPages.AccessPointPages
{
    /// <summary>
    /// Class to define Configuration Thermostat Page UI.
    /// </summary>
    public class AccessPointPage : ModalBasePage
    {
        /// <summary>
        /// Label with header description.
        /// </summary>
        private Label _headerLabel;
        /// <summary>
        /// Label with subheader description.
        /// </summary>
        private Label _subheaderLabel;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AccessPointPage()
        {
            // The header and carousel are built here so that the button bar only has to be filled
            // in later, when the model reports a position.
            SetupUI();
        }

        /// <summary>
        /// Method to modify dynamically the view when the binding context changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context type, or null, leaves the button bar as it is. Each change to a
            // matching model adds a new subscription.
            if (BindingContext != null && BindingContext is AccessPointPageModel pageModel)
            {
                // Positions pass through ThrottleFirst with a 500 ms window on the default
                // scheduler. Bursts of position changes, such as during a swipe, therefore cause
                // fewer button-bar rebuilds.
                pageModel.GetCarouselPositionSubject()
                         .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                         .Subscribe(carouselPostion =>
                {
                    // Each case maps to the carousel item at the same index in SetupUI, so
                    // reordering the templates means reordering these cases. Positions outside 0–4
                    // leave the buttons unchanged.
                    switch (carouselPostion)
                    {
                        // The first step, the unfiltered network selection, has nothing before it,
                        // so only Close is shown.
                        case 0:
                            ButtonsBar.Children = new List<View> { ClosePageButton };

                            break;
                        case 1:
                            // On the network configuration step, Android also gets a Previous
                            // button. Other platforms get only Close and Done.
                            if (Device.RuntimePlatform.Equals("Android"))
                            {
                                ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                            }
                            else
                            {
                                ButtonsBar.Children = new List<View> { ClosePageButton, DonePageButton };
                            }
                            break;
                        case 2:
                            ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                            break;
                        // The filtered network selection step (GwThermoIce) offers no Done button,
                        // only Previous and Close.
                        case 3:
                            ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton };
                            break;
                        case 4:
                            ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Method to setup the UI
        /// </summary>
        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Text = AppLocalizations.access_point_page_title,
                Style = UIConstants.Regular18TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            _subheaderLabel = new Label
            {
                Text = AppLocalizations.configuration_thermostat_page_subtitle,
                Style = UIConstants.Regular12TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // The title and subtitle are stacked with zero spacing inside a modal-styled action
            // bar.
            HeaderBar = new ActionBar
            {
                IsModalStyle = true,
                Children = new List<View>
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
                }
            };

            // The five step views, in carousel order: network selection with no filter, network
            // configuration, thermostat naming, network selection filtered to GwThermoIce, and the
            // step that opens the iOS Wi-Fi list. Each DataTemplate creates its view only when the
            // carousel asks for it.
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => new ConfigurationThermostatSelectionWifiView(Models.Enum.WiFiFilter.None)),
                new DataTemplate(() => new WiFiNetworkConfigurationView ()),
                new DataTemplate(() => new ThermostatNameView ()),
                new DataTemplate(() => new ConfigurationThermostatSelectionWifiView(Models.Enum.WiFiFilter.GwThermoIce)),
                new DataTemplate (() => new OpenIOSWiFiNetworkListView ())
            };
        }
    }
}
