/*
 * Builds a landscape analytics screen that plots temperature, humidity and ignition readings as
 * three area series on one time-based chart. SetupUI creates the series toggle buttons, a close
 * control, an aggregation selector, a dotted separator and a date selector. It calls InitChart to
 * build the chart and stacks everything in a five-row grid. Nearly all data reaches the page
 * through bindings to property names on the binding context, so the page model must expose those
 * names. Appearing sends AllowLandscape; disappearing forces portrait and sends PreventLandscape.
 */
using System;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.PageModels;
using JalnoVel.Resources;
using LabelHtml.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using DataTemplate = Xamarin.Forms.DataTemplate;
using Telerik.XamarinForms.Chart;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace JalnoVel.Pages
{
    public class AnalyticsPage : CommonBasePage
    {
        /// <summary>
        /// Three area series kept as fields; InitChart adds them to the chart in temperature,
        /// humidity, ignition order, and the index-based ItemsSource bindings rely on that order.
        /// </summary>
        private AreaSeries _temperatureSeries;
        private AreaSeries _humiditySeries;
        private AreaSeries _ignitionsSeries;
        private AbsoluteLayout _chartAbsoluteLayout;
        private ExtendedRadCartesianChart _chart;
        private ChartDataButton _temperatureDataButton;
        private ChartDataButton _humidityDataButton;
        private ChartDataButton _ignitionsDataButton;

        public static string TemperatureSeriesName = "Temperature";
        public static string HumiditySeriesName = "Humidity";
        public static string IgnitionSeriesName = "Ignition";

        public AnalyticsPage() : base()
        {
            ForceLandscape = true;
            SetupUI();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Switching safe-area padding off lets the content extend under the iOS insets while
            // this page is shown.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(false);
            // The message is sent with this page as sender; receivers subscribe by the message
            // name.
            MessagingCenter.Send(this, "AllowLandscape");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page returns the device to portrait first, then announces that landscape
            // is no longer allowed.
            DependencyService.Get<IOrientationHelper>().ForcePortrait();
            MessagingCenter.Send(this, "PreventLandscape");
        }

        private void SetupUI()
        {
            IsModal = true;

            // Data buttons row 
            _temperatureDataButton = new ChartDataButton
            {
                Text = AppLocalizations.analytics_page_temperature,
                OriginalBackgroundColor = UIConstants.HeatColor,
                IsDataSelected = true,
                Command = new Command((isDataSelected) =>
                {
                    // Each toggle flips the chart's own visibility flag and then copies it back to
                    // the button, so the button mirrors the chart; the command parameter is
                    // ignored. The lambda reads _chart only when tapped, so InitChart just has to
                    // run before the first tap.
                    _chart.TemperatureSeriesIsVisible = !_chart.TemperatureSeriesIsVisible;
                    _temperatureDataButton.IsDataSelected = _chart.TemperatureSeriesIsVisible;
                }),
            };
            _humidityDataButton = new ChartDataButton
            {
                Text = AppLocalizations.analytics_page_humidity,
                OriginalBackgroundColor = UIConstants.CoolColor,
                IsDataSelected = true,
                Command = new Command((isDataSelected) =>
                {
                    _chart.HumiditySeriesIsVisible = !_chart.HumiditySeriesIsVisible;
                    _humidityDataButton.IsDataSelected = _chart.HumiditySeriesIsVisible;
                }),
            };
            _ignitionsDataButton = new ChartDataButton
            {
                Text = AppLocalizations.analytics_page_ignitions,
                OriginalBackgroundColor = UIConstants.IgnitionColor,
                IsDataSelected = true,
                Command = new Command((isDataSelected) =>
                {
                    _chart.IgnitionsSeriesIsVisible = !_chart.IgnitionsSeriesIsVisible;
                    _ignitionsDataButton.IsDataSelected = _chart.IgnitionsSeriesIsVisible;
                }),
            };

            // Close button
            var closeImage = new Image { Source = "cancel" };
            var closeButton = new ExtendedContentView 
            { 
				HorizontalOptions = LayoutOptions.End, 
				VerticalOptions = LayoutOptions.CenterAndExpand, 
                Padding = UIConstants.Padding8,
                Content = closeImage, 
			};
            // On Android the close control calls the base class back-button handling directly; on
            // other platforms it binds to CloseButtonCommand on the binding context.
            if (Device.RuntimePlatform.Equals("Android"))
            {
                closeButton.Command = new TKCommand(() =>
                {
                    base.OnBackButtonPressed();
                });
            }
            else
            {
                closeButton.SetBinding(ExtendedContentView.CommandProperty, "CloseButtonCommand");
            }

            // Layout assembly
            var dataButtonsGrid = new Grid { ColumnSpacing = UIConstants.Padding32 };
            // Star columns at both ends with three Auto columns between them center the buttons.
            // For example, on an 800-wide row with buttons taking 300 and four 32-wide gaps taking
            // 128, each star column gets (800 − 300 − 128) / 2 = 186.
            dataButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            dataButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            dataButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            dataButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            dataButtonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            dataButtonsGrid.Children.Add(_temperatureDataButton, 1, 0);
            dataButtonsGrid.Children.Add(_humidityDataButton, 2, 0);
            dataButtonsGrid.Children.Add(_ignitionsDataButton, 3, 0);
            // The close control is placed only off Android, in the right-hand star column, where
            // its End alignment pushes it to the edge.
            if (!Device.RuntimePlatform.Equals("Android"))
            {
                dataButtonsGrid.Children.Add(closeButton, 4, 0);
            }

            // Chart
            InitChart();

            // Aggregation selector
            var aggregationSelector = new ChartTelemetryAggregationSelector
            {
                HorizontalOptions = LayoutOptions.Center,
            };
            // The two-way binding writes the chosen aggregation back to the page model. The date
            // selector below reads the same property, so a change here also switches the date
            // selector's aggregation type.
            aggregationSelector.SetBinding(ChartTelemetryAggregationSelector.SelectedItemProperty, "TelemetryAggregationSelectedItem", BindingMode.TwoWay);

            // Dots line
            var dotsLineCanvasView = new SKCanvasView 
            {  
                HeightRequest = 2,
                Margin = new Thickness(UIConstants.Padding24, UIConstants.Padding8, UIConstants.Padding24, 0),
            };
            dotsLineCanvasView.PaintSurface += DotsLineCanvasViewOnPaintSurface;

            // DateTimeSelector
            var dateTimeSelector = new ChartDateTimeSelector
            {
                Margin = new Thickness(UIConstants.Padding32, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            dateTimeSelector.SetBinding(ChartDateTimeSelector.DateTimeAggregationTypeProperty, "TelemetryAggregationSelectedItem");
            dateTimeSelector.SetBinding(ChartDateTimeSelector.DateProperty, "DateTimeSelected", BindingMode.TwoWay);
            dateTimeSelector.SetBinding(ChartDateTimeSelector.LanguageProperty, "Language");

            // Main layout
            var mainGrid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(UIConstants.Padding24, (Device.RuntimePlatform.Equals("Android")) ? 0 : UIConstants.Padding8,
                                       (Device.RuntimePlatform.Equals("Android")) ? UIConstants.Padding24 : UIConstants.Padding32, (Device.RuntimePlatform.Equals("Android")) ? 0 : UIConstants.Padding16),
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            // Only the chart row is star-sized, so the chart takes whatever height the four Auto
            // rows leave.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            mainGrid.Children.Add(dataButtonsGrid, 0, 0);
            mainGrid.Children.Add(_chartAbsoluteLayout, 0, 1);
            mainGrid.Children.Add(aggregationSelector, 0, 2);
            mainGrid.Children.Add(dotsLineCanvasView, 0, 3);
            mainGrid.Children.Add(dateTimeSelector, 0, 4);

            Content = mainGrid;
        }

        private void DotsLineCanvasViewOnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clearing to transparent first keeps each repaint from drawing over the previous
            // dots.
            canvas.Clear();

            // Each dash is 2 long with round caps on a 2-wide stroke, so it draws as a dot; gaps
            // are 20 on Android and 9 elsewhere. The phase equals the full interval length (2 + 20
            // = 22, 2 + 9 = 11), which starts the pattern where a phase of zero would. The effect,
            // paint and path are native Skia objects released by the using blocks after each
            // repaint.
            using (var dashEffect = (Device.RuntimePlatform.Equals("Android")) ?
                             SKPathEffect.CreateDash(new[] { 2f, 20f }, 22) :
                             SKPathEffect.CreateDash(new[] { 2f, 9f }, 11))
            using (var lineColor = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.White,
                StrokeWidth = 2f,
                StrokeCap = SKStrokeCap.Round,
                PathEffect = dashEffect,
            })

            using (var path = new SKPath())
            {
                // LineTo on an empty path starts from the origin, so the path runs along the top
                // edge from x 0 to the canvas width in pixels.
                path.LineTo(0, 0);
                path.LineTo(info.Width, 0);
                canvas.DrawPath(path, lineColor);
            }
        }

        private void InitChart()
        {
            _chartAbsoluteLayout = new AbsoluteLayout();

            // Despite its name, this is a date-time axis; its label formatter, major step and step
            // unit all come from the page model through the bindings below.
            var numericalaxis = new DateTimeContinuousAxis
            {
                LabelTextColor = UIConstants.ChartLabelColor,
                PlotMode = AxisPlotMode.OnTicks,
            };
            numericalaxis.SetBinding(Axis.LabelFormatterProperty, "HorizontalAxisFormatter");
            numericalaxis.SetBinding(DateTimeContinuousAxis.MajorStepProperty, "HorizontalAxisMajorStep");
            numericalaxis.SetBinding(DateTimeContinuousAxis.MajorStepUnitProperty, "HorizontalAxisMajorStepUnit");

            // Each series reads Value and Timestamp by property name from the items of its bound
            // collection.
            _temperatureSeries = new AreaSeries
            {
                ValueBinding = new PropertyNameDataPointBinding { PropertyName = "Value" },
                CategoryBinding = new PropertyNameDataPointBinding { PropertyName = "Timestamp"},
                Stroke = UIConstants.HeatColor,
                StrokeThickness = 1
            };

            _humiditySeries = new AreaSeries
            {
                ValueBinding = new PropertyNameDataPointBinding { PropertyName = "Value" },
                CategoryBinding = new PropertyNameDataPointBinding { PropertyName = "Timestamp" },
                Stroke = UIConstants.CoolColor,
                StrokeThickness = 1,
            };

            _ignitionsSeries = new AreaSeries
            {
                ValueBinding = new PropertyNameDataPointBinding { PropertyName = "Value" },
                CategoryBinding = new PropertyNameDataPointBinding { PropertyName = "Timestamp" },
                Stroke = UIConstants.IgnitionColor,
                StrokeThickness = 1,
            };

            // Only the Android chart gets a CartesianChartGrid; otherwise the two setups match.
            if (Device.RuntimePlatform.Equals("Android"))
			{
                _chart = new ExtendedRadCartesianChart
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalAxis = numericalaxis,
                    Series = {_temperatureSeries, _humiditySeries, _ignitionsSeries},
                    Grid = new CartesianChartGrid()
                };
            }
            else
            {
                _chart = new ExtendedRadCartesianChart
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalAxis = numericalaxis,
                    Series = { _temperatureSeries, _humiditySeries, _ignitionsSeries },
                };
            }

            _chart.SetBinding(ExtendedRadCartesianChart.LanguageProperty, "Language");
            // Series are bound by index, so these three lines depend on the order of the Series
            // initializer above: 0 is temperature, 1 is humidity, 2 is ignition.
            _chart.Series[0].SetBinding(ChartSeries.ItemsSourceProperty, "TemperatureData");
            _chart.Series[1].SetBinding(ChartSeries.ItemsSourceProperty, "HumidityData");
            _chart.Series[2].SetBinding(ChartSeries.ItemsSourceProperty, "IgnitionData");
            // The vertical axis object itself comes from the page model rather than being built
            // here.
            _chart.SetBinding(RadCartesianChart.VerticalAxisProperty, "VerticalAxis");
            _chart.SetBinding(ExtendedRadCartesianChart.TelemetryAggregationTypeProperty, "HorizontalAxisTelemetryAggregationType");

            // Proportional bounds of 0, 0, 1, 1 make the chart fill the whole absolute layout.
            AbsoluteLayout.SetLayoutBounds(_chart, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_chart, AbsoluteLayoutFlags.All);

            var verticalAxis = new HumidityVerticalAxis();
            verticalAxis.SetBinding(HumidityVerticalAxis.MaxValueProperty, "HumidityVerticalAxisMaxValue");
            verticalAxis.SetBinding(HumidityVerticalAxis.MiddleValueProperty, "HumidityVerticalAxisMiddleValue");
            verticalAxis.SetBinding(HumidityVerticalAxis.MinValueProperty, "HumidityVerticalAxisMinValue");

            // The humidity axis overlays the chart at full height and its own width. With a
            // proportional X, the layout places it at (parentWidth − childWidth) × fraction. For
            // example, a 1000-wide area and a 40-wide axis put it at 960 × 0.52 = 499.2, or 489.6
            // with Android's 0.51.
            AbsoluteLayout.SetLayoutBounds(verticalAxis,
                new Rectangle(Device.RuntimePlatform.Equals("Android") ? 0.51 : 0.52, 0, AbsoluteLayout.AutoSize, 1));
            AbsoluteLayout.SetLayoutFlags(verticalAxis, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.HeightProportional);

            _chartAbsoluteLayout.Children.Add(_chart);
            // Adding the axis after the chart draws it on top of the plot.
            _chartAbsoluteLayout.Children.Add(verticalAxis);
        }
	}
}
