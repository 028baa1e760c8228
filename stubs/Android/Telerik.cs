// Stands in for Telerik UI for Xamarin's Android chart: the native chart view (Com.Telerik.Widget.Chart.*) and the
// Forms renderer that builds it (Telerik.XamarinForms.ChartRenderer.Android.CartesianChartRenderer). Nothing is drawn:
// the native chart holds axes, series, grid and behaviours; a series' Data gives the current items of its Forms
// series (each wrapped as a Java object whose Instance is the item).
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;
using APaint = Android.Graphics.Paint;
using ATypeface = Android.Graphics.Typeface;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using FormsChart = Telerik.XamarinForms.Chart;

namespace Com.Telerik.Android.Common
{
    /// <summary>A thickness in pixels (chart padding).</summary>
    public sealed class RadThickness : Java.Lang.Object
    {
        public RadThickness(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}

namespace Com.Telerik.Android.Primitives.Widget.Tooltip.Contracts
{
    /// <summary>Gives the view a tooltip or trackball shows for the data it is pointed at.</summary>
    public interface ITooltipContentAdapter
    {
        AView GetContent(Java.Lang.Object targetData);
    }
}

namespace Com.Telerik.Widget.Chart.Data
{
    /// <summary>A data point of a series: the Forms item it stands for (its Instance).</summary>
    public class DataPoint : global::Android.Runtime.JavaObject
    {
        public DataPoint(object item) : base(item) { }
    }
}

namespace Com.Telerik.Widget.Chart.Engine.Axes
{
    public enum AxisLabelLayoutMode { Outer = 0, Inner = 1 }
}

namespace Com.Telerik.Widget.Chart.Engine.Axes.Common
{
    public enum AxisHorizontalLocation { Left = 0, Right = 1 }
}

namespace Com.Telerik.Widget.Chart.Visualization.Annotations
{
    public abstract class ChartAnnotation : Java.Lang.Object { }
}

namespace Com.Telerik.Widget.Chart.Visualization.CartesianChart.Axes
{
    using Com.Telerik.Widget.Chart.Engine.Axes;

    public abstract class CartesianAxis : Java.Lang.Object
    {
        public bool ShowLine { get; set; } = true;
        public bool ShowLabels { get; set; } = true;
        public int TickColor { get; set; }
        public ATypeface LabelFont { get; set; }
        public float LabelSize { get; set; }
        public int LabelTextColor { get; set; }
        public AxisLabelLayoutMode LabelLayoutMode { get; set; }
        public float LabelMargin { get; set; }
        public string LabelFormat { get; set; }
    }

    public class CategoricalAxis : CartesianAxis { }

    public class DateTimeContinuousAxis : CartesianAxis { }

    public class LinearAxis : CartesianAxis
    {
        public Engine.Axes.Common.AxisHorizontalLocation HorizontalLocation { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double MajorStep { get; set; }
    }
}

namespace Com.Telerik.Widget.Chart.Visualization.CartesianChart.Series.Categorical
{
    using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Axes;

    public abstract class ChartSeries : Java.Lang.Object
    {
        internal FormsChart.ChartSeries Source { get; set; }
        public bool Visible { get; set; } = true;
        public string LegendTitle { get; set; }

        /// <summary>The series' data points: the current items of its Forms series.</summary>
        public Java.Lang.IIterable Data => new Java.Util.ArrayList((Source?.ItemsSource ?? new object[0]).Cast<object>().Select(i => new Data.DataPoint(i)));
    }

    public class AreaSeries : ChartSeries
    {
        public int FillColor { get; set; }
        public CartesianAxis VerticalAxis { get; set; }
    }
}

namespace Com.Telerik.Widget.Chart.Visualization.CartesianChart
{
    using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Axes;
    using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Series.Categorical;
    using Com.Telerik.Widget.Chart.Visualization.Behaviors;

    public class CartesianChartGrid : Java.Lang.Object
    {
        public int MajorLinesVisibility { get; set; }
        public int MajorXLinesRenderMode { get; set; }
        public int MajorYLinesRenderMode { get; set; }
        public int LineColor { get; set; }
        public float LineThickness { get; set; }
        public int VerticalLineColor { get; set; }
        public float VerticalLineThickness { get; set; }
        /// <summary>
        /// The dash array is dropped in this stub, where the Telerik grid uses it to draw its major
        /// Y lines dashed.
        /// </summary>
        public void SetMajorYLineDashArray(float[] dashArray) { }
    }

