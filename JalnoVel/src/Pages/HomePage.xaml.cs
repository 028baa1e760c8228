/*
 * Builds the home screen in code and switches it between three states that the page model
 * announces: an empty-list welcome view, a carousel with one page of thermostats per installation,
 * and an installations list that slides down over the carousel. The whole control tree and its
 * bindings are created in SetupUI each time the binding context changes. Two page-model subjects
 * then drive ShowHideInstallationsList, which swaps the header and button bars and runs the fade
 * and slide animations. OnSizeAllocated calls UpdateInstallationListHeight, which parks the list
 * above the visible area and caches the height that later sets how far the slide-down goes.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Page whose header bar, button bar and ContentLayout slots come from CommonBasePage; every
    /// view it fills them with is created in this class.
    /// </summary>
    public class HomePage : CommonBasePage
    {
        /// <summary>
        /// Height of the add-button plus list stack, cached by UpdateInstallationListHeight and
        /// read by ShowHideInstallationsList to work out how far to slide the list down; stays 0
        /// until a portrait size allocation has happened.
        /// </summary>
        private double _installationsListStackLayoutHeight = 0.0;

        /// <summary>
        /// Set once the list geometry has been computed; it only becomes true on Android, so other
        /// platforms recompute on every portrait size allocation.
        /// </summary>
        private bool _updateInstallationListHeightDone = false;

        /// <summary>
        /// Set from BindingContext after SetupUI; it stays null when the context is not a
        /// HomePageModel, and then no subjects are subscribed.
        /// </summary>
        private HomePageModel _pageModel = null;

        /// <summary>
        /// Prebuilt bars that ShowHideInstallationsList assigns to HeaderBar and ButtonsBar to
        /// match the current state.
        /// </summary>
        private ActionBar _welcomeActionBar = null;
        private ActionBar _thermostatsListHeaderBar = null;
        private ActionBar _thermostatsListButtonsBar = null;
        private ActionBar _installationsListHeaderBar = null;
        private ActionBar _installationsListButtonsBar = null;
        private CarouselViewControl _installationsCarousel = null;
        private ScrollView _installationsListScrollView = null;
        private StackLayout _installationsListStackLayout = null;
        private ExtendedListView _installationsListView = null;
        private SearchTextFieldView _thermostatsListHeaderLabel = null;
        private Label _installationsListHeaderLabel = null;
        private CarouselIndicators _carouselIndicator = null;
        private AbsoluteLayout _contentLayout = null;
        /// <summary>
        /// Shown when there are no installations; its visibility is bound in OnAppearing.
        /// </summary>
        private StackLayout _emptyLayout;
        /// <summary>
        /// Kept as a field so ShowHideInstallationsList can enable or disable it per state.
        /// </summary>
        private ExtendedContentView _multipleCommandsButton = null;
        private Grid _installationsLayout = null;
        private ButtonView _addInstallationCell = null;
        /// <summary>
        /// Shared by the carousel pages; OnBindingContextChanged adds bindings to the page model
        /// after SetupUI creates it.
        /// </summary>
        private DataTemplate _thermostatListViewTemplate = null;

        /// <summary>
        /// Nothing is built here; the controls need the page model, so construction waits for
        /// OnBindingContextChanged.
        /// </summary>
        public HomePage() : base()
        {

        }

        /// <summary>
        /// Relies on SetupUI having already run from OnBindingContextChanged, since both layouts
        /// are created there and are null before it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            _emptyLayout.SetBinding(IsVisibleProperty, nameof(HomePageModel.InstallationListIsEmpty));
            // The inverse binding makes the installations grid and the empty layout mutually
            // exclusive: exactly one of them is visible for any value of InstallationListIsEmpty.
            _installationsLayout.SetBinding(IsVisibleProperty, nameof(HomePageModel.InstallationListIsEmpty),
                converter: new ValueConverters.InverseBoolConverter());
        }

        /// <summary>
        /// Each context change rebuilds the entire control tree and replaces ContentLayout, so
        /// views from an earlier context are discarded; SetupUI must run before the template
        /// bindings below because it is what creates _thermostatListViewTemplate.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // creo l'interfaccia grafica.
            this.SetupUI();

            // una volta creata l'interfaccia grafica posso recuperare il modello di pagina.
            _pageModel = this.BindingContext as HomePageModel;

            if (_pageModel != null)
            {
                // State changes coming from the page model pass through ThrottleFirst with a 500
                // ms window on Scheduler.Default before they reach ShowHideInstallationsList.
                _pageModel.GetShowInstallationsListSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                    .Subscribe(async showDataType =>
                    {
                       await  ShowHideInstallationsList(showDataType);
                    });

                // Picking an installation moves the carousel and its dots to that index and then
                // returns to the thermostats view, which slides the list back up.
                _pageModel.GetInstallationPositionSelectedSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                    .Subscribe(async installationPosition =>
                {
                    _installationsCarousel.Position = installationPosition;
                    _carouselIndicator.Position = installationPosition;

                     await ShowHideInstallationsList(HomePageModel.DataListViewType.ShowThermostats);

                });
            }

            // These bindings name _pageModel as their explicit source, so every carousel cell
            // reads the unit, the search text and the tap command from the page model instead of
            // from the installation item it is displaying.
            _thermostatListViewTemplate.SetBinding(InstallationThermostatsListCell.TemperatureUnitMeasureProperty,
                new Binding("TemperatureUnitMeasure", BindingMode.Default, null, null, null, _pageModel));

            _thermostatListViewTemplate.SetBinding(InstallationThermostatsListCell.SearchEntryTextProperty,
                new Binding("SearchEntryText", BindingMode.Default, null, null, null, _pageModel));

            _thermostatListViewTemplate.SetBinding(InstallationThermostatsListCell.ThermostatCellTapCommandProperty,
                new Binding("ThermostatCellTapCommand", BindingMode.Default, null, null, null, _pageModel));
        }

        /// <summary>
        /// Layout only happens in portrait (height greater than width); landscape allocations leave
        /// the cached list height and position untouched.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (!_updateInstallationListHeightDone && height > width)
            {
                UpdateInstallationListHeight();

                // Equals is an ordinal string comparison, so only the exact "Android" value stops
                // further recalculation.
                _updateInstallationListHeightDone = Device.RuntimePlatform.Equals("Android");
            }

        }

        #region Private methods

        /// <summary>
        /// The bars have to exist before the views below are built, and the order in which views
        /// are added to _contentLayout sets their stacking order.
        /// </summary>
        private void SetupUI()
        {
            InitWelcomeHeaderBar();
            InitThermostatHeaderBar();
            InitThermostatButtonsBar();
            InitInstallationsListHeaderBar();
            InitInstallationsListButtonsBar();

            Label emptyLayoutTopTextLabel = new Label()
            {
                Text = AppLocalizations.home_page_empty_list_top,
                Style = UIConstants.Regular14TextStyle,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            Label emptyLayoutBottomTextLabel = new Label()
            {
                Text = AppLocalizations.home_page_empty_list_bottom,
                Style = UIConstants.Regular14TextStyle,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Anchored to the bottom with EndAndExpand, so the hint text and the rotated arrow sit
            // at the foot of the empty screen and the top label at its head.
            StackLayout bottomEmptyLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    emptyLayoutBottomTextLabel,
                    new TintedImage
                    {
                        Source = "arrow",
                        Rotation = 90,
                        TintColor = Color.White
                    }
                }
            };

            // A factory template: each carousel page gets a new InstallationThermostatsListCell
            // whose item context is one installation.
            _thermostatListViewTemplate = new DataTemplate(() => new InstallationThermostatsListCell());

            _installationsCarousel = new CarouselViewControl()
            {
                ItemTemplate = _thermostatListViewTemplate,
                Position = 0,
                InterPageSpacing = UIConstants.Padding5,
                Orientation = CarouselViewOrientation.Horizontal
            };

            // The carousel and the indicator are both bound two-way to
            // InstallationsCarouselPosition, so swiping the carousel moves the dots and tapping a
            // dot moves the carousel.
            _installationsCarousel.SetBinding(CarouselViewControl.PositionProperty, "InstallationsCarouselPosition", BindingMode.TwoWay);
            _installationsCarousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "Installations");

            _carouselIndicator = new CarouselIndicators();
            _carouselIndicator.SetBinding(CarouselIndicators.PositionProperty, "InstallationsCarouselPosition", BindingMode.TwoWay);
            _carouselIndicator.SetBinding(CarouselIndicators.ItemsSourceProperty, "Installations");

            _emptyLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    emptyLayoutTopTextLabel,
                    bottomEmptyLayout
                },
                Padding = UIConstants.Padding32,
                IsVisible = false
            };

            // Proportional bounds (0, 0, 1, 1) with AbsoluteLayoutFlags.All make the view fill its
            // AbsoluteLayout parent; the same pattern is repeated for the other overlaid views.
            AbsoluteLayout.SetLayoutBounds(_emptyLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_emptyLayout, AbsoluteLayoutFlags.All);

            _installationsLayout = new Grid()
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, UIConstants.Padding16),
                RowSpacing = UIConstants.Padding16
            };

            // Three rows: an auto-sized header, the carousel taking the remaining space, and an
            // auto-sized indicator row.
            _installationsLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            _installationsLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star)
            });

            _installationsLayout.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            // Header search field for the thermostats view; it starts hidden and
            // ShowHideInstallationsList shows it and fades it in or out.
            _thermostatsListHeaderLabel = new SearchTextFieldView();
            _thermostatsListHeaderLabel.SetBinding(SearchTextFieldView.SearchEntryTextProperty, "SearchEntryText", BindingMode.TwoWay);
            _thermostatsListHeaderLabel.SetBinding(SearchTextFieldView.PlaceholderTextProperty, "ListHeaderLabelText");
            _thermostatsListHeaderLabel.SetBinding(SearchTextFieldView.ShowSearchEntryProperty, "SearchTextFieldViewShowSearchEntry", BindingMode.TwoWay);
            _thermostatsListHeaderLabel.IsVisible = false;
            // The search field and the installations label below share the same full bounds in
            // headerAbsolutelayout, so they occupy one spot and are cross-faded when the state
            // changes.
            AbsoluteLayout.SetLayoutBounds(_thermostatsListHeaderLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_thermostatsListHeaderLabel, AbsoluteLayoutFlags.All);

            _installationsListHeaderLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = UIConstants.Regular14TextStyle,
            };

            _installationsListHeaderLabel.SetBinding(Label.TextProperty, "InstallationListSelectText");

            // Starts fully transparent and only becomes opaque when the installations list is
            // shown.
            _installationsListHeaderLabel.FadeTo(0);

            AbsoluteLayout.SetLayoutBounds(_installationsListHeaderLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_installationsListHeaderLabel, AbsoluteLayoutFlags.All);

            AbsoluteLayout headerAbsolutelayout = new AbsoluteLayout();
            headerAbsolutelayout.Children.Add(_installationsListHeaderLabel);
            headerAbsolutelayout.Children.Add(_thermostatsListHeaderLabel);

            Grid headerGrid = new Grid()
            {
                Padding = new Thickness(UIConstants.Padding8, 0),
            };

            headerGrid.Children.Add(headerAbsolutelayout, 0, 0);
            _installationsLayout.Children.Add(headerGrid, 0, 0);

            _installationsLayout.Children.Add(_installationsCarousel, 0, 1);
            _installationsLayout.Children.Add(_carouselIndicator, 0, 2);

            AbsoluteLayout.SetLayoutBounds(_installationsLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_installationsLayout, AbsoluteLayoutFlags.All);

            // Sits above the list inside the same stack, so it slides together with the list.
            _addInstallationCell = new ButtonView()
            {
                BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5),
                Margin = UIConstants.Padding5,
            };

            _addInstallationCell.SetBinding(ButtonView.TextProperty, "InstallationListAddNewText");
            _addInstallationCell.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(HomePageModel.AddThermostatCommand));

            DataTemplate installationCellDataTemplate = new DataTemplate(typeof(InstallationCell));

            // The source is the BindingContext current while SetupUI runs, so the cell commands
            // and AllInstallations resolve on the page model rather than on each installation
            // item.
            installationCellDataTemplate.SetBinding(InstallationCell.CellTapCommandProperty,
                new Binding("InstallationCellTapCommand",
                BindingMode.Default,
                null, null, null, BindingContext));

            installationCellDataTemplate.SetBinding(InstallationCell.ActionTapCommandProperty,
                new Binding("InstallationCellActionTapCommand",
                BindingMode.Default,
                null, null, null, BindingContext));

            installationCellDataTemplate.SetBinding(InstallationCell.AllInstallationsProperty,
                new Binding("Installations", BindingMode.Default, null, null, null, BindingContext));

            // Uneven rows let each InstallationCell size itself; the list height itself comes from
            // InstallationsListHeight.
            _installationsListView = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = installationCellDataTemplate,
                HasUnevenRows = true,
                BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5),
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None,
                Margin = new Thickness(UIConstants.Padding5, 0)
            };

            _installationsListView.SetBinding(ListView.ItemsSourceProperty, "Installations");
            _installationsListView.SetBinding(HeightRequestProperty, "InstallationsListHeight");

            // Clearing the selection straight away leaves no row highlighted and lets the same row
            // raise ItemSelected again when tapped a second time.
            _installationsListView.ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            _installationsListStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            _installationsListStackLayout.Children.Add(_addInstallationCell);
            _installationsListStackLayout.Children.Add(_installationsListView);

            // Holds the add button and the list; UpdateInstallationListHeight positions it above
            // the visible area and ShowHideInstallationsList slides it down.
            _installationsListScrollView = new ScrollView()
            {
                VerticalOptions = LayoutOptions.Start,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = _installationsListStackLayout
            };

            _contentLayout = new AbsoluteLayout()
            {
                BackgroundColor = Color.Transparent,
            };

            // Later children draw on top, so the scroll view is added last and covers the carousel
            // when it slides down.
            _contentLayout.Children.Add(_installationsLayout);
            _contentLayout.Children.Add(_emptyLayout);
            _contentLayout.Children.Add(_installationsListScrollView);

            ContentLayout = _contentLayout;
        }

        /// <summary>
        /// Drives the three visual states; the animations only make sense after
        /// UpdateInstallationListHeight has set the list's resting position and cached height.
        /// </summary>
        private async Task ShowHideInstallationsList(HomePageModel.DataListViewType showDataType)
        {
            switch (showDataType)
            {
                // The empty state shows the welcome header but still uses the thermostats button
                // bar, with the multiple-commands button disabled.
                case HomePageModel.DataListViewType.IsEmpty:
                    _multipleCommandsButton.IsEnabled = false;
                    HeaderBar = _welcomeActionBar;
                    ButtonsBar = _thermostatsListButtonsBar;
                    _emptyLayout.IsVisible = true;
                    break;

                // The steps are ordered: the installations label fades out, then the list slides
                // back to translation 0 (its hidden position above the content), and only then do
                // the carousel, dots and search field fade back in without being awaited.
                case HomePageModel.DataListViewType.ShowThermostats:
                    _multipleCommandsButton.IsEnabled = true;
                    HeaderBar = _thermostatsListHeaderBar;
                    ButtonsBar = _thermostatsListButtonsBar;
                    _thermostatsListHeaderLabel.IsVisible = true;
                    _thermostatsListHeaderLabel.IsEnabled = true;

                    await _installationsListHeaderLabel.FadeTo(0, 250);

                    await _installationsListScrollView.TranslateTo(0, 0,
                        UIConstants.AnimationTime, Easing.CubicInOut);

                    _installationsCarousel.FadeTo(1, 250);
                    _carouselIndicator.FadeTo(1, 250);
                    _thermostatsListHeaderLabel.FadeTo(1, 250);

                    break;

                // The three fade-outs are not awaited, so they run alongside the slide-down; the
                // search field also stops taking input while it is hidden.
                case HomePageModel.DataListViewType.ShowInstallations:
                    HeaderBar = _installationsListHeaderBar;
                    ButtonsBar = _installationsListButtonsBar;
                    _thermostatsListHeaderLabel.IsVisible = true;

                    _installationsCarousel.FadeTo(0, 250);
                    _carouselIndicator.FadeTo(0, 250);
                    _thermostatsListHeaderLabel.FadeTo(0, 250);
                    _thermostatsListHeaderLabel.IsEnabled = false;

                    // The distance matches the negative Y given to the list in
                    // UpdateInstallationListHeight plus one cell height. With a header height of
                    // 40, twice Padding8 equal to 16 and a cached stack height of 200, the list
                    // rests at Y = -256; translating by 256 plus a cell height of 60 brings its
                    // top to 60.
                    await _installationsListScrollView.TranslateTo(0,
                        _thermostatsListHeaderLabel.Height +
                        (UIConstants.Padding8 * 2) +
                        _installationsListStackLayoutHeight +
                        UIConstants.DefaultItemListCellHeight,
                        UIConstants.AnimationTime, Easing.CubicInOut);

                    // The label only fades in once the slide has finished.
                    _installationsListHeaderLabel.FadeTo(1, 250);

                    break;
            }
        }

        /// <summary>
        /// Sets how tall the installations scroll view may be, caches the stack height, and parks
        /// the scroll view just above the visible area so the carousel stays visible until the list
        /// slides down.
        /// </summary>
        private void UpdateInstallationListHeight()
        {
            if (_installationsListScrollView != null)
            {
                double containerHeight;
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    // iOS keeps a larger margin. For example, with a content height of 700, a
                    // header height of 40 and Padding32 equal to 32, iOS gets 700 - 40 - 208 = 452
                    // and other platforms get 700 - 40 - 128 = 532.
                    containerHeight = ContentLayout.Height -
                                      _thermostatsListHeaderLabel.Height -
                                      (UIConstants.Padding32 * 6.5);
                }
                else
                {
                    containerHeight = ContentLayout.Height -
                                      _thermostatsListHeaderLabel.Height -
                                      (UIConstants.Padding32 * 4);
                }

                // The height is only ever reduced, and never to a negative value, so a small
                // layout leaves the current height unchanged.
                if (_installationsListScrollView.Height > containerHeight)
                {
                    if (containerHeight >= 0)
                    {
                        _installationsListScrollView.HeightRequest = containerHeight;
                    }
                }

                if (Device.RuntimePlatform.Equals("Android"))
                {
                    // A Height of -1 means the stack has not been laid out yet, so Android falls
                    // back to twice the default cell height as an estimate.
                    _installationsListStackLayoutHeight = _installationsListStackLayout.Height == -1 ?
                        UIConstants.DefaultItemListCellHeight * 2
                        : _installationsListStackLayout.Height;
                }
                else
                {
                    _installationsListStackLayoutHeight = _installationsListStackLayout.Height;
                }

                // Y is negative and, with SizeProportional, is in absolute units, so the whole
                // scroll view sits above the top edge while the width and height of 1 still fill
                // the parent.
                AbsoluteLayout.SetLayoutBounds(_installationsListScrollView,
                    new Rectangle(0, (-1) * (_thermostatsListHeaderLabel.Height +
                                             (UIConstants.Padding8 * 2) +
                                             _installationsListStackLayoutHeight),
                        1, 1));

                AbsoluteLayout.SetLayoutFlags(_installationsListScrollView, AbsoluteLayoutFlags.SizeProportional);

                // SetupUI already adds the scroll view, so this only adds it back when the child
                // collection no longer contains it.
                if (!_contentLayout.Children.Contains(_installationsListScrollView))
                    _contentLayout.Children.Add(_installationsListScrollView);
            }
        }

        /// <summary>
        /// Header bar for the thermostats view: installations-list button on the left, title in the
        /// middle, user action on the right.
        /// </summary>
        private void InitThermostatHeaderBar()
        {
            // The image is input-transparent so taps reach the surrounding ExtendedContentView,
            // which runs the bound command; the other icon buttons in this class are built the
            // same way.
            var installationsListButton = new ExtendedContentView
            {
                Padding = new Thickness(UIConstants.Padding16, 0),
                Content = new TintedImage
                {
                    Source = "installations_list",
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            installationsListButton.SetBinding(ExtendedContentView.CommandProperty,
                "InstallationListHeaderBarCommand");

            var userActionButton = new ExtendedContentView
            {
                Padding = new Thickness(UIConstants.Padding16, 0),
                Content = new TintedImage
                {
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            // The right-hand icon has no fixed source; the page model supplies the image through
            // this binding.
            userActionButton.Content.SetBinding(Image.SourceProperty, "UserActionHeaderImageSource");

            userActionButton.SetBinding(ExtendedContentView.CommandProperty,
                "UserActionHeaderCommand");

            var labelText = new Label
            {
                Style = UIConstants.Regular18TextStyle,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // A single truncated line, so a long title cannot push the side buttons out of the
            // bar.
            labelText.SetBinding(Label.TextProperty, nameof(HomePageModel.HeaderBarTitleText));

            _thermostatsListHeaderBar = new ActionBar
            {
                Children = new List<View>
                {
                    installationsListButton,
                    labelText,
                    userActionButton,
                }
            };
        }

        /// <summary>
        /// Bottom bar used by both the thermostats and the empty state; its multiple-commands
        /// button is also kept in a field so its enabled state can be changed.
        /// </summary>
        private void InitThermostatButtonsBar()
        {
            _multipleCommandsButton = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "edit",
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            // Enabled state comes from this binding, and ShowHideInstallationsList also sets it
            // directly on each state change.
            _multipleCommandsButton.SetBinding(IsEnabledProperty, "MultipleCommandsIsEnabled");

            _multipleCommandsButton.SetBinding(ExtendedContentView.CommandProperty,
                "MultipleCommandsCommand");

            var addButton = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "add",
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            // Uses the same AddThermostatCommand as the add button above the installations list.
            addButton.SetBinding(ExtendedContentView.CommandProperty,
                nameof(HomePageModel.AddThermostatCommand));

            var menuButton = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "menu",
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            menuButton.SetBinding(ExtendedContentView.CommandProperty,
                nameof(HomePageModel.MenuCommand));

            _thermostatsListButtonsBar = new ActionBar
            {
                Children = new List<View>
                {
                    _multipleCommandsButton,
                    addButton,
                    menuButton
                }
            };
        }

        /// <summary>
        /// Title-only header shown while the installations list is open.
        /// </summary>
        private void InitInstallationsListHeaderBar()
        {
            var labelText = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = UIConstants.Regular18TextStyle
            };

            labelText.SetBinding(Label.TextProperty, "InstallationListTitle");

            _installationsListHeaderBar = new ActionBar()
            {
                Children = new List<View>
                {
                    labelText
                }
            };
        }

        /// <summary>
        /// Bottom bar for the installations list, holding just the cancel button that runs
        /// CloseInstallationsListButtonCommand.
        /// </summary>
        private void InitInstallationsListButtonsBar()
        {
            var cancelIcon = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "cancel",
                    TintColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };

            cancelIcon.SetBinding(ExtendedContentView.CommandProperty,
                "CloseInstallationsListButtonCommand");

            _installationsListButtonsBar = new ActionBar
            {
                Children = new List<View>
                {
                    cancelIcon
                }
            };
        }

        /// <summary>
        /// Header for the empty state; its text is a fixed localized string rather than a binding.
        /// </summary>
        private void InitWelcomeHeaderBar()
        {
            _welcomeActionBar = new ActionBar
            {
                Children = new List<View>
                {
                    new Label
                    {
                        Text = AppLocalizations.home_page_welcome,
                        Style = UIConstants.Regular18TextStyle,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    }
                }
            };
        }

        #endregion

    }
}
