/*
 * Shows one thermostat as a cell by hosting a ThermostatDisplayView and copying a Thermostat
 * model's state into bindable properties that the inner view is bound to. When the BindingContext
 * becomes a Thermostat, each property is first set from the model's current value and then kept
 * current by subscribing to the matching observable. Those subscriptions are collected in a list,
 * which is disposed on the next Thermostat context or when ThermostatPage sends its back message.
 * Gauge press, release and setpoint-label tap events are forwarded to command properties supplied
 * by the cell's owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Windows.Input;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages.ThermostatPages;
using MR.Gestures;
using Evdelia.Renderers;
using Xamarin.Forms;
using ThermoregulationProfileInterval = JalnoVel.Models.ThermoregulationProfileInterval;

namespace JalnoVel.Pages.Cells
{
    public class ThermostatDisplayCell : ExtendedContentView
    {
        /// <summary>
        /// Model currently shown, taken from BindingContext and cleared to null by the back
        /// message; the setpoint tap handler passes it as the command parameter.
        /// </summary>
        private Thermostat Thermostat { get; set; }

        #region Bindable Properties

        /// <summary>
        /// Every property in this region registers OneWayToSource as its default mode, so an
        /// outside binding that names no mode carries the cell's value out to its source. This one
        /// starts as true and stays true until a Thermostat context sets it.
        /// </summary>
        public static readonly BindableProperty ThermoIceIsConnectedProperty =
            BindableProperty.Create("ThermoIceIsConnected", typeof(bool), typeof(ThermostatDisplayCell), true,
            BindingMode.OneWayToSource);

        public bool ThermoIceIsConnected
        {
            get { return (bool)GetValue(ThermoIceIsConnectedProperty); }
            set { SetValue(ThermoIceIsConnectedProperty, value); }
        }

        /// <summary>
        /// A null model mode is stored as ThermoIceMode.None, both at first and on updates. The
        /// inner view binds this property TwoWay, so a selection made in the view is written back
        /// here.
        /// </summary>
        public static readonly BindableProperty ThermoIceModeSelectedProperty =
            BindableProperty.Create("ThermoIceModeSelected", typeof(ThermoIceMode), typeof(ThermostatDisplayCell), ThermoIceMode.None,
            BindingMode.OneWayToSource);

        public ThermoIceMode ThermoIceModeSelected
        {
            get { return (ThermoIceMode)GetValue(ThermoIceModeSelectedProperty); }
            set { SetValue(ThermoIceModeSelectedProperty, value); }
        }

        /// <summary>
        /// Filled from HvacPreviousModeBs, with null mapped to ThermoIceMode.None.
        /// </summary>
        public static readonly BindableProperty LastThermoIceModeSelectedProperty =
            BindableProperty.Create("LastThermoIceModeSelected", typeof(ThermoIceMode), typeof(ThermostatDisplayCell), ThermoIceMode.None,
            BindingMode.OneWayToSource);

        public ThermoIceMode LastThermoIceModeSelected
        {
            get { return (ThermoIceMode)GetValue(LastThermoIceModeSelectedProperty); }
            set { SetValue(LastThermoIceModeSelectedProperty, value); }
        }

        /// <summary>
        /// Never set by the cell itself; the owner supplies it, and it reaches the inner view
        /// through a Default-mode binding in SetupUI.
        /// </summary>
        public static readonly BindableProperty ThermoIceModeSelectedCommandProperty =
            BindableProperty.Create("ThermoIceModeSelectedCommand", typeof(ICommand), typeof(ThermostatDisplayCell), null, BindingMode.OneWayToSource);

        public ICommand ThermoIceModeSelectedCommand
        {
            get { return (ICommand)GetValue(ThermoIceModeSelectedCommandProperty); }
            set { SetValue(ThermoIceModeSelectedCommandProperty, value); }
        }

        public static readonly BindableProperty IsThermostatInManualModeProperty =
            BindableProperty.Create("IsThermostatInManualMode", typeof(bool), typeof(ThermostatDisplayCell), default(bool),
            BindingMode.OneWayToSource);

        public bool IsThermostatInManualMode
        {
            get { return (bool)GetValue(IsThermostatInManualModeProperty); }
            set { SetValue(IsThermostatInManualModeProperty, value); }
        }

        /// <summary>
        /// Not bound to the inner view; ThermostatGaugeViewOnDown runs it with a null parameter,
        /// and only if it is set and CanExecute(null) returns true.
        /// </summary>
        public static readonly BindableProperty ThermostatGaugeViewDownProperty =
            BindableProperty.Create("ThermostatGaugeViewDown", typeof(ICommand), typeof(ThermostatDisplayCell), null, BindingMode.OneWayToSource);

        public ICommand ThermostatGaugeViewDown
        {
            get { return (ICommand)GetValue(ThermostatGaugeViewDownProperty); }
            set { SetValue(ThermostatGaugeViewDownProperty, value); }
        }

        /// <summary>
        /// Run by ThermostatGaugeViewOnUp under the same null and CanExecute(null) checks as
        /// ThermostatGaugeViewDown.
        /// </summary>
        public static readonly BindableProperty ThermostatGaugeViewUpProperty =
            BindableProperty.Create("ThermostatGaugeViewUp", typeof(ICommand), typeof(ThermostatDisplayCell), null, BindingMode.OneWayToSource);

        public ICommand ThermostatGaugeViewUp
        {
            get { return (ICommand)GetValue(ThermostatGaugeViewUpProperty); }
            set { SetValue(ThermostatGaugeViewUpProperty, value); }
        }

        /// <summary>
        /// CanExecute is asked with null, but Execute receives the current Thermostat, which is
        /// null once the back message has arrived.
        /// </summary>
        public static readonly BindableProperty ThermostatGaugeSetpointTapProperty =
            BindableProperty.Create("ThermostatGaugeSetpointTap", typeof(ICommand), typeof(ThermostatDisplayCell), null, BindingMode.OneWayToSource);

        public ICommand ThermostatGaugeSetpointTap
        {
            get { return (ICommand)GetValue(ThermostatGaugeSetpointTapProperty); }
            set { SetValue(ThermostatGaugeSetpointTapProperty, value); }
        }

        /// <summary>
        /// Owner-supplied and passed through to the inner view's SetpointCommandProperty.
        /// </summary>
        public static readonly BindableProperty SetpointCommandProperty =
            BindableProperty.Create("SetpointCommand", typeof(ICommand), typeof(ThermostatDisplayCell), null, BindingMode.OneWayToSource);

        public ICommand SetpointCommand
        {
            get { return (ICommand)GetValue(SetpointCommandProperty);}
            set { SetValue(SetpointCommandProperty, value);}
        }

        /// <summary>
        /// Holds the model setpoint after ToDecimal with the "0.0" format. A null setpoint is first
        /// turned into its type's default by GetValueOrDefault.
        /// </summary>
        public static readonly BindableProperty SetpointProperty = BindableProperty.Create(nameof(Setpoint), typeof(decimal),
            typeof(ThermostatDisplayView), 0m,
            BindingMode.OneWayToSource);


        public decimal Setpoint
        {
            get => (decimal)GetValue(SetpointProperty);
            set => SetValue(SetpointProperty, value);
        }

        /// <summary>
        /// Starts from the model's Setpoint, not a separate current value, and afterwards follows
        /// CurrentSetpointObservable; until that emits, it equals Setpoint.
        /// </summary>
        public static readonly BindableProperty CurrentSetpointProperty =
            BindableProperty.Create(nameof(CurrentSetpoint), typeof(decimal), typeof(ThermostatDisplayView), default(decimal),
            BindingMode.OneWayToSource);

        public decimal CurrentSetpoint
        {
            get => (decimal)GetValue(CurrentSetpointProperty);
            set => SetValue(CurrentSetpointProperty, value);
        }

        /// <summary>
        /// Taken from LastSetpointBs as a double with no conversion.
        /// </summary>
        public static readonly BindableProperty LastSepointProperty = BindableProperty.Create(nameof(LastSepoint),
            typeof(double), typeof(ThermostatDisplayCell), 0.0, BindingMode.OneWayToSource);

        public double LastSepoint
        {
            get => (double) GetValue(LastSepointProperty);
            set => SetValue(LastSepointProperty, value);
        }

        public static readonly BindableProperty IsSetpointForcedProperty =
            BindableProperty.Create(nameof(IsSetpointForced), typeof(bool), typeof(ThermostatDisplayCell), false,
                BindingMode.OneWayToSource);

        public bool IsSetpointForced
        {
            get => (bool) GetValue(IsSetpointForcedProperty);
            set => SetValue(IsSetpointForcedProperty, value);
        }

        /// <summary>
        /// A null model temperature is stored as 0.0.
        /// </summary>
        public static readonly BindableProperty ThermostatTemperatureProperty =
            BindableProperty.Create(nameof(ThermostatTemperature), typeof(double), typeof(ThermostatDisplayCell), (double) 0,
                BindingMode.OneWayToSource);

        public double ThermostatTemperature
        {
            get => (double) GetValue(ThermostatTemperatureProperty);
            set => SetValue(ThermostatTemperatureProperty, value);
        }

        /// <summary>
        /// Nullable, unlike the other readings: a null CurrentHeatCool is stored as null rather
        /// than mapped to a default.
        /// </summary>
        public static readonly BindableProperty ThermostatCoolHeatModeProperty =
            BindableProperty.Create(nameof(ThermostatCoolHeatMode), typeof(CoolHeatMode?), typeof(ThermostatDisplayCell),
                null, BindingMode.OneWayToSource);

        public CoolHeatMode? ThermostatCoolHeatMode
        {
            get => (CoolHeatMode?) GetValue(ThermostatCoolHeatModeProperty);
            set => SetValue(ThermostatCoolHeatModeProperty, value);
        }

        /// <summary>
        /// A null model humidity is stored as 0.
        /// </summary>
        public static readonly BindableProperty ThermostatHumidityProperty = BindableProperty.Create(
            nameof(ThermostatHumidity), typeof(decimal),
            typeof(ThermostatDisplayCell), default(decimal),
            BindingMode.OneWayToSource);

        public decimal ThermostatHumidity
        {
            get => (decimal) GetValue(ThermostatHumidityProperty);
            set => SetValue(ThermostatHumidityProperty, value);
        }

        /// <summary>
        /// This and the three other activity flags below map a null model value to false, both at
        /// first and on every update.
        /// </summary>
        public static readonly BindableProperty ThermostatIsHeatingProperty = BindableProperty.Create(
            nameof(ThermostatIsHeating), typeof(bool), typeof(ThermostatDisplayCell), default(bool),
            BindingMode.OneWayToSource);

        public bool ThermostatIsHeating
        {
            get => (bool) GetValue(ThermostatIsHeatingProperty);
            set => SetValue(ThermostatIsHeatingProperty, value);
        }

        public static readonly BindableProperty ThermostatIsCoolingProperty = BindableProperty.Create(
            nameof(ThermostatIsCooling), typeof(bool), typeof(ThermostatDisplayCell), default(bool),
            BindingMode.OneWayToSource);

        public bool ThermostatIsCooling
        {
            get => (bool) GetValue(ThermostatIsCoolingProperty);
            set => SetValue(ThermostatIsCoolingProperty, value);
        }

        public static readonly BindableProperty ThermostatIsHumidifyingProperty = BindableProperty.Create(
            nameof(ThermostatIsHumidifying), typeof(bool), typeof(ThermostatDisplayCell), default(bool),
            BindingMode.OneWayToSource);

        public bool ThermostatIsHumidifying
        {
            get => (bool) GetValue(ThermostatIsHumidifyingProperty);
            set => SetValue(ThermostatIsHumidifyingProperty, value);
        }

        public static readonly BindableProperty ThermostatIsDehumidifyingProperty = BindableProperty.Create(
            nameof(ThermostatIsDehumidifying), typeof(bool), typeof(ThermostatDisplayCell), default(bool),
            BindingMode.OneWayToSource);

        public bool ThermostatIsDehumidifying
        {
            get => (bool) GetValue(ThermostatIsDehumidifyingProperty);
            set => SetValue(ThermostatIsDehumidifyingProperty, value);
        }

        /// <summary>
        /// Not filled from the Thermostat in OnBindingContextChanged; it stays Celsius unless
        /// assigned from outside the cell.
        /// </summary>
        public static readonly BindableProperty TemperatureUnitMeasureProperty = BindableProperty.Create(
            nameof(TemperatureUnitMeasure),
            typeof(TemperatureUnitMeasure), typeof(ThermostatDisplayCell), TemperatureUnitMeasure.Celsius,
            BindingMode.OneWayToSource);

        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get => (TemperatureUnitMeasure) GetValue(TemperatureUnitMeasureProperty);
            set => SetValue(TemperatureUnitMeasureProperty, value);
        }

        /// <summary>
        /// Copied from the model as is, with no null handling.
        /// </summary>
        public static readonly BindableProperty AutoThermoregulationProfileIntervalProperty =
            BindableProperty.Create(
                propertyName: nameof(AutoThermoregulationProfileInterval), 
                returnType: typeof(ThermoregulationProfileInterval),
                declaringType: typeof(ThermostatDisplayView), 
                defaultValue: default(ThermoregulationProfileInterval),
                defaultBindingMode: BindingMode.OneWayToSource);
        public ThermoregulationProfileInterval AutoThermoregulationProfileInterval
        {
            get { return (ThermoregulationProfileInterval)GetValue(AutoThermoregulationProfileIntervalProperty); }
            set { SetValue(AutoThermoregulationProfileIntervalProperty, value); }
        }
        
        #endregion


        /// <summary>
        /// Created once in SetupUI and used as this cell's Content; its gauge events are wired to
        /// the handlers below.
        /// </summary>
        private ThermostatDisplayView _thermostatDisplayView;

        /// <summary>
        /// Subscriptions to the current Thermostat's observables. OnBindingContextChanged replaces
        /// it with a new list each time a Thermostat arrives.
        /// </summary>
        private List<IDisposable> CompositeDisposable = new List<IDisposable>();

        /// <summary>
        /// SetupUI runs first so the inner view and its bindings exist before any binding context
        /// is applied.
        /// </summary>
        public ThermostatDisplayCell()
        {
            SetupUI();
            MessagingCenter.Subscribe<ThermostatPage>(this, UIConstants.ThermostatPageOnBack, (sender) =>
            {
                // Disposing stops model updates from reaching the cell's properties. The list is
                // not emptied here, so these entries are disposed again by the next Thermostat
                // context before the list is replaced.
                CompositeDisposable.ForEach(disposable => disposable.Dispose());
                Thermostat = null;
            });
        }

        /// <summary>
        /// Lets the page force this cell to be measured and laid out again, for example after its
        /// content has changed size.
        /// </summary>
        public void RefreshLayout()
        {
            InvalidateLayout();
        }

        /// <summary>
        /// Rebinds the cell to a new model: old subscriptions are disposed, then each property is
        /// set from the model and subscribed to its observable. The assignments flow into the inner
        /// view through the bindings made in SetupUI.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context, including null, changes nothing: the previous Thermostat and its
            // subscriptions stay active.
            if (BindingContext is Thermostat)
            {
                //Clear previus subscriptions
                if(CompositeDisposable != null)
                    CompositeDisposable.ForEach(disposable => disposable.Dispose());
                // A fresh list, so entries that were just disposed are not kept alongside the new
                // subscriptions.
                CompositeDisposable = new List<IDisposable>();
                
                Thermostat = (Thermostat) BindingContext;
                
                // Each property is assigned before its subscription so it has a value without
                // waiting for the observable to emit.
                ThermoIceIsConnected = Thermostat.IsConnected;
                CompositeDisposable.Add(Thermostat.IsConnectedBS.Subscribe(value => ThermoIceIsConnected = value));
                
                IsThermostatInManualMode = Thermostat.IsThermostatInManualMode;
                CompositeDisposable.Add(Thermostat.IsThermostatInManualModeObservable.Subscribe(value => IsThermostatInManualMode = value));
                
                // For example, a model Mode of null gives ThermoIceMode.None here.
                ThermoIceModeSelected = Thermostat.Mode ?? ThermoIceMode.None;
                CompositeDisposable.Add(Thermostat.ModeObservable.Subscribe(value => ThermoIceModeSelected = value ?? ThermoIceMode.None));

                // Read from the Value of HvacPreviousModeBs itself rather than from a separate
                // model property.
                LastThermoIceModeSelected = Thermostat.HvacPreviousModeBs.Value ?? ThermoIceMode.None;
                CompositeDisposable.Add(Thermostat.HvacPreviousModeBs.Subscribe(value => LastThermoIceModeSelected = value ?? ThermoIceMode.None));

                // A setpoint of null becomes the default through GetValueOrDefault and is then
                // passed to ToDecimal with "0.0".
                Setpoint =  Thermostat.Setpoint.GetValueOrDefault().ToDecimal("0.0");
                CompositeDisposable.Add(Thermostat.SetpointObservable.Subscribe(value =>
                {
                    Setpoint = value.ToDecimal("0.0");
                }));

                LastSepoint = Thermostat.LastSetpointBs.Value; 
                CompositeDisposable.Add(Thermostat.LastSetpointBs.Subscribe(value => LastSepoint = value));
                
                // Seeded from Setpoint on purpose or not, this gives CurrentSetpoint the same
                // start value as Setpoint; only CurrentSetpointObservable can make them differ.
                CurrentSetpoint = Thermostat.Setpoint.GetValueOrDefault().ToDecimal("0.0");
                CompositeDisposable.Add(Thermostat.CurrentSetpointObservable.Subscribe(value =>
                {
                    CurrentSetpoint = value.ToDecimal("0.0");
                }));

                IsSetpointForced = Thermostat.IsSetpointForced;
                CompositeDisposable.Add(Thermostat.IsSetpointForcedObservable.Subscribe(value => IsSetpointForced = value));

                // For example, a null Temperature gives 0.0, and later updates are copied without
                // conversion.
                ThermostatTemperature = Thermostat.Temperature.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.TemperatureObservable.Subscribe(value => ThermostatTemperature = value));


                ThermostatCoolHeatMode = Thermostat.CurrentHeatCool;
                CompositeDisposable.Add(Thermostat.CurrentHeatCoolObservable.Subscribe(value => ThermostatCoolHeatMode = value));

                // For example, a HeatOnOff of null gives false; true and false pass through
                // unchanged.
                ThermostatIsHeating = Thermostat.HeatOnOff.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.HeatOnOffObservable.Subscribe(value => ThermostatIsHeating = value.GetValueOrDefault()));

                ThermostatIsCooling = Thermostat.CoolOnOff.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.CoolOnOffObservable.Subscribe(value => ThermostatIsCooling = value.GetValueOrDefault()));
                
                ThermostatHumidity = Thermostat.Humidity.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.HumidityObservable.Subscribe(value => ThermostatHumidity = value.GetValueOrDefault()));
                
                ThermostatIsHumidifying = Thermostat.HumidifierOnOff.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.HumidifierOnOffObservable.Subscribe(value => ThermostatIsHumidifying = value.GetValueOrDefault()));
                
                ThermostatIsDehumidifying = Thermostat.DehumidifierOnOff.GetValueOrDefault();
                CompositeDisposable.Add(Thermostat.DehumidifierOnOffObservable.Subscribe(value => ThermostatIsDehumidifying = value.GetValueOrDefault()));

                AutoThermoregulationProfileInterval = Thermostat.AutoThermoregulationProfileInterval;
                CompositeDisposable.Add(Thermostat.AutoThermoregulationProfileIntervalObservable.Subscribe(value => AutoThermoregulationProfileInterval = value));
            }
        }

        #region Setups

        /// <summary>
        /// Builds the inner view, wires its gauge events to the command handlers and binds each of
        /// its properties to this cell's property of the same meaning, using this cell as the
        /// binding source.
        /// </summary>
        private void SetupUI()
        {
            _thermostatDisplayView = new ThermostatDisplayView();
            
            // Down, Up and the setpoint-label tap are handled here instead of through bindings, so
            // their commands are run by this cell.
            _thermostatDisplayView.ThermostatGaugeView.Down += ThermostatGaugeViewOnDown;
            _thermostatDisplayView.ThermostatGaugeView.Up += ThermostatGaugeViewOnUp;
            _thermostatDisplayView.ThermostatGaugeView.SetpointLabel.Tapped += ThermostatGaugeOnSetpointTap;

            // OneWay: only the cell's connection flag flows into the view.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermoIceIsConnectedProperty, new Binding(nameof(ThermoIceIsConnected), BindingMode.OneWay, source: this));
            // TwoWay: the mode flows into the view, and a mode changed in the view is written back
            // to ThermoIceModeSelected.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermoIceModeSelectedProperty, new Binding(nameof(ThermoIceModeSelected), BindingMode.TwoWay, source: this));
            // OneWayToSource: values flow only from the view's property into the cell, so what
            // OnBindingContextChanged writes to LastThermoIceModeSelected does not travel into the
            // view through this binding.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.LastThermoIceModeSelectedProperty,
                new Binding(nameof(LastThermoIceModeSelected), BindingMode.OneWayToSource, source: this));
            // Default takes the mode registered on the ThermostatDisplayView property, so the
            // direction of this and the other Default bindings depends on that declaration.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermoIceModeSelectedCommandProperty, new Binding(nameof(ThermoIceModeSelectedCommand), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.IsThermostatInManualModeProperty, new Binding(nameof(IsThermostatInManualMode), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.SetpointCommandProperty, new Binding(nameof(SetpointCommand), BindingMode.Default, source: this));
            
            //Gauge
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.SetpointProperty, new Binding(nameof(Setpoint), BindingMode.TwoWay, source: this));
            // TwoWay, like Setpoint and IsSetpointForced: changes made in the view are written
            // back to the cell, and model updates still flow into the view.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.CurrentSetpointProperty, new Binding(nameof(CurrentSetpoint), BindingMode.TwoWay, source: this));
            // OneWayToSource: the view's last setpoint is pushed into LastSepoint, while values
            // taken from the model do not travel into the view through this binding.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.LastSetpointProperty, new Binding(nameof(LastSepoint), BindingMode.OneWayToSource, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.IsSetpointForcedProperty, new Binding(nameof(IsSetpointForced), BindingMode.TwoWay, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatTemperatureProperty, new Binding(nameof(ThermostatTemperature), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatCoolHeatModeProperty, new Binding(nameof(ThermostatCoolHeatMode), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatIsHeatingProperty, new Binding(nameof(ThermostatIsHeating), BindingMode.Default, source: this));    
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatIsCoolingProperty, new Binding(nameof(ThermostatIsCooling), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatHumidityProperty, new Binding(nameof(ThermostatHumidity), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatIsHumidifyingProperty, new Binding(nameof(ThermostatIsHumidifying), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.ThermostatIsDehumidifyingProperty, new Binding(nameof(ThermostatIsDehumidifying), BindingMode.Default, source: this));
            // Passes on whatever unit the cell holds, which is Celsius unless set from outside.
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.TemperatureUnitMeasureProperty, new Binding(nameof(TemperatureUnitMeasure), BindingMode.Default, source: this));
            _thermostatDisplayView.SetBinding(ThermostatDisplayView.AutoThermoregulationProfileIntervalProperty, new Binding(nameof(AutoThermoregulationProfileInterval), BindingMode.Default, source: this));
            

            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;

            // Uses the shared default radius so this cell has the same rounded corners as other
            // cells that use it.
            CornerRadius = UIConstants.DefaultCornerRadius;
            
            // The inner view becomes the only content, so all drawing and touch handling happen
            // inside it.
            Content = _thermostatDisplayView;
        }

        #endregion



        #region Events

        /// <summary>
        /// The event arguments are ignored; the handler does nothing if no command is set or
        /// CanExecute(null) returns false.
        /// </summary>
        private void ThermostatGaugeViewOnDown(object sender, DownUpEventArgs e)
        {
            if (ThermostatGaugeViewDown != null && ThermostatGaugeViewDown.CanExecute(null))
            {
                ThermostatGaugeViewDown.Execute(null);
            }
        }

        /// <summary>
        /// Same checks as the Down handler, for the release event.
        /// </summary>
        private void ThermostatGaugeViewOnUp(object sender, DownUpEventArgs e)
        {
            if (ThermostatGaugeViewUp != null && ThermostatGaugeViewUp.CanExecute(null))
            {
                ThermostatGaugeViewUp.Execute(null);
            }
        }

        /// <summary>
        /// Forwards the setpoint-label tap to the owner's command, under the same null and
        /// CanExecute checks.
        /// </summary>
        private void ThermostatGaugeOnSetpointTap(object sender, TapEventArgs e)
        {
            if (ThermostatGaugeSetpointTap != null && ThermostatGaugeSetpointTap.CanExecute(null))
            {
                // Passes the model rather than null so the command knows which thermostat was
                // tapped.
                ThermostatGaugeSetpointTap.Execute(Thermostat);
            }
        }

        #endregion

    }
}
