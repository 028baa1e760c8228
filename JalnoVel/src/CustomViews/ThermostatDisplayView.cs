/*
 * The thermostat display of a ThermostatDisplayCell: a status line (disconnected, heating or
 * cooling), the ThermostatGaugeView, the humidity and the ModeSelector. Its bindable properties
 * are what the cell binds. Each is passed to the gauge or the mode selector through a binding: the
 * selected mode goes both ways with the mode selector (and one way to the gauge), the previous mode
 * and the last setpoint come back from them, and the setpoint goes both ways with the gauge. The
 * thermostat itself reaches both controls as the inherited binding context.
 */
using System.Windows.Input;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    /// <summary>
    /// Every binding to a child control names this view as its source, so the bindings follow this
    /// view's own properties whatever binding context the children inherit.
    /// </summary>
    public class ThermostatDisplayView : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Defaults to true, so an unbound view looks connected: an empty status line, a visible
        /// "0%" humidity and an enabled mode selector.
        /// </summary>
        public static readonly BindableProperty ThermoIceIsConnectedProperty =
            BindableProperty.Create(nameof(ThermoIceIsConnected), typeof(bool), typeof(ThermostatDisplayView), true);

        /// <summary>
        /// Two-way by default. A mode picked in the selector comes back here through the two-way
        /// binding in SetupUI and goes on to the cell's source, while the gauge only receives it.
        /// </summary>
        public static readonly BindableProperty ThermoIceModeSelectedProperty =
            BindableProperty.Create(nameof(ThermoIceModeSelected), typeof(ThermoIceMode), typeof(ThermostatDisplayView), ThermoIceMode.None, BindingMode.TwoWay);

        /// <summary>
        /// One-way-to-source: values only leave this view. The mode selector fills it through its
        /// binding in SetupUI, and the value is handed on to whatever the cell binds here.
        /// </summary>
        public static readonly BindableProperty LastThermoIceModeSelectedProperty =
            BindableProperty.Create(nameof(LastThermoIceModeSelected), typeof(ThermoIceMode), typeof(ThermostatDisplayView), ThermoIceMode.None, BindingMode.OneWayToSource);

        /// <summary>
        /// Handed to the mode selector one way; this view never runs it.
        /// </summary>
        public static readonly BindableProperty ThermoIceModeSelectedCommandProperty =
            BindableProperty.Create(nameof(ThermoIceModeSelectedCommand), typeof(ICommand), typeof(ThermostatDisplayView), null);

        public static readonly BindableProperty IsThermostatInManualModeProperty =
            BindableProperty.Create(nameof(IsThermostatInManualMode), typeof(bool), typeof(ThermostatDisplayView), false);

        /// <summary>
        /// Handed to the gauge one way; this view never runs it.
        /// </summary>
        public static readonly BindableProperty SetpointCommandProperty =
            BindableProperty.Create(nameof(SetpointCommand), typeof(ICommand), typeof(ThermostatDisplayView), null);

        /// <summary>
        /// Two-way both with the cell and with the gauge, so a setpoint changed on the gauge
        /// reaches the cell's source through this property.
        /// </summary>
        public static readonly BindableProperty SetpointProperty =
            BindableProperty.Create(nameof(Setpoint), typeof(decimal), typeof(ThermostatDisplayView), 0m, BindingMode.TwoWay);

        public static readonly BindableProperty CurrentSetpointProperty =
            BindableProperty.Create(nameof(CurrentSetpoint), typeof(decimal), typeof(ThermostatDisplayView), 0m, BindingMode.TwoWay);

        /// <summary>
        /// Like LastThermoIceModeSelected, written only from the gauge side and passed out to the
        /// cell's source.
        /// </summary>
        public static readonly BindableProperty LastSetpointProperty =
            BindableProperty.Create(nameof(LastSetpoint), typeof(decimal), typeof(ThermostatDisplayView), 0m, BindingMode.OneWayToSource);

        public static readonly BindableProperty IsSetpointForcedProperty =
            BindableProperty.Create(nameof(IsSetpointForced), typeof(bool), typeof(ThermostatDisplayView), false, BindingMode.TwoWay);

        public static readonly BindableProperty AutoThermoregulationProfileIntervalProperty =
            BindableProperty.Create(nameof(AutoThermoregulationProfileInterval), typeof(ThermoregulationProfileInterval), typeof(ThermostatDisplayView), null);

        /// <summary>
        /// Defaults to Celsius and is passed to the gauge.
        /// </summary>
        public static readonly BindableProperty TemperatureUnitMeasureProperty =
            BindableProperty.Create(nameof(TemperatureUnitMeasure), typeof(TemperatureUnitMeasure), typeof(ThermostatDisplayView), TemperatureUnitMeasure.Celsius);

        /// <summary>
        /// Nullable with a null default, and passed to the gauge unchanged.
        /// </summary>
        public static readonly BindableProperty ThermostatCoolHeatModeProperty =
            BindableProperty.Create(nameof(ThermostatCoolHeatMode), typeof(CoolHeatMode?), typeof(ThermostatDisplayView), null);

        /// <summary>
        /// A double, unlike the decimal humidity and setpoints, and only passed to the gauge one
        /// way.
        /// </summary>
        public static readonly BindableProperty ThermostatTemperatureProperty =
            BindableProperty.Create(nameof(ThermostatTemperature), typeof(double), typeof(ThermostatDisplayView), 0d);

        public static readonly BindableProperty ThermostatHumidityProperty =
            BindableProperty.Create(nameof(ThermostatHumidity), typeof(decimal), typeof(ThermostatDisplayView), 0m);

        /// <summary>
        /// Used both by the gauge and by the status line, where heating takes precedence over
        /// cooling.
        /// </summary>
        public static readonly BindableProperty ThermostatIsHeatingProperty =
            BindableProperty.Create(nameof(ThermostatIsHeating), typeof(bool), typeof(ThermostatDisplayView), false);

        public static readonly BindableProperty ThermostatIsCoolingProperty =
            BindableProperty.Create(nameof(ThermostatIsCooling), typeof(bool), typeof(ThermostatDisplayView), false);

        /// <summary>
        /// Used only for the arrow after the humidity. Humidifying wins if both this and
        /// dehumidifying are true.
        /// </summary>
        public static readonly BindableProperty ThermostatIsHumidifyingProperty =
            BindableProperty.Create(nameof(ThermostatIsHumidifying), typeof(bool), typeof(ThermostatDisplayView), false);

        public static readonly BindableProperty ThermostatIsDehumidifyingProperty =
            BindableProperty.Create(nameof(ThermostatIsDehumidifying), typeof(bool), typeof(ThermostatDisplayView), false);

        public bool ThermoIceIsConnected
        {
            get => (bool)GetValue(ThermoIceIsConnectedProperty);
            set => SetValue(ThermoIceIsConnectedProperty, value);
        }

        public ThermoIceMode ThermoIceModeSelected
        {
            get => (ThermoIceMode)GetValue(ThermoIceModeSelectedProperty);
            set => SetValue(ThermoIceModeSelectedProperty, value);
        }

        public ThermoIceMode LastThermoIceModeSelected
        {
            get => (ThermoIceMode)GetValue(LastThermoIceModeSelectedProperty);
            set => SetValue(LastThermoIceModeSelectedProperty, value);
        }

        public ICommand ThermoIceModeSelectedCommand
        {
            get => (ICommand)GetValue(ThermoIceModeSelectedCommandProperty);
            set => SetValue(ThermoIceModeSelectedCommandProperty, value);
        }

        public bool IsThermostatInManualMode
        {
            get => (bool)GetValue(IsThermostatInManualModeProperty);
            set => SetValue(IsThermostatInManualModeProperty, value);
        }

        public ICommand SetpointCommand
        {
            get => (ICommand)GetValue(SetpointCommandProperty);
            set => SetValue(SetpointCommandProperty, value);
        }

        public decimal Setpoint
        {
            get => (decimal)GetValue(SetpointProperty);
            set => SetValue(SetpointProperty, value);
        }

        public decimal CurrentSetpoint
        {
            get => (decimal)GetValue(CurrentSetpointProperty);
            set => SetValue(CurrentSetpointProperty, value);
        }

        public decimal LastSetpoint
        {
            get => (decimal)GetValue(LastSetpointProperty);
            set => SetValue(LastSetpointProperty, value);
        }

        public bool IsSetpointForced
        {
            get => (bool)GetValue(IsSetpointForcedProperty);
            set => SetValue(IsSetpointForcedProperty, value);
        }

        public ThermoregulationProfileInterval AutoThermoregulationProfileInterval
        {
            get => (ThermoregulationProfileInterval)GetValue(AutoThermoregulationProfileIntervalProperty);
            set => SetValue(AutoThermoregulationProfileIntervalProperty, value);
        }

        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get => (TemperatureUnitMeasure)GetValue(TemperatureUnitMeasureProperty);
            set => SetValue(TemperatureUnitMeasureProperty, value);
        }

        public CoolHeatMode? ThermostatCoolHeatMode
        {
            get => (CoolHeatMode?)GetValue(ThermostatCoolHeatModeProperty);
            set => SetValue(ThermostatCoolHeatModeProperty, value);
        }

        public double ThermostatTemperature
        {
            get => (double)GetValue(ThermostatTemperatureProperty);
            set => SetValue(ThermostatTemperatureProperty, value);
        }

        public decimal ThermostatHumidity
        {
            get => (decimal)GetValue(ThermostatHumidityProperty);
            set => SetValue(ThermostatHumidityProperty, value);
        }

        public bool ThermostatIsHeating
        {
            get => (bool)GetValue(ThermostatIsHeatingProperty);
            set => SetValue(ThermostatIsHeatingProperty, value);
        }

        public bool ThermostatIsCooling
        {
            get => (bool)GetValue(ThermostatIsCoolingProperty);
            set => SetValue(ThermostatIsCoolingProperty, value);
        }

        public bool ThermostatIsHumidifying
        {
            get => (bool)GetValue(ThermostatIsHumidifyingProperty);
            set => SetValue(ThermostatIsHumidifyingProperty, value);
        }

        public bool ThermostatIsDehumidifying
        {
            get => (bool)GetValue(ThermostatIsDehumidifyingProperty);
            set => SetValue(ThermostatIsDehumidifyingProperty, value);
        }

        #endregion

        /// <summary>
        /// Assigned only in SetupUI. The setter is private, but the gauge object itself is public,
        /// so outside code can reach it directly.
        /// </summary>
        public ThermostatGaugeView ThermostatGaugeView { get; private set; }

        private ModeSelector _modeSelector;
        /// <summary>
        /// Both labels are filled only by UpdateStatus, never through bindings.
        /// </summary>
        private Label _statusLabel;
        private Label _humidityLabel;

        public ThermostatDisplayView()
        {
            SetupUI();
        }

        /// <summary>
        /// Only the values shown in the two labels are handled here. Everything else reaches the
        /// gauge and the mode selector through the bindings made in SetupUI, so those changes need
        /// no work here.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ThermoIceIsConnectedProperty.PropertyName ||
                propertyName == ThermostatIsHeatingProperty.PropertyName ||
                propertyName == ThermostatIsCoolingProperty.PropertyName ||
                propertyName == ThermostatHumidityProperty.PropertyName ||
                propertyName == ThermostatIsHumidifyingProperty.PropertyName ||
                propertyName == ThermostatIsDehumidifyingProperty.PropertyName)
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// Builds the children in the order status, gauge, humidity, mode selector, binding each as
        /// it is made. Both labels must exist before UpdateStatus runs at the end.
        /// </summary>
        private void SetupUI()
        {
            _statusLabel = new Label
            {
                Style = UIConstants.SemiBold14TextStyle,
                HorizontalOptions = LayoutOptions.Center
            };

            ThermostatGaugeView = new ThermostatGaugeView
            {
                HorizontalOptions = LayoutOptions.Center
            };
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermoIceIsConnectedProperty, new Binding(nameof(ThermoIceIsConnected), BindingMode.OneWay, source: this));
            // The selected mode reaches the gauge one way only. Mode changes come back through the
            // mode selector's two-way binding, not from the gauge.
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermoIceModeProperty, new Binding(nameof(ThermoIceModeSelected), BindingMode.OneWay, source: this));
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.SetpointCommandProperty, new Binding(nameof(SetpointCommand), BindingMode.OneWay, source: this));
            // Two-way, so the gauge both shows the bound setpoint and sends its own changes back
            // to Setpoint.
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.SetpointProperty, new Binding(nameof(Setpoint), BindingMode.TwoWay, source: this));
            // Flows from the gauge into LastSetpoint; this view never sets it itself.
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.LastSetpointProperty, new Binding(nameof(LastSetpoint), BindingMode.OneWayToSource, source: this));
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.TemperatureUnitMeasureProperty, new Binding(nameof(TemperatureUnitMeasure), BindingMode.OneWay, source: this));
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermostatCoolHeatModeProperty, new Binding(nameof(ThermostatCoolHeatMode), BindingMode.OneWay, source: this));
            // The current temperature is shown only by the gauge; this view has no label for it.
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermostatTemperatureProperty, new Binding(nameof(ThermostatTemperature), BindingMode.OneWay, source: this));
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermostatIsHeatingProperty, new Binding(nameof(ThermostatIsHeating), BindingMode.OneWay, source: this));
            ThermostatGaugeView.SetBinding(ThermostatGaugeView.ThermostatIsCoolingProperty, new Binding(nameof(ThermostatIsCooling), BindingMode.OneWay, source: this));

            _humidityLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.Center
            };

            _modeSelector = new ModeSelector
            {
                HorizontalOptions = LayoutOptions.Center
            };
            // Two-way, so a mode chosen in the selector updates ThermoIceModeSelected, and a mode
            // set by the cell moves the selector.
            _modeSelector.SetBinding(ModeSelector.SelectedModeProperty, new Binding(nameof(ThermoIceModeSelected), BindingMode.TwoWay, source: this));
            // The selector's previous mode flows out one way into LastThermoIceModeSelected.
            _modeSelector.SetBinding(ModeSelector.LastSelectedModeProperty, new Binding(nameof(LastThermoIceModeSelected), BindingMode.OneWayToSource, source: this));
            _modeSelector.SetBinding(ModeSelector.SelectedModeCommandProperty, new Binding(nameof(ThermoIceModeSelectedCommand), BindingMode.OneWay, source: this));
            // A disconnected thermostat disables the mode selector. The gauge gets the connection
            // state through its own binding instead.
            _modeSelector.SetBinding(IsEnabledProperty, new Binding(nameof(ThermoIceIsConnected), BindingMode.OneWay, source: this));

            // One constant sets the spacing between the four rows, and the stack fills the height
            // it is given.
            Content = new StackLayout
            {
                Spacing = UIConstants.ThermostatDispaySpacing,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    _statusLabel,
                    ThermostatGaugeView,
                    _humidityLabel,
                    _modeSelector
                }
            };

            // Needed once at the start because properties left at their defaults never raise a
            // change, so the labels would otherwise stay empty.
            UpdateStatus();
        }

        /// <summary>
        /// The status checks run in order: disconnected first, then heating, then cooling. When
        /// connected with both heating and cooling true, the heating text shows; when connected and
        /// idle, the line is empty. The humidity uses the format "0", so 45.6 is shown as "46%".
        /// </summary>
        private void UpdateStatus()
        {
            _statusLabel.Text = !ThermoIceIsConnected ? AppLocalizations.thermostat_display_view_disconnected
                : ThermostatIsHeating ? AppLocalizations.thermostat_display_view_heating
                : ThermostatIsCooling ? AppLocalizations.thermostat_display_view_cooling
                : "";

            // An up arrow while humidifying and a down arrow while dehumidifying, for example
            // "45% ↑".
            _humidityLabel.Text = ThermostatHumidity.ToString("0") + "%"
                + (ThermostatIsHumidifying ? " \u2191" : ThermostatIsDehumidifying ? " \u2193" : "");
            // Only visibility follows the connection. The humidity text is still updated while
            // hidden, so it is current when the connection returns.
            _humidityLabel.IsVisible = ThermoIceIsConnected;
        }
    }
}
