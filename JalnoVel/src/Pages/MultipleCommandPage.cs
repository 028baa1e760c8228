/*
 * Builds a modal screen for picking thermostats to send a command to. It has a header bar with a
 * title, a buttons bar with close and menu buttons, and content made of a search field over a
 * rounded, bound list with an empty-state panel beneath it. Nothing is built in a constructor:
 * OnBindingContextChanged rebuilds the whole UI each time the context changes, replacing
 * HeaderBar, ButtonsBar and ContentLayout. The page holds no fields, and every value, command and
 * visibility is read from the view model by property name.
 */
using System.Collections.Generic;

using Evdelia.Renderers;

using JalnoVel.CustomViews;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Resources;

using Xamarin.Forms;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Multiple command page.
    /// </summary>
    public class MultipleCommandPage : CommonBasePage
    {
        #region Override Methods
        /// <summary>
        /// Called when the <see cref="BindingContext" />
        /// property of a <see cref="BindableObject" /> is set or changes.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Because SetupUI runs on every context change, setting the context again creates
            // fresh views instead of reusing the old ones, and before any context is set the page
            // has no header, buttons or content from this class.
            SetupUI();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets up the user interface.
        /// </summary>
        private void SetupUI()
        {
            InitHeaderBar();

            InitButtonsBar();

            //SearchTextFieldView
            var searchTextFieldView = new SearchTextFieldView
            {
                PlaceholderText = AppLocalizations.multiple_command_page_select_thermostats,
                VerticalOptions = LayoutOptions.End
            };
            // TwoWay lets typed text reach SearchEntryText and lets the view model set or clear
            // the field.
            searchTextFieldView.SetBinding(SearchTextFieldView.SearchEntryTextProperty, "SearchEntryText", BindingMode.TwoWay);

            //Thermostat list
            var thermostatListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                BackgroundColor = System.Drawing.Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            thermostatListView.SetBinding(ExtendedListView.ItemTemplateProperty, "ThermostatCellTemplate");
            thermostatListView.SetBinding(ExtendedListView.ItemsSourceProperty, "Thermostats");
            // The list's height comes from ThermostatsListHeight rather than from its rows, so the
            // view model sizes the rounded container around it.
            thermostatListView.SetBinding(HeightRequestProperty, "ThermostatsListHeight");
            // Clearing the selection right away leaves no row highlighted, so the same row can be
            // tapped again. The clear itself raises ItemSelected once more with a null item, and
            // this handler just sets null again.
            thermostatListView.ItemSelected += (sender, e) =>
            {
                (sender as ListView).SelectedItem = null;
            };

            // Wrapping the list gives it the modal item background and rounded corners.
            var thermostatListViewContainer = new ExtendedContentView()
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = thermostatListView
            };

            // The empty-state panel always sits in the stack below the list, and only its bound
            // visibility decides whether it shows.
            var noThermostatLayout = CreateThermostatNotFoundLayout();

            var subContainer = new StackLayout()
            {
                Children = { thermostatListViewContainer, noThermostatLayout}
            };

            //List Container
            var listContainer = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star) },
                }
            };
            
            // Star rows split the height 0.12 to 0.88, so with 500 units left after RowSpacing,
            // the search row gets 60 and the list area 440.
            listContainer.Children.Add(searchTextFieldView,0,0);
            listContainer.Children.Add(subContainer,0,1);

            // Assigned last, once every child is in place.
            ContentLayout = listContainer;
        }

        /// <summary>
        /// Inits the header bar.
        /// </summary>
        private void InitHeaderBar()
        {
            // The header bar holds a single title label centered in both directions.
            HeaderBar = new CustomViews.ActionBar
            {
                IsModalStyle = true,
                Children = new List<View>
                {
                new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = AppLocalizations.multiple_command_page_send_multiple_command,
                    Style = UIConstants.Regular18TextStyle,
                    TextColor = UIConstants.DarkTealColor
                }
            }
            };
        }

        /// <summary>
        /// Inits the buttons bar.
        /// </summary>
        private void InitButtonsBar()
        {
            // The image is input transparent so taps reach this container, whose bound
            // CloseButtonCommand runs.
            var closeButtonView = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "cancel",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };
            closeButtonView.SetBinding(ExtendedContentView.CommandProperty, "CloseButtonCommand");

            var menuButtonView = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "dots_menu",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };
            // The view model can disable the menu button through MenuButtonIsEnabled.
            menuButtonView.SetBinding(IsEnabledProperty, "MenuButtonIsEnabled");
            menuButtonView.SetBinding(ExtendedContentView.CommandProperty, "MenuButtonCommand");

            // The order of Children sets the order in the bar: close first, then menu.
            ButtonsBar = new CustomViews.ActionBar
            {
                IsModalStyle = true,
                Children = new List<View>
                {
                    closeButtonView,
                    menuButtonView
                }
            };
        }

        /// <summary>
        /// Creates the not found thermostat layout when no thermostat is in the list.
        /// </summary>
        /// <returns>The thermostat not found layout.</returns>
        private Layout CreateThermostatNotFoundLayout()
        {
            var label = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding16, UIConstants.Padding32),
            };
            // This label, under the empty message, shows TotalThermostatLabelText.
            label.SetBinding(Label.TextProperty, "TotalThermostatLabelText");

            var emptyView = new EmptyListView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            emptyView.SetBinding(EmptyListView.TextProperty, "ThermostatNotFoundText");

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { emptyView, label }
            };
            // One binding hides or shows the empty message and the total label together.
            layout.SetBinding(IsVisibleProperty, "ThermostatNotFoundIsVisible");

            return layout;
        }
        #endregion
    }
}
