/*
 * Draws a thermostat dial with SkiaSharp and lets the user move its setpoint by panning the dial
 * or tapping two step images, then reports the result through SetpointCommand. Bindable properties
 * feed in the mode, temperature, setpoint, unit, heating state and connection. OnPropertyChanged
 * reacts to each of them by refreshing labels and icons and the angles and paints that
 * CanvasViewOnPaintSurface reads. Temperatures map to canvas angles between 190 and 350 degrees at
 * _stepAngleTemp degrees per unit. Zoomed out, that scale covers the whole Celsius range; zoomed
 * in, it covers a window of _zoomInSlices centred between temperature and setpoint. Each user
 * change updates the bound Thermostat at once, but the command runs only after a three-second
 * throttle, and AllowsDataUpdate drops incoming Setpoint values while a touch or pan is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.PageModels.ThermostatPageModels;
using Lottie.Forms;
using MR.Gestures;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Evdelia.Renderers;
using Xamarin.Forms;
using AbsoluteLayout = Xamarin.Forms.AbsoluteLayout;
using StackLayout = Xamarin.Forms.StackLayout;
using Image = Xamarin.Forms.Image;
using Label = MR.Gestures.Label;

namespace JalnoVel.CustomViews
{
    public class ThermostatGaugeView : MR.Gestures.ContentView
    {
        #region Properties

        /// <summary>
        /// Two-way nullable zoom flag. Most readers call GetValueOrDefault, so null behaves as
        /// zoomed out, while ShowOffMode treats null as zoomed in for the dot fade. Setting it runs
        /// the ZoomIn branch of OnPropertyChanged, which recomputes _stepAngleTemp.
        /// </summary>
        private static readonly BindableProperty ZoomInProperty =
            BindableProperty.Create("ZoomIn", typeof(bool?), typeof(ThermostatGaugeView), null,
                BindingMode.TwoWay);

        public bool? ZoomIn
        {
            get => (bool?) GetValue(ZoomInProperty);
            set => SetValue(ZoomInProperty, value);
        }
        
        /// <summary>
        /// Operating mode from the binding. Its branch reloads the thermostat's setpoint for the
        /// mode, picks the zoom level and decides whether the dial is shown as off.
        /// </summary>
        public static readonly BindableProperty ThermoIceModeProperty = 
            BindableProperty.Create("ThermoIceMode", typeof(ThermoIceMode), typeof(ThermostatGaugeView), ThermoIceMode.None, 
                BindingMode.TwoWay);

        public ThermoIceMode ThermoIceMode
        {
            get => (ThermoIceMode) GetValue(ThermoIceModeProperty);
            set => SetValue(ThermoIceModeProperty, value);
        }

        /// <summary>
        /// Executed with a ThermoIceSetpointParameters value once the throttled setpoint stream
        /// settles. Assigning it rebuilds that throttled subscription.
        /// </summary>
        public static readonly BindableProperty SetpointCommandProperty = BindableProperty.Create("SetpointCommand", typeof(ICommand),
            typeof(ThermostatGaugeView), null, BindingMode.TwoWay);

        public ICommand SetpointCommand
        {
            get => (ICommand) GetValue(SetpointCommandProperty);
            set => SetValue(SetpointCommandProperty, value);
        }

        /// <summary>
        /// Written both from outside and by the throttled subscription. Its branch copies the value
        /// into the Thermostat only while AllowsDataUpdate is true.
        /// </summary>
        public static readonly BindableProperty SetpointProperty = BindableProperty.Create("Setpoint", typeof(decimal),
            typeof(ThermostatGaugeView), decimal.Zero, BindingMode.TwoWay);

        public decimal Setpoint
        {
            get => (decimal) GetValue(SetpointProperty);
            set => SetValue(SetpointProperty, value);
        }
        
        /// <summary>
        /// Set to the value _lastSetpoint holds just before each throttled commit, so it carries
        /// the previous commit's setpoint, which is zero before the first.
        /// </summary>
        public static readonly BindableProperty LastSetpointProperty = BindableProperty.Create("LastSetpoint", typeof(decimal),
            typeof(ThermostatGaugeView), decimal.Zero, BindingMode.TwoWay);

        public decimal LastSetpoint
        {
            get => (decimal) GetValue(LastSetpointProperty);
            set => SetValue(LastSetpointProperty, value);
        }

        /// <summary>
        /// Measured temperature in Celsius. Each change redraws the label and the arc, and the zoom
        /// level is re-picked at most once per measure pass.
        /// </summary>
        public static readonly BindableProperty ThermostatTemperatureProperty =
            BindableProperty.Create("ThermostatTemperature", typeof(double), typeof(ThermostatGaugeView),
                0d, BindingMode.TwoWay);

        public double ThermostatTemperature
        {
            get => (double) GetValue(ThermostatTemperatureProperty);
            set => SetValue(ThermostatTemperatureProperty, value);
        }

        public static readonly BindableProperty ThermostatCoolHeatModeProperty =
            BindableProperty.Create("ThermostatCoolHeatMode", typeof(CoolHeatMode?), typeof(ThermostatGaugeView),
                null, BindingMode.TwoWay);

        public CoolHeatMode? ThermostatCoolHeatMode
        {
            get => (CoolHeatMode?) GetValue(ThermostatCoolHeatModeProperty);
            set => SetValue(ThermostatCoolHeatModeProperty, value);
        }

        public static readonly BindableProperty ThermostatIsHeatingProperty =
            BindableProperty.Create("ThermostatIsHeating", typeof(bool), typeof(ThermostatGaugeView),
                false, BindingMode.TwoWay);

        public bool ThermostatIsHeating
        {
            get => (bool) GetValue(ThermostatIsHeatingProperty);
            set => SetValue(ThermostatIsHeatingProperty, value);
        }

        public static readonly BindableProperty ThermostatIsCoolingProperty =
            BindableProperty.Create("ThermostatIsCooling", typeof(bool), typeof(ThermostatGaugeView),
                false, BindingMode.TwoWay);

        public bool ThermostatIsCooling
        {
            get => (bool) GetValue(ThermostatIsCoolingProperty);
            set => SetValue(ThermostatIsCoolingProperty, value);
        }

        /// <summary>
        /// Display unit only. Angles and stored setpoints stay in Celsius; this property changes
        /// the converted labels and the zoom-in slice count.
        /// </summary>
        public static readonly BindableProperty TemperatureUnitMeasureProperty =
            BindableProperty.Create("TemperatureUnitMeasure", typeof(TemperatureUnitMeasure), typeof(ThermostatGaugeView),
                TemperatureUnitMeasure.Celsius, BindingMode.TwoWay);

        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get => (TemperatureUnitMeasure)GetValue(TemperatureUnitMeasureProperty);
            set => SetValue(TemperatureUnitMeasureProperty, value);
        }

        /// <summary>
        /// Defaults to true. While false, most branches of OnPropertyChanged skip their work and
        /// the dial is shown as off.
        /// </summary>
        public static readonly BindableProperty ThermoIceIsConnectedProperty =
            BindableProperty.Create("ThermoIceIsConnected", typeof(bool), typeof(ThermostatGaugeView), true,
                BindingMode.TwoWay);

        public bool ThermoIceIsConnected
        {
            get => (bool)GetValue(ThermoIceIsConnectedProperty);
            set => SetValue(ThermoIceIsConnectedProperty, value);
        }

        #endregion

        #region Fields

        /// <summary>
        /// _minTemp is the Celsius value drawn at 190 degrees when zoomed out, and _zoomOutSlices
        /// is the Celsius span from minimum to maximum spread over 158 degrees.
        /// </summary>
        private readonly int _minTemp;
        private readonly int _zoomOutSlices;
        /// <summary>
        /// Static, so a unit change on any instance sets the zoom-in window width for every gauge:
        /// 12 units in Celsius and 22 otherwise.
        /// </summary>
        private static int _zoomInSlices = 12;

        /// <summary>
        /// Gesture host: pan events on it drive UpdateGauge, and ShowOffMode attaches or detaches
        /// them.
        /// </summary>
        private MR.Gestures.AbsoluteLayout _mainLayout;
        private SKCanvasView _canvasView;
        private ExtendedContentView _zoomInImageContent;
        private ExtendedContentView _zoomOutImageContent;
        private TintedImage _zoomInImage;
        private TintedImage _zoomOutImage;
        private TintedImage _decreseSetpointImage;
        private TintedImage _increseSetpointImage;
        private AnimationView _functionalityArrowView;
        private TemperatureLabelView _temperatureView;
        private Image _setpointModeImage;
        private Image _setpointModeBigImage;
        public Label SetpointLabel;
        
        /// <summary>
        /// Canvas edge in layout units: 280 on small displays and 300 otherwise. The circle and dot
        /// rectangles are inset from this edge.
        /// </summary>
        private readonly int CanvasSize = DependencyService.Get<IDisplayHelper>().IsSmallDisplay()
            ? 280
            : 300;

        /// <summary>
        /// Lets CreateInitialArc pick the zoom level only once; OnMeasure and ShowOffMode(true)
        /// clear it so the level is picked again.
        /// </summary>
        private bool _zoomIsSet;
        /// <summary>
        /// False while a finger is down or a pan runs, so bound Setpoint changes can't overwrite
        /// the value being dragged.
        /// </summary>
        public bool AllowsDataUpdate = true;
        /// <summary>
        /// Mirrors the last ShowOffMode call and keeps UpdateArcColor transparent while off.
        /// </summary>
        private bool _isOff = false;

        /// <summary>
        /// Start and sweep, in canvas degrees, of the dotted arc that marks the allowed HVAC
        /// setpoint range. The defaults draw a full circle until SetDotsHvacRangeForSlave runs.
        /// </summary>
        private float _dotsSweepAngle = 360f;
        private float _dotsStartAngle = 0f;
        /// <summary>
        /// Bound Thermostat, which is cleared by the page-back message. Most paths test it for null
        /// before using it.
        /// </summary>
        private Thermostat _thermostat;

        private TemperatureUnitMeasure _temperatureUnitMeasure;
        /// <summary>
        /// Value committed by the previous throttled emission; it is what LastSetpoint receives.
        /// </summary>
        private decimal _lastSetpoint;

        /// <summary>
        /// Coloured arc from temperature to setpoint. The start is the temperature position and
        /// start plus sweep is where the setpoint dot is drawn.
        /// </summary>
        private float _setpointSweepAngle;
        private float _setpointStartAngle;
        /// <summary>
        /// Blends the two dot paints: 1 shows the zoomed-out dots, 0 the zoomed-in ones, and -1
        /// (set in off mode) hides both.
        /// </summary>
        private double _dotsPathTransparency;
        /// <summary>
        /// Sum of zoomed-in drag angles, half of which RotateGaugeToCenter turns back.
        /// </summary>
        private double _totalDistanceAngle;
        /// <summary>
        /// Degrees per temperature unit, recomputed whenever ZoomIn changes.
        /// </summary>
        private float _stepAngleTemp;
        /// <summary>
        /// Scales layout units to surface pixels by the display scale factor.
        /// </summary>
        private SKMatrix _matrix;

        private readonly float displayScale = DependencyService.Get<IDisplayHelper>().GetScaleFactor();
        /// <summary>
        /// White ring drawn under everything. ShowOffMode(true) dims it to half alpha.
        /// </summary>
        private readonly SKPaint baselineArcPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 1,
            Color = SKColors.White
        };
        /// <summary>
        /// Paint for the coloured arc. UpdateArcColor switches it between the heat colour, the cool
        /// colour and transparent.
        /// </summary>
        private readonly SKPaint setpointArcRangePaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 6,
            Color = UIConstants.HeatColor.ToSKColor()
        };
        private readonly SKPaint smallCircleDot = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColors.White
        };
        /// <summary>
        /// The dash effect turns the arc into dots: a 0.5-long dash, then a gap, with round caps.
        /// The zoom-out and zoom-in paints differ only in gap length and alpha.
        /// </summary>
        private readonly SKPaint _zoomOutDotsPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 1,
            StrokeCap = SKStrokeCap.Round,
            PathEffect = SKPathEffect.CreateDash(new float[] { 0.5f, 158f / 36 * 2.21f }, 0.5f + 158f / 36 * 2.21f)
        };
        /// <summary>
        /// Gap length comes from _zoomInSlices as it stands when this instance is created.
        /// </summary>
        private readonly SKPaint _zoomInDotsPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            StrokeWidth = 1,
            StrokeCap = SKStrokeCap.Round,
            PathEffect = SKPathEffect.CreateDash(new float[] { 0.5f, 158f / _zoomInSlices * 2.21f }, 0.5f + 158f / _zoomInSlices * 2.21f)
        };
        /// <summary>
        /// The setpoint marker is this coloured fill of radius 6 drawn over the white ring below,
        /// which has radius 7.
        /// </summary>
        private readonly SKPaint _circleDot = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = UIConstants.HeatColor.ToSKColor()
        };
        private readonly SKPaint _strokeDot = new SKPaint
        {
            Style = SKPaintStyle.Stroke,
            Color = SKColors.White,
            StrokeWidth = 3
        };
        
        /// <summary>
        /// Used by RotateGaugeToCenter and built with UIConstants.LongAnimationTime as its delay.
        /// </summary>
        private readonly DelayedMethodCaller _updateGaugeViewCaller = new DelayedMethodCaller((int)UIConstants.LongAnimationTime);
        
        /// <summary>
        /// Each step tap and each pan end pushes the Celsius setpoint here. The subscription made
        /// in the SetpointCommand branch throttles it.
        /// </summary>
        private readonly Subject<double> SetpointChangedSubject = new Subject<double>();
        private IDisposable _setpointSubscription;

        #endregion

        #region Constructor

        public ThermostatGaugeView()
        {
            // Zoomed out, the whole Celsius range spans 158 degrees, so _stepAngleTemp there is
            // 158 / _zoomOutSlices.
            _minTemp = UIConstants.MinTemperatureCelsius;
            _zoomOutSlices = UIConstants.MaxTemperatureCelsius - _minTemp;

            // Builds every child view; the property handlers below dereference them.
            SetupUI();

            // Leaving the thermostat page drops the reference, and the handlers that check
            // _thermostat for null then skip their work.
            MessagingCenter.Subscribe<ThermostatPage>(this, UIConstants.ThermostatPageOnBack,
                (sender) => { _thermostat = null; });
        }

        #endregion
        
        #region Overridden Methods
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Only a Thermostat context replaces _thermostat; any other context leaves the
            // previous one in place.
            if (BindingContext is Thermostat thermostat)
            {
                _thermostat = thermostat;
            }
          
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Clearing _zoomIsSet lets the next temperature update pick the zoom level again after
            // a new measure.
            _zoomIsSet = false;
            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        #endregion

        #region Events

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null && propertyName.Equals(ThermoIceModeProperty.PropertyName))
            {
                if (ThermoIceIsConnected)
                {
                    if (ThermoIceMode.Equals(ThermoIceMode.Auto))
                    {
                        // In Auto mode, touches are ignored for one second and then re-enabled on
                        // the main thread.
                        InputTransparent = true;

                        Task.Run(async () =>
                        {
                            await Task.Delay(1000);
                            Device.BeginInvokeOnMainThread(() => InputTransparent = false);
                        });
                    }
                    
                    // Decides between off and active display before the setpoint is reloaded
                    // below.
                    ShowOffIfAuto();

                    // Manual mode takes the stored manual setpoint when there is one. Other
                    // non-Auto modes take the HVAC setpoint for that mode, in Celsius.
                    if (_thermostat != null && !ThermoIceMode.Equals(ThermoIceMode.Auto))
                    {
                        if (ThermoIceMode.Equals(ThermoIceMode.Manual))
                        {
                            if (_thermostat.ManualSetpoint.HasValue)
                            {
                                _thermostat.SetpointNotNull = _thermostat.ManualSetpoint ?? 99.9;
                            }
                        }
                        else
                        {
                            _thermostat.SetpointNotNull = _thermostat.CurrentHvacSetpoint(TemperatureUnitMeasure.Celsius, ThermoIceMode)
                                .ToFloat();
                        }

                        // Zooms in when the temperature–setpoint gap fits in the window: 20 and 27
                        // give 7 ≤ 12 in Celsius. If the value changes, setting ZoomIn re-enters
                        // this method and updates _stepAngleTemp before ShowToZoomIn below.
                        ZoomIn = GetAbsoluteTemperaturesDifference() <= _zoomInSlices;
                    }

                    // In off mode the layout left by ShowOffMode stays as it is, so the arc and
                    // dot range are rebuilt only for other modes.
                    if (!ThermoIceMode.Equals(ThermoIceMode.Off))
                    {
                        ShowToZoomIn(ZoomIn.GetValueOrDefault());
                        SetDotsHvacRangeForSlave(ThermoIceMode);
                    }
                }
            }
            
            if (propertyName != null && propertyName.Equals(ZoomInProperty.PropertyName))
            {
                // Degrees per unit across the 158-degree face; for example, zoomed in with 12
                // slices gives about 13.17. The dot range depends on it, so it is redrawn at once.
                _stepAngleTemp = 158f / (ZoomIn.GetValueOrDefault() ? _zoomInSlices : _zoomOutSlices);
                SetDotsHvacRangeForSlave(ThermoIceMode);
            }

            if (propertyName != null && propertyName.Equals(ThermostatTemperatureProperty.PropertyName))
            {
                // View work is queued to the main thread. The arc is rebuilt with updateZoomIsSet
                // true, so the zoom level may be re-picked once per measure pass.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (_thermostat != null && ThermoIceIsConnected)
                    {
                        UpdateTemperatureInView();
                        if (!ThermoIceMode.Equals(ThermoIceMode.Off))
                        {
                            CreateInitialArc(true);
                        }
                    }
                });
            }
            
            if (propertyName != null && propertyName.Equals(SetpointProperty.PropertyName))
            {
                // Setpoint can be written by the throttled subscription off the UI thread, so this
                // update is queued to the main thread. During a touch or pan the incoming value is
                // dropped.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (_thermostat != null && AllowsDataUpdate && ThermoIceIsConnected)
                    {
                        _thermostat.Setpoint = Setpoint.ToDouble();
                        _thermostat.SetpointNotNull = Setpoint.ToDouble();
                        
                        if (!ThermoIceMode.Equals(ThermoIceMode.Off))
                        {
                            CreateInitialArc(false);
                        }
                    }
                });
            }
            
            if (propertyName != null && propertyName.Equals(SetpointCommandProperty.PropertyName))
            {
                // Disposing the previous subscription leaves a single throttled pipeline for the
                // current command.
                _setpointSubscription?.Dispose();
                // Throttle emits only after three seconds without another push, so a burst of taps
                // or one pan ends in a single command. The callback runs on Scheduler.Default, not
                // on the UI thread.
                _setpointSubscription = SetpointChangedSubject
                    .Throttle(TimeSpan.FromSeconds(3), Scheduler.Default)
                    .Subscribe(setpoint =>
                    {
                        if (ThermoIceIsConnected)
                        {
                            // LastSetpoint takes the previously committed value before
                            // _lastSetpoint is overwritten. For example, committing 21.5 after 21
                            // sets LastSetpoint to 21.
                            LastSetpoint = _lastSetpoint;
                            // Rounded to two decimals. Setting Setpoint re-enters the Setpoint
                            // branch, which queues the thermostat update to the main thread.
                            var result = Math.Round(setpoint, 2);
                            Setpoint = result.ToDecimal();
                            _lastSetpoint = Setpoint;

                            var new_value = new
                                ThermostatPageModel.ThermoIceSetpointParameters
                                {
                                    Thermostat = _thermostat,
                                    Setpoint = Setpoint
                                };
                            
                            // The command runs only when it exists and its CanExecute accepts
                            // these parameters.
                            if (SetpointCommand != null && SetpointCommand.CanExecute(new_value))
                            {
                                SetpointCommand.Execute(new_value);
                            }
                        }
                    });
            }

            if (propertyName != null && propertyName.Equals(ThermostatCoolHeatModeProperty.PropertyName))
            {
                // A null mode, or any mode other than Heat, picks the cool icons.
                _setpointModeBigImage.Source = ThermostatCoolHeatMode.Equals(CoolHeatMode.Heat)
                    ? UIConstants.HeatModeBigIcon
                    : UIConstants.CoolModeBigIcon;

                _setpointModeImage.Source = ThermostatCoolHeatMode.Equals(CoolHeatMode.Heat)
                    ? UIConstants.HeatModeIcon
                    : UIConstants.CoolModeIcon;

                // The dot range and arc colour follow the new mode.
                SetDotsHvacRangeForSlave(ThermoIceMode);
                UpdateArcColor();
            }

            if (propertyName != null && propertyName.Equals(ThermostatIsHeatingProperty.PropertyName))
            {
                if (ThermoIceIsConnected)
                {
                    // The arrow stays visible while either flag is true. The animation changes
                    // only when the flag that just changed became true.
                    _functionalityArrowView.IsVisible = ThermostatIsHeating || ThermostatIsCooling;
                    if (ThermostatIsHeating)
                    {
                        _functionalityArrowView.Animation = UIConstants.HeatingAnimation;
                    }
                }
            }
            
            if (propertyName != null && propertyName.Equals(ThermostatIsCoolingProperty.PropertyName))
            {
                if (ThermoIceIsConnected)
                {
                    _functionalityArrowView.IsVisible = ThermostatIsCooling || ThermostatIsHeating;
                    if (ThermostatIsCooling)
                    {
                        _functionalityArrowView.Animation = UIConstants.CoolingAnimation;
                    }
                }
            }
            
            if (propertyName != null && propertyName.Equals(TemperatureUnitMeasureProperty.PropertyName))
            {
                // Cached unit used by every later label conversion.
                _temperatureUnitMeasure = TemperatureUnitMeasure;

                if (_thermostat != null)
                {
                    // The temperature label falls back to _minTemp when the thermostat has no
                    // reading, converted from Celsius.
                    _temperatureView.TemperatureValue = UnitConversionHelper.Convert(
                        (_thermostat.Temperature ?? _minTemp).ToDecimal(), TemperatureUnitMeasure.Celsius,
                        _temperatureUnitMeasure);

                    // Zoom comparisons use the new slice count at once, but _stepAngleTemp picks
                    // it up only the next time the ZoomIn branch runs.
                    _zoomInSlices = TemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? 12 : 22;

                    SetpointLabel.Text =
                        $"{UnitConversionHelper.Convert(_thermostat.SetpointNotNull.ToDecimal(), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure)}°";
                }
            }
            
            if (propertyName != null && propertyName.Equals(ThermoIceIsConnectedProperty.PropertyName))
            {
                if (!ThermoIceIsConnected)
                {
                    // While disconnected, the temperature label gets decimal.MinValue and the dial
                    // goes to off mode. Both mode icons are hidden, including the big one that
                    // ShowOffMode would show.
                    _temperatureView.TemperatureValue = decimal.MinValue;
                    ShowOffMode(true);
                    _setpointModeImage.IsVisible = false;
                    _setpointModeBigImage.IsVisible = false;
                }
                else
                {
                    // On reconnect the off state is worked out again from the mode.
                    ShowOffIfAuto();
                }

                _canvasView.InvalidateSurface();
            }
        }

        #endregion

        #region Private methods
        
        private void SetupUI()
        {
            _matrix = SKMatrix.MakeScale(displayScale, displayScale);
            
            // elementi per il gauge
            _canvasView = new SKCanvasView();
            // Square canvas placed at the top-left of its host.
            AbsoluteLayout.SetLayoutBounds(_canvasView, new Rectangle(0, 0, CanvasSize, CanvasSize));
            AbsoluteLayout.SetLayoutFlags(_canvasView, AbsoluteLayoutFlags.PositionProportional);
            _canvasView.PaintSurface += CanvasViewOnPaintSurface;

            _decreseSetpointImage = new TintedImage
            {
                Source = "thermostat_gauge_decrese_active",
                Command = new Command(() =>
                {
                    // One tenth of the per-unit angle, passed through UpdateGauge's atan. With 12
                    // slices, atan(1.317) ≈ 0.92, and 0.92 / 13.17 ≈ 0.07, which rounds to 0.1.
                    // ShowOffMode replaces these commands later.
                    UpdateGauge(-_stepAngleTemp / 10);
                    RotateGaugeToCenter();
                    // Queues the Celsius setpoint for the throttled commit.
                    SetpointChangedSubject.OnNext(_thermostat.SetpointNotNull);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_decreseSetpointImage, new Rectangle(0.038, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_decreseSetpointImage, AbsoluteLayoutFlags.PositionProportional);

            _increseSetpointImage = new TintedImage
            {
                Source = "thermostat_gauge_increse_active",
                Command = new Command(() =>
                {
                    // Mirror of the decrease command, with a positive step.
                    UpdateGauge(_stepAngleTemp / 10);
                    RotateGaugeToCenter();
                    SetpointChangedSubject.OnNext(_thermostat.SetpointNotNull);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_increseSetpointImage, new Rectangle(0.962, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_increseSetpointImage, AbsoluteLayoutFlags.PositionProportional);
            
            _zoomInImage = new TintedImage
            {
                Source = "thermostat_gauge_zoom_in",
                InputTransparent = true
            };
            // Zoom-in tap target, hidden at first. The padding enlarges the touch area, and the
            // icon inside is input-transparent so taps reach this container.
            _zoomInImageContent = new ExtendedContentView
            {
                Padding = new Thickness(UIConstants.Padding16, 28),
                Content = _zoomInImage,
                Opacity = 0,
                Command = new TKCommand(() =>
                {
                    // Setting ZoomIn first recomputes _stepAngleTemp through OnPropertyChanged;
                    // the arc then animates to the zoomed layout.
                    ZoomIn = true;
                    ShowToZoomIn((bool) ZoomIn, true);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_zoomInImageContent, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_zoomInImageContent, AbsoluteLayoutFlags.PositionProportional);
            
            _zoomOutImage = new TintedImage
            {
                Source = "thermostat_gauge_zoom_out",
                InputTransparent = true
            };
            // Zoom-out target in the same corner and visible at first. ShowToZoomIn cross-fades
            // the two targets.
            _zoomOutImageContent = new ExtendedContentView
            {
                Padding = new Thickness(UIConstants.Padding16, 28),
                Content = _zoomOutImage,
                Command = new TKCommand(() =>
                {
                    ZoomIn = false;
                    ShowToZoomIn((bool) ZoomIn, true);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_zoomOutImageContent, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_zoomOutImageContent, AbsoluteLayoutFlags.PositionProportional);

            // elementi per la parte inferioire
            var temperatureViewGrid = new MR.Gestures.Grid
            {
                VerticalOptions = LayoutOptions.End, ColumnSpacing = UIConstants.Padding4
            };
            
            // Star–auto–star columns keep the setpoint label centred, with the small mode icon
            // right-aligned in the left column.
            temperatureViewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            temperatureViewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            temperatureViewGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            
            temperatureViewGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            
            _setpointModeImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            _setpointModeBigImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            
            SetpointLabel = new Label
            {
                Style = UIConstants.Regular22TextStyle,
                VerticalOptions = LayoutOptions.End,
                Text = UIConstants.NoValuePlaceholder
            };
            
            temperatureViewGrid.Children.Add(_setpointModeImage, 0, 0);
            temperatureViewGrid.Children.Add(SetpointLabel, 1, 0);
            // The big mode icon shares cell 0,0 but spans all three columns. ShowOffMode shows it
            // only in off mode and the small icon otherwise.
            temperatureViewGrid.Children.Add(_setpointModeBigImage, 0, 0);
            Xamarin.Forms.Grid.SetColumnSpan(_setpointModeBigImage, 3);
            
            _temperatureView = new TemperatureLabelView
            {
                VerticalOptions = LayoutOptions.End
            };
            _functionalityArrowView = new AnimationView
            {
                Loop = true,
                AutoPlay = true,
                HeightRequest = 18,
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            
            // StackLayout della temperatura e del setpoint
            var temperatureView = new Xamarin.Forms.Grid {HorizontalOptions = LayoutOptions.CenterAndExpand};
            temperatureView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            temperatureView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            temperatureView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            temperatureView.Children.Add(_temperatureView, 1, 0);
            temperatureView.Children.Add(_functionalityArrowView, 2, 0);

            // Negative spacing and bottom margin pull the setpoint row and the temperature row
            // together.
            var temperatureLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = -UIConstants.Padding8,
                Margin = new Thickness(0, 0, 0, -12)
            };
            temperatureLayout.Children.Add(temperatureViewGrid);
            temperatureLayout.Children.Add(temperatureView);
            
            AbsoluteLayout.SetLayoutBounds(temperatureLayout, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(temperatureLayout, AbsoluteLayoutFlags.PositionProportional);

            // ascoltatore di swipe
            _mainLayout = new MR.Gestures.AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            // These handlers are detached and reattached by ShowOffMode.
            _mainLayout.Panning += MainLayoutOnPanning;
            _mainLayout.Panned += MainLayoutOnPanned;
            
            // The host is 45% of the canvas height and clips its children, so only the upper part
            // of the circle, the 190–350 degree face, is visible.
            var gaugeViewLayout = new Xamarin.Forms.AbsoluteLayout()
            {
                HeightRequest = CanvasSize * 0.45,
                Margin = new Thickness(0, 0, 0, CanvasSize * 0.1),
                IsClippedToBounds = true
            };
            
            gaugeViewLayout.Children.Add(_canvasView);

            _mainLayout.Children.Add(gaugeViewLayout);
            _mainLayout.Children.Add(temperatureLayout);
            _mainLayout.Children.Add(_decreseSetpointImage);
            _mainLayout.Children.Add(_increseSetpointImage);
            _mainLayout.Children.Add(_zoomInImageContent);
            _mainLayout.Children.Add(_zoomOutImageContent);
            
            // Down and Up bracket any touch on the view, blocking bound setpoint updates while a
            // finger is on it.
            Down += (sender, args) =>
            {
                AllowsDataUpdate = false;
            };
            
            Up += (sender, args) =>
            {
                AllowsDataUpdate = true;
            };

            Content = _mainLayout;
        }

        private void CanvasViewOnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var surface = args.Surface;
            var canvas = surface.Canvas;
            
            // Each paint starts from a cleared surface scaled by _matrix.
            canvas.Clear();
            canvas.SetMatrix(_matrix);
            
            // Ring rectangle inset 25 units from each canvas edge.
            var circleRect = new SKRect(25, 25, CanvasSize - 25, CanvasSize - 25);
            
            // background della baseline
            canvas.DrawOval(circleRect, baselineArcPaint);

            using (var path = new SKPath())
            {
                // The coloured arc is drawn only when it points the way the HVAC works: a negative
                // sweep (setpoint below temperature) when cooling, or a positive one when heating.
                if (_thermostat != null && ((_thermostat.CurrentHeatCool.Equals(CoolHeatMode.Cool) && _setpointSweepAngle < 0) || 
                    (_thermostat.CurrentHeatCool.Equals(CoolHeatMode.Heat) && _setpointSweepAngle > 0)))
                {
                    // baseline del setpoint
                    path.AddArc(circleRect, _setpointStartAngle, _setpointSweepAngle);
                    canvas.DrawPath(path, setpointArcRangePaint);
                }
            }

            //dots
            var dotRange = new SKRect(31.5f, 31.5f , CanvasSize - 31.5f, CanvasSize - 31.5f);
            
            // Cross-fade: at 0.25 the zoom-out dots get alpha 63 and the zoom-in dots 191. The -1
            // value from off mode hides both.
            if (_dotsPathTransparency > -1)
            {
                _zoomOutDotsPaint.Color = SKColors.White.WithAlpha((byte) (255 * _dotsPathTransparency));
                _zoomInDotsPaint.Color = SKColors.White.WithAlpha((byte) (255 * (1 - _dotsPathTransparency)));
            }
            else
            {
                _zoomInDotsPaint.Color = SKColors.Transparent;
                _zoomOutDotsPaint.Color = SKColors.Transparent;
            }
            
            using (var path = new SKPath())
            {
                // Both paints stroke the same path; only their dash gaps and alpha differ.
                path.AddArc(dotRange, _dotsStartAngle, _dotsSweepAngle);
                canvas.DrawPath(path, _zoomOutDotsPaint);
                canvas.DrawPath(path, _zoomInDotsPaint);
            }

            // dot del setpoint
            var dotRadians = Math.PI * (_setpointStartAngle + _setpointSweepAngle) / 180;
            // The fixed small dot marks the arc start, which is the temperature position.
            var startRadians = Math.PI * _setpointStartAngle / 180;
            
            // The dots are placed on the ring radius, not on the smaller dotted arc.
            float diameterCircle = circleRect.Right - circleRect.Left;
            float radiusCircle = diameterCircle / 2;

            SKPoint center = new SKPoint(circleRect.Left + radiusCircle, circleRect.Top + radiusCircle);
            // The white ring is drawn first and the coloured fill on top of it.
            canvas.DrawCircle(center.X + (float)(radiusCircle * Math.Cos(dotRadians)), 
                center.Y + (float)(radiusCircle * Math.Sin(dotRadians)), 7, _strokeDot);
            
            canvas.DrawCircle(center.X + (float) (radiusCircle * Math.Cos(dotRadians)), center.Y + (float) (radiusCircle * Math.Sin(dotRadians)),
                6, _circleDot);
            
            // puntino minimo fisso
            canvas.DrawCircle(center.X + (float) (radiusCircle * Math.Cos(startRadians)), center.Y + (float) (radiusCircle * Math.Sin(startRadians)),
                4, smallCircleDot);
        }

        private void MainLayoutOnPanning(object sender, PanEventArgs panEventArgs)
        {
            // Incoming Setpoint values stay blocked until MainLayoutOnPanned.
            AllowsDataUpdate = false;
            // Signed length of this pan step: the Euclidean distance, made negative when the
            // finger moved left. For example, dx -3 and dy 4 give -5, which UpdateGauge turns into
            // atan(-5) ≈ -1.37.
            var delta = Math.Sqrt(Math.Pow(panEventArgs.DeltaDistance.X, 2) + Math.Pow(panEventArgs.DeltaDistance.Y, 2));
            if (panEventArgs.DeltaDistance.X < 0)
            {
                delta = -delta;
            }
            
            UpdateGauge(delta);
        }
        
        private void MainLayoutOnPanned(object sender, PanEventArgs e)
        {
            // Recentres the zoomed face, queues the final setpoint for the throttled command and
            // then reopens data updates. It reads _thermostat without a null check.
            RotateGaugeToCenter();
            SetpointChangedSubject.OnNext(_thermostat.SetpointNotNull);
            AllowsDataUpdate = true;
        }

        /// <summary>
        /// Expects _thermostat to be set. It refreshes the labels and picks the zoom level once
        /// until _zoomIsSet is cleared, with hotel mode forcing zoom out. It then lays out the arc
        /// without animation and recolours it.
        /// </summary>
        private void CreateInitialArc(bool updateZoomIsSet = false)
        {
            UpdateTemperatureInView();
            SetpointLabel.Text = UnitConversionHelper.Convert(_thermostat.SetpointNotNull.ToDecimal(), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure)
                                 + "°";

            if (updateZoomIsSet)
            {
                if (!_zoomIsSet)
                {
                    _zoomIsSet = true;

                    if (_thermostat.HotelMode)
                    {
                        ZoomIn = false;
                    }
                    else
                    {
                        // For example, a gap of 12 still zooms in with 12 slices, and 12.5 stays
                        // zoomed out.
                        ZoomIn = GetAbsoluteTemperaturesDifference() <= _zoomInSlices;
                    }
                    
                    // The dot range depends on the zoom just chosen.
                    SetDotsHvacRangeForSlave(ThermoIceMode);
                }
            }

            ShowToZoomIn(ZoomIn.GetValueOrDefault());
            UpdateArcColor();
        }

        private void UpdateTemperatureInView()
        {
            // Temperature in Celsius converted to the display unit, with _minTemp used when there
            // is no reading.
            _temperatureView.TemperatureValue = UnitConversionHelper.Convert(
                (_thermostat.Temperature ?? _minTemp).ToDecimal(), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure);
        }

        /// <summary>
        /// Maps the HVAC minimum and maximum setpoints for the given mode to the dotted arc's start
        /// and sweep, using the current zoom and rotation. Nothing happens without a thermostat.
        /// </summary>
        private void SetDotsHvacRangeForSlave(ThermoIceMode thermoIceMode)
        {
            if (_thermostat != null)
            {
                _dotsStartAngle = CalculateAngleFromTemperature(_thermostat.HvacMinSetpoint(TemperatureUnitMeasure.Celsius, thermoIceMode).ToDouble());
                _dotsSweepAngle = CalculateArcSweepAngleFromTemperatures(_thermostat.HvacMinSetpoint(TemperatureUnitMeasure.Celsius, thermoIceMode).ToDouble(),
                    _thermostat.HvacMaxSetpoint(TemperatureUnitMeasure.Celsius, thermoIceMode).ToDouble());
                
                _canvasView.InvalidateSurface();
            }
        }

        /// <summary>
        /// atan squeezes a drag distance into about ±1.57, which is added to the sweep as degrees.
        /// The same value divided by _stepAngleTemp, rounded to 0.1, is the setpoint change. With
        /// 12 slices, a distance of 1 gives atan ≈ 0.785 and 0.785 / 13.17 ≈ 0.06, which rounds to
        /// 0.1.
        /// </summary>
        private void UpdateGauge(double distance)
        {
            var distanceAngle = (float)Math.Atan(distance);
            double newSetpoint = _thermostat.SetpointNotNull + Math.Round(distanceAngle / _stepAngleTemp, 1);
            
            // HVAC bounds in Celsius. A step that would leave them changes neither the sweep nor
            // the setpoint in the block below.
            double minSetpoint = _thermostat.HvacMinSetpoint(TemperatureUnitMeasure.Celsius).ToDouble();
            double maxSetpoint = _thermostat.HvacMaxSetpoint(TemperatureUnitMeasure.Celsius).ToDouble();
            
            if (newSetpoint <= maxSetpoint && newSetpoint >= minSetpoint)
            {
                _setpointSweepAngle += distanceAngle;
                
                // The setpoint is applied only while the dot stays inside the visible 190–350
                // face, measured without the canvas rotation. Zoomed-in drags also add to
                // _totalDistanceAngle for recentring.
                if (_setpointStartAngle + _setpointSweepAngle <= 350 - _canvasView.Rotation
                    && _setpointStartAngle + _setpointSweepAngle >= 190 - _canvasView.Rotation)
                {
                    if (ZoomIn.GetValueOrDefault())
                    {
                        _totalDistanceAngle += distanceAngle;
                    }
                    
                    UpdateUIValues(newSetpoint); 
                }
            }

            // Clamps to the global Celsius limits and writes the clamped value whether or not the
            // block above ran.
            if (newSetpoint > UIConstants.MaxTemperatureCelsius)
            {
                newSetpoint = UIConstants.MaxTemperatureCelsius;
                UpdateUIValues(newSetpoint);
            }
            else if (newSetpoint < UIConstants.MinTemperatureCelsius)
            {
                newSetpoint = UIConstants.MinTemperatureCelsius;
                UpdateUIValues(newSetpoint);
            }
            
            // Keeps the dot within 190–350 on screen even when the setpoint did not change. With
            // rotation 10, for example, the end is capped at 340 canvas degrees.
            if (_setpointStartAngle + _setpointSweepAngle > 350 - _canvasView.Rotation)
            {
                _setpointSweepAngle = (float) (350 - _canvasView.Rotation - _setpointStartAngle);
            }
               
            if (_setpointStartAngle + _setpointSweepAngle < 190 - _canvasView.Rotation)
            {
                _setpointSweepAngle = (float) (190 - _canvasView.Rotation - _setpointStartAngle);
            }
        }

        /// <summary>
        /// Stores the Celsius setpoint in the thermostat, converts it for the label and redraws.
        /// The bindable Setpoint changes only when the throttled commit runs.
        /// </summary>
        private void UpdateUIValues(double newSetpoint)
        {
            _thermostat.SetpointNotNull = newSetpoint;
            SetpointLabel.Text = UnitConversionHelper.Convert(_thermostat.SetpointNotNull.ToDecimal(), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure)
                                 + "°";

            ShowZoomInIconIfPossible();
            _canvasView.InvalidateSurface();
        }

        private void ShowZoomInIconIfPossible()
        {
            // Runs only while zoomed out, and is skipped when hotel mode applies to the current
            // user who is also an administrator. The icon fades in when the gap is strictly below
            // _zoomInSlices: in Celsius 11.9 shows it and 12 hides it.
            if (!ZoomIn.GetValueOrDefault() && (!_thermostat.HotelModeForCurrentUser || !_thermostat.Installation.CurrentUserIsAdministrator))
            {
                _zoomInImageContent.FadeTo(GetAbsoluteTemperaturesDifference() < _zoomInSlices ? 1 : 0,
                    UIConstants.AnimationTime);
            }
        }

        private void RotateGaugeToCenter()
        {
            // When zoomed in, the canvas turns by minus half the accumulated drag over 250 ms, and
            // the sum is reset; 20 degrees dragged turns it by -10. Later angle calculations
            // subtract _canvasView.Rotation.
            _updateGaugeViewCaller.CallMethod(() =>
            {
                if (ZoomIn.GetValueOrDefault())
                {
                    var diff = -_totalDistanceAngle / 2;
                    _canvasView.RelRotateTo(diff, 250, Easing.CubicInOut);
                    _totalDistanceAngle = 0;
                }
            });
        }

        /// <summary>
        /// Lays out the arc for the given zoom and swaps the zoom icons. The hidden icon becomes
        /// input-transparent so only the visible one takes taps.
        /// </summary>
        private void ShowToZoomIn(bool zoomIn, bool animation = false)
        {
            int targetDotsAnimation = zoomIn ? 0 : 1;
            var startAngle = CalculateArcStartAngle(zoomIn);
            var sweepAngle = CalculateArcSweepAngle(zoomIn);
            
            _zoomInImageContent.FadeTo(zoomIn ? 0 : 1, UIConstants.LongAnimationTime);
            _zoomOutImageContent.FadeTo(zoomIn ? 1 : 0, UIConstants.LongAnimationTime);
            
            _zoomInImageContent.InputTransparent = zoomIn;
            _zoomOutImageContent.InputTransparent = !zoomIn;

            if (animation)
            {
                // Each parent animation redraws the canvas on every tick, while its child moves
                // one field from its current value to the target with cubic easing. All three run
                // for LongAnimationTime at 16 ms per frame.
                var valueStartAnimation = new Animation(v => _canvasView.InvalidateSurface(), 0, 1);
                var startAngleAnimation = new Animation(v => _setpointStartAngle = (float)v, _setpointStartAngle, startAngle, Easing.CubicInOut);
                
                valueStartAnimation.Add(0, 1, startAngleAnimation);

                
                var valueSweepAnimation = new Animation(v => _canvasView.InvalidateSurface(), 0, 1);
                var sweepAngleAnimation = new Animation(v => _setpointSweepAngle = (float)v, _setpointSweepAngle, sweepAngle, Easing.CubicInOut);
                
                valueSweepAnimation.Add(0, 1, sweepAngleAnimation);

                
                var valueDotsAnimation = new Animation(v => _canvasView.InvalidateSurface(), 0, 1);
                var dotsAnimation = new Animation(v => _dotsPathTransparency = (float)v, _dotsPathTransparency, targetDotsAnimation, Easing.CubicInOut);
                
                valueDotsAnimation.Add(0, 1, dotsAnimation);
                
                valueStartAnimation.Commit(this, "StartAngleAnimation", 16, UIConstants.LongAnimationTime);
                valueSweepAnimation.Commit(this, "SweepAngleAnimation", 16, UIConstants.LongAnimationTime);
                valueDotsAnimation.Commit(this, "ZoomDotsAnimation", 16, UIConstants.LongAnimationTime);
            }
            else
            {
                // Without animation the fields jump to their targets: dots 0 shows the zoom-in
                // dots and 1 the zoom-out dots.
                _dotsPathTransparency = zoomIn ? 0 : 1;
                _setpointStartAngle = startAngle;
                _setpointSweepAngle = sweepAngle;

                
                // Zoom icons are set without a fade when showing the zoomed-out layout.
                if (!zoomIn)
                {
                    // to update the zoom in out icon while swiping down
                    _zoomInImageContent.FadeTo(1, 0);
                    _zoomOutImageContent.FadeTo(0, 0);
                }
            } 
        }

        /// <summary>
        /// Angle of the temperature end of the arc. Zoomed in, the arc is centred on 270:
        /// temperature 20, setpoint 22 and step 13.17 give 270 + (-2 / 2) × 13.17 ≈ 256.8. Zoomed
        /// out, the offset from _minTemp times the step is added to 190. Without a thermostat, the
        /// temperature falls back to _minTemp and the setpoint to 20.
        /// </summary>
        private float CalculateArcStartAngle(bool zoomIn)
        {
            double lastTemperature = (_thermostat?.TemperatureRanged ?? _minTemp) - (_thermostat?.SetpointNotNull ?? 20);

            if (zoomIn)
            {
                return (float)(270 + lastTemperature / 2 * _stepAngleTemp - _canvasView.Rotation);
            }
            else
            {
                return (float)(((_thermostat?.TemperatureRanged ?? _minTemp) - _minTemp) * _stepAngleTemp + 190 - _canvasView.Rotation);
            }
        }

        /// <summary>
        /// Zoomed out, _minTemp maps to 190. Zoomed in, the window starts _zoomInSlices / 2
        /// (integer division) below the temperature–setpoint midpoint. For temperature 20, setpoint
        /// 22 and 12 slices, the offset is 15, so 18 maps to 3 × 13.17 + 190 ≈ 229.5 before
        /// rotation.
        /// </summary>
        private float CalculateAngleFromTemperature(double temperature)
        {
            double initialOffset = _minTemp;

            if (ZoomIn.GetValueOrDefault())
            {
                double minTemperature = Math.Min(_thermostat?.TemperatureRanged ?? _minTemp, _thermostat?.SetpointNotNull ?? 20);
                double middleTemperature = minTemperature + Math.Abs((_thermostat?.TemperatureRanged ?? _minTemp) - (_thermostat?.SetpointNotNull ?? 20)) / 2;
                initialOffset = middleTemperature - _zoomInSlices / 2;
            }
            
            return (float) ((temperature - initialOffset) * _stepAngleTemp + 190 - _canvasView.Rotation);
        }

        /// <summary>
        /// Rotation and offset cancel in the difference, so the sweep is (finish - start) ×
        /// _stepAngleTemp.
        /// </summary>
        private float CalculateArcSweepAngleFromTemperatures(double startTemperature, double finishTemperature)
        {
            var startAngle = CalculateAngleFromTemperature(startTemperature);
            var finishAngle = CalculateAngleFromTemperature(finishTemperature);

            return finishAngle - startAngle;
        }
        
        /// <summary>
        /// Signed sweep from temperature to setpoint, positive when the setpoint is higher. Both
        /// branches reduce to (setpoint - temperature) × step, so 20 to 22 at 13.17 gives about
        /// 26.3.
        /// </summary>
        private float CalculateArcSweepAngle(bool zoomIn)
        {
            double lastTemperature = (_thermostat?.TemperatureRanged ?? _minTemp) - (_thermostat?.SetpointNotNull ?? 20);

            if (zoomIn)
            {
                return (float) -lastTemperature * _stepAngleTemp;
            }
            else
            {
                float lastAngle = (float)(((_thermostat?.TemperatureRanged ?? _minTemp) - _minTemp) * _stepAngleTemp) + 190;
                float currentAngle = (float)(((_thermostat?.SetpointNotNull ?? 20) - _minTemp) * _stepAngleTemp) + 190;

                return currentAngle - lastAngle;
            }
        }

        /// <summary>
        /// Off hides the zoom icons, dots, ring and setpoint marker, dims the ring and step images,
        /// removes pan handlers and step commands, and clears _zoomIsSet.
        /// </summary>
        private void ShowOffMode(bool showOffMode)
        {
            _isOff = showOffMode;
            
            _zoomInImage.IsVisible = !showOffMode;
            _zoomOutImage.IsVisible = !showOffMode;
            _strokeDot.Color = showOffMode ? SKColors.Transparent : SKColors.White;
            smallCircleDot.Color = showOffMode ? SKColors.Transparent : SKColors.White;
            _increseSetpointImage.TintColor = showOffMode ? Color.White.MultiplyAlpha(0.5) : Color.White;
            _decreseSetpointImage.TintColor = showOffMode ? Color.White.MultiplyAlpha(0.5) : Color.White;
            
            if (showOffMode)
            {
                _mainLayout.Panning -= MainLayoutOnPanning;
                _mainLayout.Panned -= MainLayoutOnPanned;
                _increseSetpointImage.Command = null;
                _decreseSetpointImage.Command = null;
                _dotsPathTransparency = -1;
                baselineArcPaint.Color = Color.White.MultiplyAlpha(0.5).ToSKColor();
                setpointArcRangePaint.Color = SKColors.Transparent;
                _circleDot.Color = SKColors.Transparent;
                _zoomIsSet = false;
                _canvasView.InvalidateSurface();
                _functionalityArrowView.IsVisible = false;
            }
            else
            {
                // Removing before adding keeps a single subscription of each handler however many
                // times this runs.
                _mainLayout.Panning -= MainLayoutOnPanning;
                _mainLayout.Panned -= MainLayoutOnPanned;
                _mainLayout.Panning += MainLayoutOnPanning;
                _mainLayout.Panned += MainLayoutOnPanned;
                
                // These replace the SetupUI commands. UpdateGauge applies atan to tan(step / 10),
                // which gives back step / 10 while it is below π/2, so each tap moves the setpoint
                // by exactly 0.1.
                _increseSetpointImage.Command = new Command(() =>
                {
                    UpdateGauge(Math.Tan(_stepAngleTemp / 10));
                    RotateGaugeToCenter();
                    SetpointChangedSubject.OnNext(_thermostat.SetpointNotNull);
                });
                _decreseSetpointImage.Command = new Command(() =>
                {
                    UpdateGauge(-Math.Tan(_stepAngleTemp / 10));
                    RotateGaugeToCenter();
                    SetpointChangedSubject.OnNext(_thermostat.SetpointNotNull);
                });

                // A null ZoomIn counts as zoomed in here.
                _dotsPathTransparency = (ZoomIn ?? true) ? 0 : 1;
                UpdateArcColor();
            }

            // The small mode icon and setpoint label show when active, and the big icon shows when
            // off.
            _setpointModeImage.IsVisible = !showOffMode;
            _setpointModeBigImage.IsVisible = showOffMode;
            SetpointLabel.IsVisible = !showOffMode;
        }

        /// <summary>
        /// In Auto mode with a thermostat, off follows the mode of the current schedule interval.
        /// Otherwise the dial is off only when ThermoIceMode is Off.
        /// </summary>
        private void ShowOffIfAuto()
        {
            if (ThermoIceMode.Equals(ThermoIceMode.Auto) && _thermostat != null)
            {
                var currentThermoIceModeFromProfileInterval = _thermostat.GetCurrentThermoIceModeFromProfileInterval();
                ShowOffMode(currentThermoIceModeFromProfileInterval.Equals(ThermoIceMode.Off));
            }
            else
            {
                ShowOffMode(ThermoIceMode.Equals(ThermoIceMode.Off));
            }
        }

        private void UpdateArcColor()
        {
            // The heat colour is used when CurrentHeatCool is Heat and the cool colour otherwise.
            // Both paints turn transparent without a thermostat, while disconnected, or in off
            // mode.
            if (_thermostat != null && ThermoIceIsConnected && !_isOff)
            {
                setpointArcRangePaint.Color = _thermostat.CurrentHeatCool.Equals(CoolHeatMode.Heat)
                    ? UIConstants.HeatColor.ToSKColor()
                    : UIConstants.CoolColor.ToSKColor();
                
                _circleDot.Color = _thermostat.CurrentHeatCool.Equals(CoolHeatMode.Heat)
                    ? UIConstants.HeatColor.ToSKColor()
                    : UIConstants.CoolColor.ToSKColor();
            }
            else
            {
                setpointArcRangePaint.Color = Color.Transparent.ToSKColor();
                _circleDot.Color = Color.Transparent.ToSKColor();
            }
            
            _canvasView.InvalidateSurface();
        }

        /// <summary>
        /// Unsigned Celsius gap between temperature (or _minTemp) and setpoint. It is compared with
        /// _zoomInSlices to decide whether both fit in the zoomed window, and it requires
        /// _thermostat.
        /// </summary>
        private float GetAbsoluteTemperaturesDifference()
        {
            return (float)Math.Abs((_thermostat.TemperatureRanged ?? _minTemp) - _thermostat.SetpointNotNull);
        }
        #endregion
    }
}
