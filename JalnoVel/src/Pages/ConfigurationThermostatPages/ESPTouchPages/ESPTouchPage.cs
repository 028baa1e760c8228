/*
 * Shows a modal page for the ESP touch flow. It builds a header with a title and subtitle and
 * fills the base page's content carousel with a single ESPTouchAddPasswordView. When an
 * ESPTouchPageModel becomes the binding context, the page subscribes to the model's carousel
 * position stream through ThrottleFirst with a 500 ms window. When a received position is 0, the
 * page sets the buttons bar to the close and done buttons. HeaderBar, ButtonsBar, ContentCarousel
 * and both buttons are members inherited from ModalBasePage.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.ESPTouchPageModels;
using JalnoVel.Resources;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace JalnoVel.Pages.ConfigurationThermostatPages.ESPTouchPages
{
    public class ESPTouchPage : ModalBasePage
    {
        #region Views and Properties

        private Label _headerLabel;

        private Label _subheaderLabel;

        public ESPTouchPage()
        {
            SetupUI();
        }

        #endregion

        #region Overriden

        /// <summary>
        /// The subscription is made here rather than in the constructor because the model, and
        /// therefore its position stream, exists only once a binding context is set.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null && BindingContext is ESPTouchPageModel model)
            {
                // Positions pass through ThrottleFirst, timed on Scheduler.Default, before the
                // switch below sees them.
                model.GetCarouselPositionSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500.0), Scheduler.Default)
                    .Subscribe(carouselPosition =>
                    {
                        // Only position 0 is handled, so any other position leaves the buttons bar
                        // as it was.
                        switch (carouselPosition)
                        {
                            case 0:
                                // Assigns a new list instead of appending, so repeated position-0
                                // values still leave exactly the close and done buttons.
                                ButtonsBar.Children = new List<View>
                                {
                                    ClosePageButton,
                                    DonePageButton,
                                };
                                break;
                        }
                    });
            }
        }

        #endregion

        #region Private methods

        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Text = AppLocalizations.esp_touch_page_title,
                Style = UIConstants.Regular18TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            _subheaderLabel = new Label
            {
                Text = AppLocalizations.configuration_thermostat_page_subtitle,
                Style = UIConstants.Regular12TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // Replaces the base page's header with a modal-style bar holding the title over the
            // subtitle, with zero spacing between them.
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
                        Children = { _headerLabel, _subheaderLabel },
                    }
                }
            };

            // ContentView
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => new ESPTouchAddPasswordView()),
            };
        }

        #endregion
    }
}
