/*
 * Builds the modal page that hosts five installation settings screens in an inherited carousel and
 * keeps its header and bottom buttons in step with the carousel position. SetupUI fills the header
 * bar and the carousel's template list at construction. Once a page model becomes the binding
 * context, a subscription on its carousel position subject picks the header title and button set
 * for each position. The numbered cases in the switch are tied to the order of the templates in
 * ContentCarousel.ItemsSource, so both must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.CustomViews;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class InstallationSettingsPage : ModalBasePage
    {
        #region - Views Properties -

        /// <summary>
        /// Title label whose text is set in code from the carousel position, unlike the subheader,
        /// which comes from a binding.
        /// </summary>
        private Label _headerLabel;
        private Label _subheaderLabel;

        #endregion

        #region - Constructors -

        /// <summary>
        /// SetupUI runs here, so both labels and the carousel templates exist before any binding
        /// context can arrive.
        /// </summary>
        public InstallationSettingsPage()
        {
            SetupUI();
        }

        #endregion

        #region - IView implementation -

        /// <summary>
        /// This runs on every binding context change, and each time the context is an
        /// InstallationSettingsPageModel a further subscription is added.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null or differently typed context leaves the header and buttons untouched.
            if (BindingContext != null && BindingContext is InstallationSettingsPageModel pageModel)
            {
                // Position values pass through ThrottleFirst with a 500 millisecond window on the
                // default scheduler before the header and buttons are updated.
                pageModel.GetCarouselPositionSubject().ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default).Subscribe(carouselPosition =>
                {
                    // Each case number is an index into ContentCarousel.ItemsSource: 0 is
                    // InstallationSettingsView and 4 is EditInstallationNameView. Positions
                    // outside 0 to 4 match no case, so the previous title and buttons stay.
                    switch (carouselPosition)
                    {
                        case 0: //SettingsView
                            {
                                _headerLabel.Text = AppLocalizations.settings_page_title;

                                // Assigning a new list replaces the whole button set. The root
                                // settings screen shows only the close button, and every nested
                                // screen shows previous and done.
                                ButtonsBar.Children = new List<View>
                                {
                                    ClosePageButton
                                };
                            }
                            break;

                        case 1: //InstallationGeofencingView
                            {
                                _headerLabel.Text = AppLocalizations.installation_settings_page_geofencing_title;

                                ButtonsBar.Children = new List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };
                            }
                            break;

                        case 2: //ThermostatUserListView
                            {
                                _headerLabel.Text = AppLocalizations.installation_settings_page_thermostat_list_title;

                                ButtonsBar.Children = new List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };
                            }
                            break;

                        case 3: //AddNewUserView
                            {
                                _headerLabel.Text = AppLocalizations.installation_settings_page_add_user_title;

                                ButtonsBar.Children = new List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };
                            }
                            break;

                        case 4: //EditInstallationNameView
                            {
                                _headerLabel.Text = AppLocalizations.installation_settings_page_settings_edit_name;

                                ButtonsBar.Children = new List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };
                            }
                            break;
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// Builds the header bar and registers the carousel screens. Both labels hold a single line
        /// and truncate at the tail, so long localized titles cannot push the header taller.
        /// </summary>
        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Style = UIConstants.Regular18TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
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
                LineBreakMode = LineBreakMode.TailTruncation,
            };

            // The subheader text is bound to SubheaderLabelText on the page's binding context.
            _subheaderLabel.SetBinding(Label.TextProperty, "SubheaderLabelText");

            // The header bar holds one vertical stack of title over subheader.
            HeaderBar = new ActionBar
            {
                IsModalStyle = true,

                Children = new List<View>
                {
                    new StackLayout
                    {
                        // Zero spacing keeps the subheader directly under the title.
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

            #region - ContentCarousel -

            // Each DataTemplate creates a fresh view when the carousel needs it. The list order
            // defines the positions that the switch above handles.
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => new InstallationSettingsView()),
                new DataTemplate(() => new InstallationGeofencingView()),
                new DataTemplate(() => new ThermostatUserListView()),
                new DataTemplate(() => new AddNewUserView()),
                new DataTemplate(() => new EditInstallationNameView())
            };

            #endregion
        }
    }
}
