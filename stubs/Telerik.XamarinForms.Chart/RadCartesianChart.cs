// Stands in for Telerik UI for Xamarin's chart (Telerik.XamarinForms.Chart): the Forms-side chart model the app builds.
// Nothing is drawn; the chart hands its BindingContext to its axes and series so that their bindings resolve.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
    /// <summary>
    /// Only OnTicks exists here, while Telerik's enumeration also has BetweenTicks and
    /// OnTicksPadded.
    /// </summary>
    public enum AxisPlotMode { OnTicks }

    /// <summary>
    /// Only three units exist here, while Telerik's TimeInterval also has finer and coarser steps
    /// such as Minute, Week and Year.
    /// </summary>
    public enum TimeInterval { Hour, Day, Month }

    public abstract class LabelFormatterBase<T>
    {
        public abstract string FormatTypedValue(T value);
    }

    public abstract class Axis : BindableObject
    {
        public static readonly BindableProperty LabelFormatterProperty = BindableProperty.Create(nameof(LabelFormatter), typeof(object), typeof(Axis));

        public object LabelFormatter { get => GetValue(LabelFormatterProperty); set => SetValue(LabelFormatterProperty, value); }
        public Color LabelTextColor { get; set; }
        public string LabelFormat { get; set; }
        public Color LineColor { get; set; }
        public double MajorTickThickness { get; set; }
    }

    public abstract class CartesianAxis : Axis
    {
        public AxisPlotMode PlotMode { get; set; }
    }

    public class DateTimeContinuousAxis : CartesianAxis
    {
        public static readonly BindableProperty MajorStepProperty = BindableProperty.Create(nameof(MajorStep), typeof(double), typeof(DateTimeContinuousAxis), 0d);
        public static readonly BindableProperty MajorStepUnitProperty = BindableProperty.Create(nameof(MajorStepUnit), typeof(TimeInterval), typeof(DateTimeContinuousAxis), TimeInterval.Day);

        public double MajorStep { get => (double)GetValue(MajorStepProperty); set => SetValue(MajorStepProperty, value); }
        public TimeInterval MajorStepUnit { get => (TimeInterval)GetValue(MajorStepUnitProperty); set => SetValue(MajorStepUnitProperty, value); }
    }

    public class NumericalAxis : CartesianAxis
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double MajorStep { get; set; }
    }

    public abstract class DataPointBinding { }

    public class PropertyNameDataPointBinding : DataPointBinding
    {
        public string PropertyName { get; set; }
    }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    }

    public abstract class CartesianSeries : ChartSeries { }

    public class AreaSeries : CartesianSeries
    {
        public DataPointBinding ValueBinding { get; set; }
        public DataPointBinding CategoryBinding { get; set; }
        public Color Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    /// <summary>
    /// This class is empty in this stub, so no grid lines or stripes can be set, while Telerik's
    /// grid has settings for line and stripe visibility and color.
    /// </summary>
    public class CartesianChartGrid { }

    public class RadCartesianChart : View
    {
        public static readonly BindableProperty HorizontalAxisProperty = BindableProperty.Create(nameof(HorizontalAxis), typeof(CartesianAxis), typeof(RadCartesianChart),
            propertyChanged: (b, o, n) => ((RadCartesianChart)b).Adopt(n));
        public static readonly BindableProperty VerticalAxisProperty = BindableProperty.Create(nameof(VerticalAxis), typeof(CartesianAxis), typeof(RadCartesianChart),
            propertyChanged: (b, o, n) => ((RadCartesianChart)b).Adopt(n));

        public RadCartesianChart()
        {
            Series.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                    foreach (var series in e.NewItems)
                        Adopt(series);
            };
        }

        public CartesianAxis HorizontalAxis { get => (CartesianAxis)GetValue(HorizontalAxisProperty); set => SetValue(HorizontalAxisProperty, value); }
        public CartesianAxis VerticalAxis { get => (CartesianAxis)GetValue(VerticalAxisProperty); set => SetValue(VerticalAxisProperty, value); }
        public ObservableCollection<CartesianSeries> Series { get; } = new ObservableCollection<CartesianSeries>();
        public CartesianChartGrid Grid { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Adopt(HorizontalAxis);
            Adopt(VerticalAxis);
            foreach (var series in Series)
                Adopt(series);
        }

        // Axes and series take the chart's BindingContext, as children of the chart do.
        void Adopt(object part)
        {
            if (part is BindableObject bindable)
                SetInheritedBindingContext(bindable, BindingContext);
        }
    }
}
