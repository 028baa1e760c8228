/*
 * Runs a modal, multi-step flow for adding a thermostat. SetupUI fills a carousel with five step
 * views once, at construction. Whenever the bound DiscoveryPageModel reports a new carousel
 * position, the page rewrites its header text, header layout and footer buttons to match that
 * step. Some steps also push state back into the page model, such as the formatted installation
 * label or whether Done is enabled. SetupUI has to run before a binding context arrives, because
 * the position handler writes to the labels it creates.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.DiscoveryPages
{
    /// <summary>
    /// HeaderBar, ButtonsBar, ContentCarousel and the Prev, Close and Done buttons come from
    /// ModalBasePage; this class only decides which of them appear at each step.
    /// </summary>
    public class DiscoveryPage : ModalBasePage
    {
        /// <summary>
        /// One header label instance is reused at every step; only its text and the container
        /// holding it change.
        /// </summary>
        Label _headerLabel;
        /// <summary>
        /// Shown only at positions 3 and 4, beneath the header, where it carries the add-thermostat
        /// title.
        /// </summary>
        Label _subheaderLabel;

        /// <summary>
        /// Builds the labels and carousel templates eagerly, so they exist before
        /// OnBindingContextChanged can reach them.
        /// </summary>
        public DiscoveryPage()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only a DiscoveryPageModel context is handled; null or any other type leaves the page
            // without a position handler. Positions pass through ThrottleFirst with a 500 ms
            // window on Scheduler.Default before they reach the switch.
            if (BindingContext is DiscoveryPageModel pageModel)
                pageModel.GetCarouselPositionSubject()
                         .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                         .Subscribe(carouselPosition =>
                         {
                             // Case numbers follow the order of ContentCarousel.ItemsSource in
                             // SetupUI, so reordering those templates means renumbering these
                             // cases.
                             switch (carouselPosition)
                             {
                                 // The first step offers only Close, since there is no earlier
                                 // step to go back to.
                                 case 0:
                                     _headerLabel.Text = AppLocalizations.discovery_page_search_thermostats_title;
                                     HeaderBar.Children = new List<View> { _headerLabel };
                                     ButtonsBar.Children = new List<View> { ClosePageButton };
                                     break;
                                 // From this step on Prev is shown; Done appears here but not at
                                 // step 2.
                                 case 1:
                                     _headerLabel.Text = AppLocalizations.discovery_page_add_thermostat_title;
                                     HeaderBar.Children = new List<View> { _headerLabel };
                                     ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                                     break;
                                 case 2:
                                     _headerLabel.Text = AppLocalizations.discovery_page_add_thermostat_title;
                                     HeaderBar.Children = new List<View> { _headerLabel };
                                     ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton };
                                     // Builds the installation prompt from two spans: the regular
                                     // label, then the thermostat name in bold. For a name entered
                                     // as Kitchen, the bold span is " Kitchen", and the leading
                                     // space separates it from the label.
                                     var labelInstallationText = new FormattedString();
                                     labelInstallationText.Spans.Add(new Span { Text = AppLocalizations.discovery_page_installation_selection_label, Style = UIConstants.Regular14TextStyle });
                                     labelInstallationText.Spans.Add(new Span { Text = " " + pageModel.ThermostatNameEntryText, Style = UIConstants.Bold14TextStyle });
                                     // The text is handed to the page model rather than set on a
                                     // label here, so it reaches the screen only through whatever
                                     // binds to SelectInstallationLabelText.
                                     pageModel.SelectInstallationLabelText = labelInstallationText;
                                     break;
                                 case 3:
                                     _headerLabel.Text = AppLocalizations.discovery_page_create_installation_title;
                                     _subheaderLabel.Text = AppLocalizations.discovery_page_add_thermostat_title;
                                     // Done is disabled each time this step is entered, even
                                     // though it stays in the button bar.
                                     pageModel.DonePageButtonIsEnabled = false;
                                     // Header and subheader are stacked with no spacing: the
                                     // header holds the step title and the subheader the
                                     // add-thermostat title.
                                     HeaderBar.Children = new List<View> {
                                        new StackLayout {
                                            Orientation = StackOrientation.Vertical,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.Center,
                                            Spacing = 0,
                                            Children = {
                                                _headerLabel,
                                                _subheaderLabel
                                            }
                                        }
                                     };
                                     ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                                     pageModel.InstallationCellActionCommandIsVisible = false;
                                     break;
                                 case 4:
                                    _headerLabel.Text = AppLocalizations.discovery_page_select_users_title;
                                    _subheaderLabel.Text = AppLocalizations.discovery_page_add_thermostat_title;
                                     pageModel.DonePageButtonIsEnabled = false;
                                     HeaderBar.Children = new List<View> {
                                        new StackLayout {
                                            Orientation = StackOrientation.Vertical,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            VerticalOptions = LayoutOptions.Center,
                                            Spacing = 0,
                                            Children = {
                                                _headerLabel,
                                                _subheaderLabel
                                            }
                                        }
                                     };

                                    ButtonsBar.Children = new List<View> { PrevPageButton, ClosePageButton, DonePageButton };
                                     // Entering the user step makes user cells selectable and
                                     // hides their complete layout.
                                     pageModel.UserCellIsSelectable = true;
                                     pageModel.UserCellCompleteLayoutIsVisible = false;
                                     break;
                                 // Positions outside 0 to 4 leave the header and buttons as the
                                 // previous step set them.
                                 default:
                                     break;
                             }
                         });
        }

        /// <summary>
        /// Creates both header labels with the same single-line, tail-truncated, centred style,
        /// differing only in text size, then fills the carousel.
        /// </summary>
        void SetupUI()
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

            // Each DataTemplate builds its step view lazily through its factory; the list order
            // defines the positions handled in OnBindingContextChanged.
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                // SearchThermostatsView
                new DataTemplate(()=> new SearchThermostatsView()),
                // ThermostatNameView
                new DataTemplate(()=> new ThermostatNameView()),
                // InstallationSelectionView
                new DataTemplate(()=> new InstallationSelectionView()),
                // InstallationCreationView
                new DataTemplate(()=> new InstallationCreationView()),
                // UsersSelectionView
                new DataTemplate(()=> new UsersSelectionView()),
            };
        }
    }
}
