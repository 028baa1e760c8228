/*
 * Extends the Telerik cartesian chart with bindable properties for the telemetry aggregation
 * period, the visibility of the temperature, humidity and ignition series, and a language. The
 * class only stores these values and attaches no change handlers, so any effect on the drawn chart
 * depends on code that reads them. All of them bind two-way by default.
 */
using Telerik.XamarinForms.Chart;
using Xamarin.Forms;

namespace Evdelia.Renderers
{
    public class ExtendedRadCartesianChart : RadCartesianChart
    {
      /// <summary>
      /// Defaults to Day aggregation until a binding supplies another value.
      /// </summary>
      public static readonly BindableProperty TelemetryAggregationTypeProperty = BindableProperty.Create(propertyName: nameof(TelemetryAggregationType), returnType: typeof(JalnoVel.Models.Enum.TelemetryAggregationType), declaringType: typeof(ExtendedRadCartesianChart), defaultBindingMode: BindingMode.TwoWay, defaultValue: JalnoVel.Models.Enum.TelemetryAggregationType.Day);
        public JalnoVel.Models.Enum.TelemetryAggregationType TelemetryAggregationType
        {
            get => (JalnoVel.Models.Enum.TelemetryAggregationType)GetValue(TelemetryAggregationTypeProperty);
            set => SetValue(TelemetryAggregationTypeProperty, value);
        }

        /// <summary>
        /// All three series visibility flags default to true, so every series shows unless a
        /// binding turns it off. Two-way binding lets a value set on the chart flow back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty TemperatureSeriesIsVisibleProperty = BindableProperty.Create(propertyName: nameof(TemperatureSeriesIsVisible), returnType: typeof(bool), declaringType: typeof(ExtendedRadCartesianChart), defaultBindingMode: BindingMode.TwoWay, defaultValue: true);
        public bool TemperatureSeriesIsVisible
        {
            get => (bool)GetValue(TemperatureSeriesIsVisibleProperty);
            set => SetValue(TemperatureSeriesIsVisibleProperty, value);
        }

        public static readonly BindableProperty HumiditySeriesIsVisibleProperty = BindableProperty.Create(propertyName: nameof(HumiditySeriesIsVisible), returnType: typeof(bool), declaringType: typeof(ExtendedRadCartesianChart), defaultBindingMode: BindingMode.TwoWay, defaultValue: true);
        public bool HumiditySeriesIsVisible
        {
            get => (bool)GetValue(HumiditySeriesIsVisibleProperty);
            set => SetValue(HumiditySeriesIsVisibleProperty, value);
        }

        public static readonly BindableProperty IgnitionsSeriesIsVisibleProperty = BindableProperty.Create(propertyName: nameof(IgnitionsSeriesIsVisible), returnType: typeof(bool), declaringType: typeof(ExtendedRadCartesianChart), defaultBindingMode: BindingMode.TwoWay, defaultValue: true);
        public bool IgnitionsSeriesIsVisible
        {
            get => (bool)GetValue(IgnitionsSeriesIsVisibleProperty);
            set => SetValue(IgnitionsSeriesIsVisibleProperty, value);
        }

        /// <summary>
        /// Defaults to Language.None until a binding supplies a value.
        /// </summary>
        public static readonly BindableProperty LanguageProperty = BindableProperty.Create(propertyName: nameof(Language), returnType: typeof(JalnoVel.Models.Enum.Language), declaringType: typeof(JalnoVel.Models.Enum.Language), defaultBindingMode: BindingMode.TwoWay, defaultValue: JalnoVel.Models.Enum.Language.None);
        public JalnoVel.Models.Enum.Language Language
        {
            get => (JalnoVel.Models.Enum.Language)GetValue(LanguageProperty);
            set => SetValue(LanguageProperty, value);
        }
    }
}
