/*
 * Android renderer for the extended cartesian chart that restyles the native chart after the base
 * renderer builds it. On element change, it styles both axes, the grid, the three area series and
 * a trackball tooltip. Property changes re-apply only the affected parts: axis styling, series
 * visibility or the tooltip's aggregation type. Series are addressed by fixed position, with 0 for
 * temperature, 1 for humidity and 2 for ignitions. Humidity and ignition each get their own
 * right-side linear axis, whose range comes from their data; that is why they are laid out again
 * when the main vertical axis changes.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Com.Telerik.Android.Common;
using Com.Telerik.Widget.Chart.Data;
using Com.Telerik.Widget.Chart.Visualization.Annotations;
using Com.Telerik.Widget.Chart.Visualization.Behaviors;
using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Axes;
using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Series.Categorical;
using Evdelia.Droid.Renderers;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ChartModule = Telerik.XamarinForms.Chart;
using ChartRendererModule = Telerik.XamarinForms.ChartRenderer.Android;
using Color = Android.Graphics.Color;
using Math = System.Math;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Models;
using Com.Telerik.Android.Primitives.Widget.Tooltip.Contracts;
using JalnoVel.Droid.Libraries.Renderers;
using JalnoVel.Helpers;

[assembly: ExportRenderer(typeof(ExtendedRadCartesianChart), typeof(ExtendedRadCartesianChartRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedRadCartesianChartRenderer : ChartRendererModule.CartesianChartRenderer
    {
        /// <summary>
        /// There is one trackball per renderer, created on the first SetupUiTooltip call. Later
        /// calls only pass the new aggregation type to its adapter, so the behavior is never added
        /// twice.
        /// </summary>
        private ChartTrackBallBehavior _trackballBehavior;
        public ExtendedRadCartesianChartRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ChartModule.RadCartesianChart> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
                return;

            // Axes are styled before the grid and series, and CustomizeChartLayout ends by
            // installing the tooltip with the Hourly default.
            SetHorizontalAxisLayout();
            SetVerticalAxisLayout();
            CustomizeChartLayout();
        }

        protected override void OnElementPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null)
                return;

            // A new horizontal axis loses the styling, so it is restyled using the element's
            // current aggregation type.
            if (e.PropertyName == ChartModule.RadCartesianChart.HorizontalAxisProperty.PropertyName)
            {
                SetHorizontalAxisLayout((Element as ExtendedRadCartesianChart).TelemetryAggregationType);
            }
            else if (e.PropertyName == ChartModule.RadCartesianChart.VerticalAxisProperty.PropertyName && Control.VerticalAxis != null)
            {
                // The humidity and ignition layouts return early while no vertical axis exists, so
                // they are re-run here once one is set.
                SetVerticalAxisLayout();
                SetHorizontalAxisLayout((Element as ExtendedRadCartesianChart).TelemetryAggregationType);
                UpdateHumidityLayout();
                UpdateIgnitionLayout();
            }
            else if (e.PropertyName == ExtendedRadCartesianChart.TelemetryAggregationTypeProperty.PropertyName)
            {
                // The tooltip adapter is updated before the axis, so the trackball shows values
                // for the new aggregation type.
                SetupUiTooltip((Element as ExtendedRadCartesianChart).TelemetryAggregationType);

                SetHorizontalAxisLayout((Element as ExtendedRadCartesianChart).TelemetryAggregationType);
            }
            else if(e.PropertyName.Equals(ExtendedRadCartesianChart.TemperatureSeriesIsVisibleProperty.PropertyName))
            {
                // The visibility flags map to series by position: temperature 0, humidity 1,
                // ignitions 2.
                ShowHideSeries((AreaSeries) Control.Series.Get(0), (Element as ExtendedRadCartesianChart).TemperatureSeriesIsVisible);
            }
            else if (e.PropertyName.Equals(ExtendedRadCartesianChart.HumiditySeriesIsVisibleProperty.PropertyName))
            {
                ShowHideSeries((AreaSeries)Control.Series.Get(1), (Element as ExtendedRadCartesianChart).HumiditySeriesIsVisible);
            }
            else if (e.PropertyName.Equals(ExtendedRadCartesianChart.IgnitionsSeriesIsVisibleProperty.PropertyName))
            {
                ShowHideSeries((AreaSeries)Control.Series.Get(2), (Element as ExtendedRadCartesianChart).IgnitionsSeriesIsVisible);
            }
        }

        private void SetHorizontalAxisLayout(TelemetryAggregationType telemetryAggregationType = TelemetryAggregationType.Hourly)
        {
            if (Control.HorizontalAxis == null)
                return;

            var illCategoriesAxis = Control.HorizontalAxis;
            illCategoriesAxis.ShowLine = false;

            Control.HorizontalAxis.TickColor = Color.Transparent;
            Control.HorizontalAxis.LabelFont = Typeface.CreateFromAsset(Context.Assets, UIConstants.AndroidRegularTypeFace);
            // Label size is FontSize12 times 3, and the same factor is used for the vertical and
            // per-series axes.
            Control.HorizontalAxis.LabelSize = (float)(UIConstants.FontSize12 * 3);
            Control.HorizontalAxis.LabelTextColor = UIConstants.ChartLabelColor.ToAndroid();
            Control.HorizontalAxis.LabelLayoutMode = Com.Telerik.Widget.Chart.Engine.Axes.AxisLabelLayoutMode.Inner;
            Control.HorizontalAxis.LabelMargin = 40;
        }

        private void SetVerticalAxisLayout()
        {
            if (Control.VerticalAxis == null)
                return;

            var illotemperatureAxis = Control.VerticalAxis;
            illotemperatureAxis.ShowLine = false;

            Control.VerticalAxis.TickColor = Color.Transparent;
            Control.VerticalAxis.LabelFont = Typeface.CreateFromAsset(Context.Assets, UIConstants.AndroidSemiBoldTypeface);
            Control.VerticalAxis.LabelSize = (float)(UIConstants.FontSize12 * 3);
        }

        private void CustomizeChartLayout()
        {
            Control.Grid.MajorLinesVisibility = 7;
            Control.Grid.MajorYLinesRenderMode = 5;
            // Major Y grid lines are drawn as 5-unit dashes separated by 20-unit gaps.
            Control.Grid.SetMajorYLineDashArray(new float[] { 5, 20 });
            Control.Grid.MajorXLinesRenderMode = 7;
            Control.Grid.LineColor = UIConstants.ChartHorizontalStrokeColor.ToAndroid();
            Control.Grid.LineThickness = 5;
            Control.Grid.VerticalLineColor = UIConstants.ChartVerticalStrokeColor.ToAndroid();
            Control.Grid.VerticalLineThickness = 3;
            Control.SetChartPadding(20, 20, 20, 20);

            UpdateTemperatureLayout();
            UpdateHumidityLayout();
            UpdateIgnitionLayout();

            SetupUiTooltip();
        }

        private void SetupUiTooltip(TelemetryAggregationType telemetryAggregationType = TelemetryAggregationType.Hourly)
        {
            // The behavior is built only once; the branch below handles every later call.
            if (_trackballBehavior is null)
            {
                _trackballBehavior = new ChartTrackBallBehavior(Context);
                _trackballBehavior.ShowIntersectionPoints = false;
                _trackballBehavior.PointHitTestMode = TrackBallHitTestMode.Logical;
                _trackballBehavior.SnapMode = TrackBallSnapMode.AllClosePoints;

                TKLog.Log("SetupUiTooltip, telemetryAggregationType: " + telemetryAggregationType.ToString());

                // The adapter takes the aggregation type at creation; the else branch changes it
                // later without replacing the adapter.
                _trackballBehavior.SetContentAdapter(new ExtendedRadCartedianChartTooltipAdapter(Context, telemetryAggregationType));

                var presenter = (Com.Telerik.Widget.Chart.Visualization.Behaviors.Views.TrackballPresenter)_trackballBehavior.PopupPresenter;
                presenter.LinePaint = new Paint()
                {
                    Color = Color.White,
                    StrokeWidth = 2,
                };
                // The behavior is added to the chart only when it is created here, which keeps a
                // single trackball on the chart.
                Control.Behaviors.Add(_trackballBehavior);
            } 
            else
            {
                TKLog.Log("Trackball behavior already present");

                // The type is updated only when the current adapter is this renderer's own tooltip
                // adapter.
                if (_trackballBehavior.ContentAdapter() != null && _trackballBehavior.ContentAdapter() is ExtendedRadCartedianChartTooltipAdapter)
                {
                    var tooltipAdapter = (ExtendedRadCartedianChartTooltipAdapter)_trackballBehavior.ContentAdapter();
                    tooltipAdapter.SetAggregationType(telemetryAggregationType);
                }
            }
        }

        private void UpdateTemperatureLayout()
        {
            if (Control.Series.Get(0) != null)
            {
                var temperatureSeries = (AreaSeries)Control.Series.Get(0);
                temperatureSeries.FillColor = UIConstants.HeatColor.MultiplyAlpha(0.1).ToAndroid();

                // The legend titles come from the analytics page's series names, so both show the
                // same label.
                temperatureSeries.LegendTitle = AnalyticsPage.TemperatureSeriesName;
            }
        }

        private void UpdateHumidityLayout()
        {
            if (Control.VerticalAxis == null)
                return;

            if (Control.Series.Get(1) != null)
            {
                var humiditySeries = (AreaSeries)Control.Series.Get(1);
                humiditySeries.LegendTitle = AnalyticsPage.HumiditySeriesName;

                // Native data items are unwrapped through their Instance property; items without
                // one become null entries.
                var telemetryChartData = humiditySeries.Data.ToEnumerable().Cast<object>().Select(item => Cast<TelemetryValue>(item)).ToList();

                // An empty series keeps the shared vertical axis; only a series with data gets its
                // own axis and fill.
                if (telemetryChartData.Count > 0)
                {
                    var verticalAxis = new LinearAxis();
                    humiditySeries.VerticalAxis = verticalAxis;
                    // The humidity axis is placed but its labels are hidden (showLabels false),
                    // while ignition keeps the default of true.
                    UpdateSeriesVerticalAxisLayout(verticalAxis, telemetryChartData, UIConstants.CoolColor.ToAndroid(),false);

                    humiditySeries.FillColor = UIConstants.CoolColor.MultiplyAlpha(0.1).ToAndroid();
                }
            }
        }

        private void UpdateIgnitionLayout()
        {
            if (Control.VerticalAxis == null)
                return;

            if (Control.Series.Get(2) != null)
            {
                var ignitionsSeries = (AreaSeries)Control.Series.Get(2);
                ignitionsSeries.LegendTitle = AnalyticsPage.IgnitionSeriesName;

                var telemetryChartData = ignitionsSeries.Data.ToEnumerable().Cast<object>().Select(item => Cast<TelemetryValue>(item)).ToList();

                if (telemetryChartData.Count > 0)
                {
                    var verticalAxis = new LinearAxis();
                    ignitionsSeries.VerticalAxis = verticalAxis;
                    UpdateSeriesVerticalAxisLayout(verticalAxis, telemetryChartData, UIConstants.IgnitionColor.ToAndroid());

                    ignitionsSeries.FillColor = UIConstants.IgnitionColor.MultiplyAlpha(0.1).ToAndroid();
                }
            }
        }

        private void UpdateSeriesVerticalAxisLayout(LinearAxis verticalAxis, global::System.Collections.Generic.List<TelemetryValue> telemetryChartData, int labelColor, bool showLabels = true)
        {
            verticalAxis.HorizontalLocation = Com.Telerik.Widget.Chart.Engine.Axes.Common.AxisHorizontalLocation.Right;
            verticalAxis.ShowLine = false;
            verticalAxis.ShowLabels = showLabels;
            // This is a printf-style format, so a value of 42.3 is labelled "42%".
            verticalAxis.LabelFormat = "%.0f%%";

            verticalAxis.TickColor = Color.Transparent;
            verticalAxis.LabelFont = Typeface.CreateFromAsset(Context.Assets, UIConstants.FontSemiBold);
            verticalAxis.LabelSize = (float)(UIConstants.FontSize12 * 3);
            verticalAxis.LabelTextColor = labelColor;

            // For example, values 12.4 and 57.6 give min 12 (truncated), max 58 (ceiling) and step
            // 23, so labels fall at 12, 35 and 58.
            double min = GetTelemetryDataMin(telemetryChartData);
            double max = GetTelemetryDataMax(telemetryChartData);
            double internalStep = GetTelemetryDataStep(telemetryChartData);

            TKLog.Log("min: {0}, max: {1}, step: {2}", min, max, internalStep);

            // These branches mirror the special cases in GetTelemetryDataStep. All zeros or all
            // hundreds give a 0–100 axis with step 100.
            if (min.Equals(0) && max.Equals(0))
            {
                internalStep = 100;
                max = 100;
            } 
            else if (min.Equals(100) && max.Equals(100))
            {
                internalStep = 100;
                min = 0;
            } 
            else if (Math.Abs(min - max) < 0.0001)
            {
                // Equal bounds, such as all values 40, would give an empty range, so it is widened
                // to 40–41, matching step 1.
                max = max + 1;
            }
            else if (max < min)
            {
                max = min + 1;
            }

            verticalAxis.Minimum = min;
            verticalAxis.Maximum = max;
            verticalAxis.MajorStep = internalStep;
        }

        private void ShowHideSeries(AreaSeries series, bool show)
        {
            if (series != null)
                series.Visible = show;
        }

        private double GetTelemetryDataMin(global::System.Collections.Generic.IEnumerable<TelemetryValue> data)
        {
            var valueMin = data.Min(x => x.Value);
            // Min over nullable values skips nulls and returns null when none remain, which gives
            // 0. A present value is truncated toward zero, so 12.9 becomes 12.
            return valueMin.HasValue ? (int)valueMin.Value : 0;
        }

        private double GetTelemetryDataMax(global::System.Collections.Generic.IEnumerable<TelemetryValue> data)
        {
            var valueMax = data.Max(x => x.Value);
            // The maximum is rounded up, so the axis always reaches the largest value; 57.1
            // becomes 58.
            return valueMax.HasValue ? Math.Ceiling((double)valueMax.Value) : 0;
        }

        private double GetTelemetryDataStep(global::System.Collections.Generic.IEnumerable<TelemetryValue> data)
        {
            double valueMin = GetTelemetryDataMin(data);
            double valueMax = GetTelemetryDataMax(data);

            if (valueMin.Equals(0) && valueMax.Equals(0)) return 100;
            if (valueMin.Equals(100) && valueMax.Equals(100)) return 100;
            if (Math.Abs(valueMin - valueMax) < 0.0001) return 1;
            if (valueMax < valueMin) return 1;

            // Half the range gives three labelled lines: minimum, midpoint and maximum.
            return (valueMax - valueMin) / 2;
        }

        private T Cast<T>(object obj) where T : class
        {
            // The wrapped value is read by reflection. The result is null when there is no
            // Instance property or the value is not a T.
            var property = obj.GetType().GetProperty("Instance");
            return property == null ? null : property.GetValue(obj, null) as T;
        }
    }
}