    /// <summary>A Java list as the chart exposes it: Get(i) is null past the end.</summary>
    public class ChartList<T> : Java.Lang.Object, IEnumerable<T> where T : class
    {
        readonly List<T> _items = new List<T>();
        public T Get(int index) => index >= 0 && index < _items.Count ? _items[index] : null;
        public void Add(T item) => _items.Add(item);
        public int Size() => _items.Count;
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RadCartesianChartView : AViewGroup
    {
        public RadCartesianChartView(AContext context) : base(context) { }
        public CartesianAxis HorizontalAxis { get; set; }
        public CartesianAxis VerticalAxis { get; set; }
        public ChartList<ChartSeries> Series { get; } = new ChartList<ChartSeries>();
        public CartesianChartGrid Grid { get; set; } = new CartesianChartGrid();
        public ChartList<ChartBehavior> Behaviors { get; } = new ChartList<ChartBehavior>();
        public global::Com.Telerik.Android.Common.RadThickness ChartPadding { get; private set; }
        public void SetChartPadding(int left, int top, int right, int bottom) => ChartPadding = new global::Com.Telerik.Android.Common.RadThickness(left, top, right, bottom);
    }
}

namespace Com.Telerik.Widget.Chart.Visualization.Behaviors.Views
{
    public class TrackballPresenter : Java.Lang.Object
    {
        public APaint LinePaint { get; set; }
    }
}

namespace Com.Telerik.Widget.Chart.Visualization.Behaviors
{
    using Com.Telerik.Android.Primitives.Widget.Tooltip.Contracts;

    public enum TrackBallHitTestMode { Physical = 0, Logical = 1 }

    public enum TrackBallSnapMode { None = 0, ClosestPoint = 1, AllClosePoints = 2 }

    public abstract class ChartBehavior : Java.Lang.Object { }

    public class ChartTrackBallBehavior : ChartBehavior
    {
        ITooltipContentAdapter _adapter;
        public ChartTrackBallBehavior(AContext context) { Context = context; }
        public AContext Context { get; }
        public bool ShowIntersectionPoints { get; set; } = true;
        public TrackBallHitTestMode PointHitTestMode { get; set; }
        public TrackBallSnapMode SnapMode { get; set; }
        public Java.Lang.Object PopupPresenter { get; } = new Views.TrackballPresenter();
        public void SetContentAdapter(ITooltipContentAdapter adapter) => _adapter = adapter;
        public ITooltipContentAdapter ContentAdapter() => _adapter;
    }
}

namespace Telerik.XamarinForms.ChartRenderer.Android
{
    using Com.Telerik.Widget.Chart.Visualization.CartesianChart;
    using Com.Telerik.Widget.Chart.Visualization.CartesianChart.Axes;
    using NativeAreaSeries = Com.Telerik.Widget.Chart.Visualization.CartesianChart.Series.Categorical.AreaSeries;

    /// <summary>Builds the native chart from the Forms chart: an axis for each axis it has, a series for each series.</summary>
    public class CartesianChartRenderer : ViewRenderer<FormsChart.RadCartesianChart, RadCartesianChartView>
    {
        public CartesianChartRenderer(AContext context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<FormsChart.RadCartesianChart> e)
        {
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new RadCartesianChartView(Context));
                Control.HorizontalAxis = NativeAxis(e.NewElement.HorizontalAxis);
                Control.VerticalAxis = NativeAxis(e.NewElement.VerticalAxis);
                // Every Forms series becomes a native AreaSeries here, whatever its kind, keeping
                // the Forms series as Source so that its Data follows that series' ItemsSource;
                // only the series present at this point are added.
                foreach (var series in e.NewElement.Series)
                    Control.Series.Add(new NativeAreaSeries { Source = series });
            }
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // After creation only the two axis properties are mirrored in this stub; other changes
            // to the Forms chart, such as its Series, leave the native chart as it was.
            if (Control != null && e.PropertyName == FormsChart.RadCartesianChart.HorizontalAxisProperty.PropertyName)
                Control.HorizontalAxis = NativeAxis(Element.HorizontalAxis);
            else if (Control != null && e.PropertyName == FormsChart.RadCartesianChart.VerticalAxisProperty.PropertyName)
                Control.VerticalAxis = NativeAxis(Element.VerticalAxis);
            base.OnElementPropertyChanged(sender, e);
        }

        static CartesianAxis NativeAxis(FormsChart.CartesianAxis axis)
        {
            switch (axis)
            {
                case null: return null;
                // Only the range, the step and the label format are carried over; every other
                // Forms axis setting stays at the native default.
                case FormsChart.NumericalAxis n: return new LinearAxis { Minimum = n.Minimum, Maximum = n.Maximum, MajorStep = n.MajorStep, LabelFormat = n.LabelFormat };
                case FormsChart.DateTimeContinuousAxis _: return new DateTimeContinuousAxis { LabelFormat = axis.LabelFormat };
                // Any axis kind that is neither numerical nor date-time becomes a CategoricalAxis
                // in this stub, carrying only its LabelFormat.
                default: return new CategoricalAxis { LabelFormat = axis.LabelFormat };
            }
        }
    }
}

namespace Xamarin.Forms.GoogleMaps.Android
{
    /// <summary>The Android renderer of the Forms Map (no map tiles: its native view is a plain view group).</summary>
    public class MapRenderer : ViewRenderer<Map, AViewGroup>
    {
        public MapRenderer(AContext context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(new AViewGroup(Context));
            base.OnElementChanged(e);
        }
    }
}
