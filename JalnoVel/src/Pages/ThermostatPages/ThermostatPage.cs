/*
 * Shows the thermostat home page: a horizontal carousel with one ThermostatDisplayCell per
 * thermostat, a page indicator, a header with name and connection icon, and a bottom bar of back,
 * settings and menu buttons. The constructor builds the layout once, and OnBindingContextChanged
 * attaches the page view model's commands to the cell template each time the context changes. On
 * iOS devices with a nonzero bottom safe-area inset, OnAppearing pins the carousel row to a stored
 * height. The carousel and the indicator share ThermostatsCarouselPosition, so swiping updates the
 * view model and the indicator follows. The construction-time column width needs
 * Application.Current.MainPage to be set already.
 */
using System;
using Xamarin.Forms;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace JalnoVel.Pages.ThermostatPages
{
    public class ThermostatPage : CommonBasePage
    {
        /// <summary>
        /// This holds the carousel height captured on the first eligible appearance. Zero means
        /// nothing has been captured yet.
        /// </summary>
        double carouselHeight = 0;

        Label _headerLabel;
        Label _subheaderLabel;
        DataTemplate _thermostatDisplayListViewTemplate;

        Grid _mainLayout;
        ExtendedContentView _thermostatDisplayCarouselWrapper;
        CarouselViewControl thermostatDisplayCarousel;
        CarouselIndicators thermostatDisplayCarouselIndicator;

        public ThermostatPage()
        {
            SetupUI();
        }

        /// <summary>
        /// Cells built from the template get a carousel item as their BindingContext. For that
        /// reason, each command binding names the page's BindingContext as an explicit source, so
        /// every cell reaches the page view model. The template must already exist, which holds
        /// because the constructor runs SetupUI.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.ThermostatGaugeViewDownProperty, new Binding("ThermostatGaugeViewDownCommand", BindingMode.OneWay, source: BindingContext));
            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.ThermostatGaugeViewUpProperty, new Binding("ThermostatGaugeViewUpCommand", BindingMode.OneWay, source: BindingContext));
            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.ThermostatGaugeSetpointTapProperty, new Binding("ThermostatGaugeSetpointTapCommand", BindingMode.OneWay, source: BindingContext));
            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.ThermoIceModeSelectedCommandProperty, new Binding("ThermoIceModeSelectedCommand", BindingMode.OneWay, source: BindingContext));
            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.SetpointCommandProperty, new Binding("SetpointCommand", BindingMode.OneWay, source: BindingContext));
            _thermostatDisplayListViewTemplate.SetBinding(ThermostatDisplayCell.TemperatureUnitMeasureProperty, new Binding("TemperatureUnitMeasure", BindingMode.OneWay, source: BindingContext));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The height pinning only runs on iOS and only when the bottom safe-area inset is
            // nonzero. On other devices the first row keeps its star sizing.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                if (Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(this.On<iOS>()).Bottom != 0)
                {
                    UpdateCarouselHeight();
                }
            }
        }

        /// <summary>
        /// The first call reads the carousel's current Height and sets row 0 to that absolute
        /// value. For example, a measured 520 fixes the row at 520. Later calls reapply the stored
        /// value without measuring again. A captured 0 leaves the sentinel unchanged, so the next
        /// appearance measures again. The method does nothing if either control has not been
        /// created.
        /// </summary>
        private void UpdateCarouselHeight()
        {
            if (_mainLayout != null && thermostatDisplayCarousel != null)
            {
                if (carouselHeight == 0)
                {
                    carouselHeight = thermostatDisplayCarousel.Height;
                    _mainLayout.RowDefinitions[0].Height = carouselHeight;
                }
                else
                {
                    _mainLayout.RowDefinitions[0].Height = carouselHeight;
                }
            }
        }

        void SetupUI()
        {
            _headerLabel = new Label
            {
                Style = UIConstants.Regular18TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            _headerLabel.SetBinding(Label.TextProperty, new Binding("HeaderLabelText"));

            _subheaderLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            _subheaderLabel.SetBinding(Label.TextProperty, new Binding("SubheaderLabelText"));
            // The header must be built after both labels exist, because InitHeaderBar places these
            // same instances into its StackLayout.
            InitHeaderBar();
            InitButtonsBar();
            // The template is stored in a field so OnBindingContextChanged can add bindings to it
            // later. Those bindings then apply to every cell it creates.
            _thermostatDisplayListViewTemplate = new DataTemplate(() => new ThermostatDisplayCell());
            thermostatDisplayCarousel = new CarouselViewControl
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent,
                Orientation = CarouselViewOrientation.Horizontal,
                ItemTemplate = _thermostatDisplayListViewTemplate,
                InterPageSpacing = UIConstants.Padding5,
            };
            thermostatDisplayCarousel.SetBinding(CarouselViewControl.IsSwipeEnabledProperty, new Binding("ThermostatDisplayCarouselIsSwipeEnabled"));
            thermostatDisplayCarousel.SetBinding(CarouselViewControl.ItemsSourceProperty, new Binding("Thermostats"));
            // This binding is two-way, so a swipe writes the new index back to the view model. The
            // indicator below binds the same property and so tracks the visible thermostat.
            thermostatDisplayCarousel.SetBinding(CarouselViewControl.PositionProperty, new Binding("ThermostatsCarouselPosition", BindingMode.TwoWay));

            _thermostatDisplayCarouselWrapper = new ExtendedContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = thermostatDisplayCarousel,
            };
            thermostatDisplayCarouselIndicator = new CarouselIndicators()
            {
                VerticalOptions = LayoutOptions.Center,
            };
            thermostatDisplayCarouselIndicator.SetBinding(CarouselIndicators.ItemsSourceProperty, new Binding("Thermostats"));
            thermostatDisplayCarouselIndicator.SetBinding(CarouselIndicators.PositionProperty, new Binding("ThermostatsCarouselPosition"));

            _mainLayout = new Grid
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, UIConstants.Padding16, UIConstants.Padding5, UIConstants.Padding8),
                RowSpacing = UIConstants.Padding8,
            };

            // Row 0 is star-sized so the carousel takes the remaining height, until
            // UpdateCarouselHeight swaps in an absolute height. Row 1 sizes to the indicator.
            _mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            // The column width is fixed once at construction: the main page width minus the grid's
            // left and right Padding5. For example, a width of 375 with Padding5 = 5 gives 365. A
            // later change in page width does not resize the column.
            _mainLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = Xamarin.Forms.Application.Current.MainPage.Width - (UIConstants.Padding5 * 2) });

            _mainLayout.Children.Add(_thermostatDisplayCarouselWrapper, 0, 0);
            _mainLayout.Children.Add(thermostatDisplayCarouselIndicator, 0, 1);

            ContentLayout = _mainLayout;
        }

        private void InitHeaderBar()
        {
            HeaderBar = new ActionBar()
            {
                Children = new System.Collections.Generic.List<View> {
                    new StackLayout {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Children =
                        {
							_headerLabel ,
							_subheaderLabel,
						},
					},
                },
            };

            // The right-hand header image follows IsCurrentThermostatConnected through
            // IsConnectedToConnectionImageConverter.
            HeaderBar.SetBinding(ActionBar.RightImageSourceProperty, new Binding("IsCurrentThermostatConnected", converter: new IsConnectedToConnectionImageConverter()));
        }

        void InitButtonsBar()
        {
            // Each button is a tappable ExtendedContentView wrapping an icon. Because the icon is
            // input-transparent, taps pass through to the wrapper, whose bound Command runs.
            ExtendedContentView backButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "back",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true,
                },
            };
            backButton.SetBinding(ExtendedContentView.CommandProperty, new Binding("PreviousPageButtonCommand"));

            ExtendedContentView menuButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "menu",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true,
                },
            };
            menuButton.SetBinding(ExtendedContentView.CommandProperty, new Binding("MenuButtonCommand"));

            ExtendedContentView settingsButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "menu_settings",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    InputTransparent = true,
                },
            };
            settingsButton.SetBinding(ExtendedContentView.CommandProperty, new Binding("SettingsButtonCommand"));

            // The buttons are listed in the order back, settings, menu. The bar receives them in
            // that sequence.
            ButtonsBar = new ActionBar
            {
                Children = new System.Collections.Generic.List<View>
                {
                    backButton,
                    settingsButton,
                    menuButton,
                },
            };
        }
    }
}
