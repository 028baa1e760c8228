/*
 * Runs a weekly-program thermostat that drives heating and cooling valves, fan-coil fans and
 * humidity actuators from temperature and humidity readings. Init fixes invalid PI settings, wraps
 * the configured function channels into mode-keyed IOnOff and IPercentage dictionaries, and then
 * calls Start, which launches a 5-second update timer. Each tick runs the temperature control and
 * then the humidity control. Temperature control uses the first-stage algorithm chosen for
 * CurrentMode (on/off hysteresis, fan-coil speed stepping, or a PI loop on its own timer),
 * followed by an optional hysteresis second stage. Changing the mode or the algorithm dictionaries
 * calls ResetOutputs, and changing Setpoint drops the PI timer so the next tick rebuilds the loop.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.ObjModel.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class CronoThermostat : WeeklyProgram, IDisposable
    {
        /// <summary>
        /// The second stage switches on when the error reaches delta plus hysteresis and off once
        /// it falls below delta.
        /// </summary>
        private const double DEFAULT_SECOND_STAGE_DELTA = 7.0;
        private const double DEFAULT_SECOND_STAGE_HYSTERESIS = 0.5;
        /// <summary>
        /// Degrees of error that give full output, because kp is computed as 1 divided by the
        /// bandwidth.
        /// </summary>
        private const double DEFAULT_BANDWITH = 2;
        /// <summary>
        /// Minutes. PiUpdateActionControl drops the integral term when the configured time is above
        /// 240.
        /// </summary>
        private const byte DEFAULT_INTEGRATION_TIME = 240;
        /// <summary>
        /// Milliseconds. Used both as the PI timer interval and, divided by 1000, as the
        /// integration step in seconds.
        /// </summary>
        private const int DEFAULT_SAMPLE_TIME = 30000;
        /// <summary>
        /// Seconds in one PWM period. The PI output fraction times this window gives the on-time.
        /// </summary>
        private const int DEFAULT_DUTY_CYCLE_WINDOW_SECONDS = 30;       
        /// <summary>
        /// Milliseconds between runs of the temperature and humidity control.
        /// </summary>
        private const int CRONO_UPDATE_INTERVAL = 5000;

        /// <summary>
        /// Heat and cool start with the same array instance, so editing an element through one
        /// property also changes the other. GetHysteresis sums prefixes: level 0 is 2, level 1 is
        /// 5, level 2 is 9, level 3 is 14. Fan-coil control reads index 3, so at least four entries
        /// are needed.
        /// </summary>
        private static readonly double[] DEFAULT_HYSTERESIS_VALUES = new double[] { 2, 3, 4, 5 };
        /// <summary>
        /// Indexed 0 to 2 by fan speed. CheckFans stores the entry as the wait in seconds, after
        /// fans stop, before the next fan may start.
        /// </summary>
        private static readonly int[] DEFAULT_FAN_INERTIA_TIMES = new int[] { 3, 3, 3 };

        /// <summary>
        /// The weekly-program set in use is the integer value of CurrentMode, so switching
        /// heat/cool also switches the schedule set.
        /// </summary>
        public override int ActiveSet => (int)CurrentMode;

        //Indica se il thermostato è in fase di aggiornamento
        private volatile bool updatingTemperatureCtrl;

        //Indica se il thermostato è in fase di aggiornamento
        private volatile bool updatingUmidityCtrl;

        //Timer per l'aggiornamento dell'algoritmo di controllo
        private System.Timers.Timer updateTimer;

        // Algoritmi
        public int HeatDutyCycleWindow { get; set; } = DEFAULT_DUTY_CYCLE_WINDOW_SECONDS;

        /// <summary>
        /// Example: a PI output of 0.4 with a 30-second window keeps the PWM valve on for 12
        /// seconds.
        /// </summary>
        public int CoolDutyCycleWindow { get; set; } = DEFAULT_DUTY_CYCLE_WINDOW_SECONDS;

        /// <summary>
        /// In percentage points. The value is divided by 100 and compared with the change in the
        /// valve fraction, so with 1 a move from 0.500 to 0.505 is not sent.
        /// </summary>
        public byte HeatSendPercCommandMinDelta { get; set; } = 1;
        public byte CoolSendPercCommandMinDelta { get; set; } = 1;

        /// <summary>
        /// Random per instance and used only in diagnostic log lines, to tell instances apart.
        /// </summary>
        private Guid classId = Guid.NewGuid();

        /// <summary>
        /// With 2 degrees, kp is 0.5, so a 1-degree error gives 50 % proportional output.
        /// </summary>
        public double HeatPiBandWidth { get; set; } = DEFAULT_BANDWITH;
        public byte HeatIntegrationTimeMin { get; set; } = DEFAULT_INTEGRATION_TIME;
        /// <summary>
        /// Only OnOffHysteresis drives the humidity actuators. Any other value keeps both of them
        /// off.
        /// </summary>
        public HumidityAlgorithm HumidityAlgorithm { get; set; }
        public double CoolPiBandWidth { get; set; } = DEFAULT_BANDWITH;
        public byte CoolIntegrationTimeMin { get; set; } = DEFAULT_INTEGRATION_TIME;

        /// <summary>
        /// Example: heat setpoint 20, delta 7, hysteresis 0.5. The second stage turns on at 12.5 or
        /// below and turns off above 13.
        /// </summary>
        public double HeatSecondStageDelta { get; set; } = DEFAULT_SECOND_STAGE_DELTA;
        public double CoolSecondStageDelta { get; set; } = DEFAULT_SECOND_STAGE_DELTA;
        public double HeatSecondStageHysteresis { get; set; } = DEFAULT_SECOND_STAGE_HYSTERESIS;
        public double CoolSecondStageHysteresis { get; set; } = DEFAULT_SECOND_STAGE_HYSTERESIS;

        /// <summary>
        /// Cumulative steps. The fan-coil thresholds are setpoint minus (heat) or plus (cool) the
        /// running sum returned by GetHysteresis.
        /// </summary>
        public double[] HeatHysteresis { get; set; } = DEFAULT_HYSTERESIS_VALUES;
        public double[] CoolHysteresis { get; set; } = DEFAULT_HYSTERESIS_VALUES;

        public int[] FanInertiaTimes { get; set; } = DEFAULT_FAN_INERTIA_TIMES;

        /// <summary>
        /// Filled by Init when on/off valves are configured. Values may be null when a channel is
        /// missing.
        /// </summary>
        [ExcludeFromJson()]
        public Dictionary<CoolHeatMode, IOnOff> OnOffValves = new Dictionary<CoolHeatMode, IOnOff>();

        /// <summary>
        /// Filled by Init with both mode keys, which lets ResetOutputs index both without a key
        /// check.
        /// </summary>
        [ExcludeFromJson()]
        public Dictionary<CoolHeatMode, IOnOff> SecondStageOnOffValves = new Dictionary<CoolHeatMode, IOnOff>();

        /// <summary>
        /// Holds wrappers only when Init finds a proportional or generic valve. The Cool value can
        /// be null.
        /// </summary>
        [ExcludeFromJson()]
        public Dictionary<CoolHeatMode, IPercentage> ProportionalValves = new Dictionary<CoolHeatMode, IPercentage>();

        /// <summary>
        /// True when no fan reports its feedback as on. Unassigned fans count as off.
        /// </summary>
        private bool AllFansOff => Fan1?.OnOff?.Feedback == true || Fan2?.OnOff?.Feedback == true || Fan3?.OnOff?.Feedback == true ? false : true; 

        /// <summary>
        /// Time of the last fan shutdown. CheckFans waits inertiaTime seconds from this moment
        /// before it starts another fan.
        /// </summary>
        private DateTime fanOffTime = DateTime.Now;
        /// <summary>
        /// Added to the sensor reading in CurrentTemperature.
        /// </summary>
        public double TemperatureOffset { get; set; }

        /// <summary>
        /// Milliseconds, copied from DEFAULT_SAMPLE_TIME.
        /// </summary>
        private double piSampleTime = DEFAULT_SAMPLE_TIME;

        private System.Timers.Timer piTimer;
        /// <summary>
        /// Set only when the PI timer is created, from the bandwidth of the mode active at that
        /// moment.
        /// </summary>
        private double kp;

        // Coefficienti termine integrativo
        private double ki;

        // Errori PI
        private double piErrorOld;
        /// <summary>
        /// Error is setpoint minus temperature, so it is positive when the room is below the
        /// setpoint.
        /// </summary>
        private double piErrorCurr;
        /// <summary>
        /// Trapezoidal integral of the error, in degree-seconds. It is cleared when the setpoint is
        /// reached.
        /// </summary>
        private double piErrorSum = 0;
        /// <summary>
        /// Raw controller action. It is negative in cooling when the room is above the setpoint.
        /// </summary>
        private double piActionControl;
        /// <summary>
        /// Action clamped to the range 0 to 1 (negated first for cool). It also gates the integral
        /// accumulation.
        /// </summary>
        private double percentageOutput = 0;
        /// <summary>
        /// Start of the current PWM cycle. It is reset on each PiUpdateActionControl call.
        /// </summary>
        private DateTime piLastActuation;
        /// <summary>
        /// Whole seconds the PWM valve stays on within the current cycle.
        /// </summary>
        private int dutyCycleOnTime = 0;
        /// <summary>
        /// Whole seconds elapsed since piLastActuation, refreshed on each PI tick.
        /// </summary>
        private int dutyCycleprogress = 0;
        /// <summary>
        /// Backing field of Setpoint. The control code reads it directly.
        /// </summary>
        private double setpoint;

        /// <summary>
        /// Does nothing; all wiring happens in Init.
        /// </summary>
        public CronoThermostat()
        {
        }

        /// <summary>
        /// Built anew on every read from the ProportionalValves contents: a mode reports Percentage
        /// where a proportional wrapper is stored and Pwm otherwise.
        /// </summary>
        [ExcludeFromJson()]
        public Dictionary<CoolHeatMode, PiOutputType> CurrentPiOutputType => new Dictionary<CoolHeatMode, PiOutputType>
        {
            { CoolHeatMode.Cool, (ProportionalValves.ContainsKey(CoolHeatMode.Cool) && ProportionalValves[CoolHeatMode.Cool] != null) ? PiOutputType.Percentage : PiOutputType.Pwm},
            { CoolHeatMode.Heat, (ProportionalValves.ContainsKey(CoolHeatMode.Cool) && ProportionalValves[CoolHeatMode.Heat] != null) ? PiOutputType.Percentage : PiOutputType.Pwm},
        };
        /// <summary>
        /// Backing field of CurrentMode. Part of the control code reads this field directly instead
        /// of the property.
        /// </summary>
        private CoolHeatMode currentMode;

        /// <summary>
        /// The dictionary needs an entry for every mode that may become current, because Init and
        /// the update tick index it without a key check. The comparison is by reference, so editing
        /// entries in place does not reset the outputs.
        /// </summary>
        public Dictionary<CoolHeatMode, CronoThermostatAlgorithm> FirstStageAlgorithm
        {
            get
            {
                return firstStageAlgorithm;
            }
            set
            {
                if (firstStageAlgorithm != value)
                {
                    firstStageAlgorithm = value;
                    ResetOutputs();
                }
            }
        }

        /// <summary>
        /// May be null. The update tick checks for null before it indexes this dictionary.
        /// </summary>
        public Dictionary<CoolHeatMode, CronoThermostatAlgorithm> SecondStageAlgorithm
        {
            get
            {
                return secondStageAlgorithm;
            }
            set
            {
                if (secondStageAlgorithm != value)
                {
                    secondStageAlgorithm = value;
                    ResetOutputs();
                }
            }
        }
                   
        #region Valves

        /// <summary>
        /// Init tries this channel, in order, as a proportional valve, a generic value, a heat/cool
        /// valve and finally a plain on/off heat output.
        /// </summary>
        public FunctionChannel ValveFunctionChannel { get; set; }

        /// <summary>
        /// Read only for the cool side, when the primary channel is a generic value or a plain
        /// on/off output.
        /// </summary>
        public FunctionChannel ValveFunctionChannel2 { get; set; }
        public FunctionChannel SecondStageValveFunctionChannel { get; set; }
        public FunctionChannel SecondStageValveFunctionChannel2 { get; set; }

        /// <summary>
        /// Null when the channel is unset or does not expose the IValve interface.
        /// </summary>
        [ExcludeFromJson()]
        public virtual IValve Valve
        {
            get
            {
                return ValveFunctionChannel?.AsActuatorInterface<IValve>();
            }
        }

        [ExcludeFromJson()]
        public virtual IValve SecondStageValve
        {
            get
            {
                return SecondStageValveFunctionChannel?.AsActuatorInterface<IValve>();
            }
        }

        [ExcludeFromJson()]
        public virtual IProportionalValve ProportionalValve
        {
            get
            {
                return ValveFunctionChannel?.AsActuatorInterface<IProportionalValve>();
            }
        }
        #endregion

        #region Humidifier

        public IOnOff HumidifierOnOffActuator { get; set; }

        public IOnOff DehumidifierOnOffActuator { get; set; }

        #endregion Humidifier

        /// <summary>
        /// Fixes invalid PI settings, fills the valve dictionaries, makes sure the current mode has
        /// an active first stage, and starts the update timer.
        /// </summary>
        public override void Init()
        {
            if (CoolPiBandWidth <= 0)
            {
                CoolPiBandWidth = DEFAULT_BANDWITH;
            }

            if (HeatPiBandWidth <= 0)
            {
                HeatPiBandWidth = DEFAULT_BANDWITH;
            }

            // The integration times are bytes, so this test only catches 0.
            if (CoolIntegrationTimeMin <= 0)
            {
                CoolIntegrationTimeMin = DEFAULT_INTEGRATION_TIME;
            }

            if (HeatIntegrationTimeMin <= 0)
            {
                HeatIntegrationTimeMin = DEFAULT_INTEGRATION_TIME;
            }

            // A proportional valve takes precedence. Both modes drive the same device through its
            // separate heat and cool apertures.
            if (ProportionalValve != null)
            {
                ProportionalValves[CoolHeatMode.Heat] = new HeatProportionalValveToIPercentageSettable(ProportionalValve);
                ProportionalValves[CoolHeatMode.Cool] = new CoolProportionalValveToIPercentageSettable(ProportionalValve);
            }
            else
            {
                // Generic value outputs: heat uses the first channel and cool the second, or null
                // when the second channel is absent.
                if (ValveFunctionChannel?.AsActuatorInterface<IGeneric>() != null)
                {
                    ProportionalValves[CoolHeatMode.Heat] = new GenericToIPercentageSettable(ValveFunctionChannel?.AsActuatorInterface<IGeneric>());
                    ProportionalValves[CoolHeatMode.Cool] = ValveFunctionChannel2?.AsActuatorInterface<IGeneric>() != null ? new GenericToIPercentageSettable(ValveFunctionChannel2.AsActuatorInterface<IGeneric>()) : null;
                }
                else if (Valve != null)
                {
                    OnOffValves[CoolHeatMode.Heat] = new HeatValveToIOnOff(Valve);
                    OnOffValves[CoolHeatMode.Cool] = new CoolValveToIOnOff(Valve);
                }
                else
                {
                    // Fallback: each channel used as a plain on/off output. Either value may be
                    // null.
                    OnOffValves[CoolHeatMode.Heat] = ValveFunctionChannel?.AsActuatorInterface<IOnOff>();
                    OnOffValves[CoolHeatMode.Cool] = ValveFunctionChannel2?.AsActuatorInterface<IOnOff>();
                }
            }

            // The second stage follows the same rule: one heat/cool valve, otherwise two plain
            // on/off channels.
            if (SecondStageValve != null)
            {
                SecondStageOnOffValves[CoolHeatMode.Heat] = new HeatValveToIOnOff(SecondStageValve);
                SecondStageOnOffValves[CoolHeatMode.Cool] = new CoolValveToIOnOff(SecondStageValve);
            }
            else
            {
                SecondStageOnOffValves[CoolHeatMode.Heat] = SecondStageValveFunctionChannel?.AsActuatorInterface<IOnOff>();
                SecondStageOnOffValves[CoolHeatMode.Cool] = SecondStageValveFunctionChannel2?.AsActuatorInterface<IOnOff>();
            }

            // If the first stage of the current mode is Disabled, the thermostat flips to the
            // other mode. The setter then resets the outputs and raises notifications. A missing
            // key throws here.
            if (FirstStageAlgorithm[CurrentMode] == CronoThermostatAlgorithm.Disabled)
            {
                CurrentMode = CurrentMode == CoolHeatMode.Heat ? CoolHeatMode.Cool : CoolHeatMode.Heat;
            }

            Start();
        }
           
        public ITemperatureSensor TemperatureSensor { get; set; }

        #region Humidity probe

        public IHumiditySensor HumiditySensor { get; set; }
        public double HumidityCorrectionFactor { get; set; }
        public double HumidifierThreshold { get; set; }
        public double HumidifierHysteresis { get; set; }
        public double DehumidifierThreshold { get; set; }
        public double DehumidifierHysteresis { get; set; }

        #endregion Humidity probe
               
        /// <summary>
        /// The setter switches all outputs off and drops the PI timer before notifying, so
        /// listeners see the new mode with everything idle.
        /// </summary>
        public CoolHeatMode CurrentMode
        {
            get
            {
                return currentMode;
            }
            set
            {
                if (value != currentMode)
                {
                    currentMode = value;
                    ResetOutputs();
                    FirePropertyChanged(nameof(CurrentMode));

                    NotifyConfigChanged(nameof(CurrentMode));
                }
            }
        }
                
        /// <summary>
        /// Returns default(T), which is null for the interface values, when the key is absent. This
        /// lets the output properties work before Init fills the dictionaries.
        /// </summary>
        private static T SafeGet<K, T>(Dictionary<K, T> dic, K key)
        {
            if (!dic.ContainsKey(key))
            {
                return default(T);
            }

            return dic[key];
        }

        /// <summary>
        /// Reports the valve aperture when cooling runs PI on a percentage valve, otherwise 1 or 0
        /// from on/off feedback. Wrappers around IValve have no feedback and report 0.
        /// </summary>
        [ExcludeFromJson()]
        public double FirstStageCoolOutput
        {
            get
            {
                if (FirstStageAlgorithm[CoolHeatMode.Cool] == CronoThermostatAlgorithm.PiPwm &&
                    CurrentPiOutputType[CoolHeatMode.Cool] == PiOutputType.Percentage)
                {
                    return SafeGet(ProportionalValves, CoolHeatMode.Cool)?.Get() ?? 0.0;
                }

                return SafeGet(OnOffValves, CoolHeatMode.Cool)?.OnOff?.Feedback == true ? 1 : 0;
            }
        }

        [ExcludeFromJson()]
        public double FirstStageHeatOutput
        {
            get
            {
                if (FirstStageAlgorithm[CoolHeatMode.Heat] == CronoThermostatAlgorithm.PiPwm &&
                     CurrentPiOutputType[CoolHeatMode.Heat] == PiOutputType.Percentage)
                {
                    return ProportionalValves[CoolHeatMode.Heat]?.Get() ?? 0.0;
                }
                return SafeGet(OnOffValves, CoolHeatMode.Heat)?.OnOff?.Feedback == true ? 1 : 0;
            }
        }

        /// <summary>
        /// 1 when the cool second-stage output reports on, otherwise 0, including when there is no
        /// output or no feedback.
        /// </summary>
        [ExcludeFromJson()]
        public double SecondStageCoolOutput
        {
            get
            {
                return SafeGet(SecondStageOnOffValves, CoolHeatMode.Cool)?.OnOff?.Feedback == true ? 1 : 0;
            }
        }

        [ExcludeFromJson()]
        public double SecondStageHeatOutput
        {
            get
            {
                return SafeGet(SecondStageOnOffValves, CoolHeatMode.Heat)?.OnOff?.Feedback == true ? 1 : 0;
            }
        }

        /// <summary>
        /// When set to Fan1, Fan2 or Fan3, fan-coil control forces that speed once the error passes
        /// level 0. When set to Off, the speed follows the error.
        /// </summary>
        [ExcludeFromJson()]
        public FanMode CurrentFanMode { get; set; }

        public IOnOff Fan1 { get; set; }

        public IOnOff Fan2 { get; set; }

        public IOnOff Fan3 { get; set; }

        /// <summary>
        /// Stops and disposes both timers through Stop.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
        /// <summary>
        /// Switches every configured output off, including all three fans, and disposes the PI
        /// timer so the next update tick rebuilds the PI loop for the current mode.
        /// </summary>
        private void ResetOutputs()
        {
            if (OnOffValves.Count > 0)
            {
                OnOffValves[CoolHeatMode.Heat]?.Off();
                OnOffValves[CoolHeatMode.Cool]?.Off();
            }

            if (SecondStageOnOffValves.Count > 0)
            {
                SecondStageOnOffValves[CoolHeatMode.Heat]?.Off();
                SecondStageOnOffValves[CoolHeatMode.Cool]?.Off();
            }

            foreach (var proportionalValve in ProportionalValves.Values)
            {
                proportionalValve?.Set(0.0);
            }

            Fan1?.Off();
            Fan2?.Off();
            Fan3?.Off();

            if (piTimer != null)
            {
                piTimer.Dispose();
                piTimer = null;
            }
        }

        /// <summary>
        /// Logs the calling method names for diagnostics. The update timer is created only once, so
        /// repeated calls do not add another timer.
        /// </summary>
        protected virtual void Start()
        {
            var stackTrace = new StackTrace().GetFrames();
            ElveVo.FireDiagnosticLog($"+++++ ChronoThermostat({Name})({classId}) START StackTrace:{string.Join("-", stackTrace.Select(x => x.GetMethod().Name))}");

            // Announces the mode, which Init may just have flipped.
            FirePropertyChanged(nameof(CurrentMode));
            if (updateTimer == null)
            {
                updateTimer = new System.Timers.Timer(CRONO_UPDATE_INTERVAL);
                updateTimer.Elapsed += UpdateTimer_Elapsed; ;
                updateTimer.Start();
            }
        }

        /// <summary>
        /// Logs the caller chain, then stops and disposes the PI and update timers.
        /// </summary>
        protected virtual void Stop()
        {
            var stackTrace = new StackTrace().GetFrames();
            ElveVo.FireDiagnosticLog($"+++++ ChronoThermostat({Name})({classId}) STOP StackTrace:{string.Join("-", stackTrace.Select(x => x.GetMethod().Name))}");

            piTimer?.Stop();
            piTimer?.Dispose();
            updateTimer?.Stop();
            updateTimer?.Dispose();
        }

        #region Actions
        /// <summary>
        /// Runs on a thread-pool thread every 5 seconds. It renames the thread while it works and
        /// runs temperature control before humidity control.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Thread.CurrentThread.SetName("CronoUpdTimer");
            UpdateTemperatureControl();
            UpdateHumidityControl();
            Thread.CurrentThread.SetName("0CronoUpdTime");
        }

        /// <summary>
        /// Skips the tick while a previous run is still in progress, because timer ticks can
        /// overlap on separate threads.
        /// </summary>
        private void UpdateHumidityControl()
        {
            if (updatingUmidityCtrl)
            {
                return;
            }
            try
            {
                updatingUmidityCtrl = true;
                // Returning here still clears the flag, because the finally block runs.
                if (HumiditySensor == null || (HumidifierOnOffActuator == null && DehumidifierOnOffActuator == null))
                {
                    return;
                }

                // Example: thresholds 40 and 60, both hysteresis values 5. Below 35 the code
                // humidifies, above 65 it dehumidifies, and strictly between 40 and 60 both
                // actuators are off. In the 35–40 and 60–65 bands the previous state is kept.
                var currentHum = HumiditySensor.Humidity.Feedback + HumidityCorrectionFactor;
                if (HumidityAlgorithm == HumidityAlgorithm.OnOffHysteresis)
                {
                    if (currentHum < HumidifierThreshold - HumidifierHysteresis)
                    {
                        HumidifierOnOffActuator?.On();
                        DehumidifierOnOffActuator?.Off();
                    }
                    else if (currentHum > DehumidifierThreshold + DehumidifierHysteresis)
                    {
                        HumidifierOnOffActuator?.Off();
                        DehumidifierOnOffActuator?.On();
                    }
                    else if (currentHum < DehumidifierThreshold && currentHum > HumidifierThreshold)
                    {
                        HumidifierOnOffActuator?.Off();
                        DehumidifierOnOffActuator?.Off();
                    }
                }
                else
                {
                    HumidifierOnOffActuator?.Off();
                    DehumidifierOnOffActuator?.Off();
                }
            }
            finally
            {
                updatingUmidityCtrl = false;
            }
        }

        /// <summary>
        /// Same guard pattern as humidity. A null temperature skips both stages for this tick.
        /// </summary>
        private void UpdateTemperatureControl()
        {
            if (updatingTemperatureCtrl)
            {
                return;
            }
            try
            {
                updatingTemperatureCtrl = true;
                var temp = CurrentTemperature;
                if (temp == null)
                {
                    return;
                }
                // Heat example with setpoint 20 and level-0 hysteresis 2: the valve turns on below
                // 18, turns off above 20, and keeps its state in between.
                if (FirstStageAlgorithm[currentMode] == CronoThermostatAlgorithm.OnOffHysteresis)
                {
                    if ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 0)) ||
                        (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 0)))
                    {
                        // The command is sent only when feedback shows it is needed. Wrappers
                        // without feedback and virtual feedback get the command on every tick.
                        if (OnOffValves[CurrentMode].OnOff == null || OnOffValves[CurrentMode].OnOff.UnderlyingChannelProperty.IsFeedbackVirtual || !OnOffValves[CurrentMode].OnOff.Feedback)
                        {
                            ElveVo.FireDiagnosticLog($"+++++ ChronoThermostat({Name})({classId}) cm={currentMode}, sp={setpoint}, t={temp} ON");
                            OnOffValves[CurrentMode].On();
                        }
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && temp > setpoint) || (CurrentMode == CoolHeatMode.Cool && temp < setpoint))
                    {
                        if (OnOffValves[CurrentMode].OnOff == null || OnOffValves[CurrentMode].OnOff.UnderlyingChannelProperty.IsFeedbackVirtual || OnOffValves[CurrentMode].OnOff.Feedback)
                        {
                            ElveVo.FireDiagnosticLog($"+++++ ChronoThermostat({Name})({classId}) cm={currentMode}, sp={setpoint}, t={temp} OFF");
                            OnOffValves[CurrentMode].Off();
                        }
                    }
                }
                else if (FirstStageAlgorithm[currentMode] == CronoThermostatAlgorithm.FanCoil)
                {
                    // Manual speed: with a fan mode selected and the error past level 0, that fan
                    // is driven.
                    if (CurrentFanMode != FanMode.Off &&
                        ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 0))
                        || (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 0))))
                    {
                        if (CurrentFanMode == FanMode.Fan1)
                        {
                            // CheckFans takes the fan to run, the two fans to stop, and the
                            // inertia to store for the next switch.
                            CheckFans(Fan1, Fan2, Fan3, FanInertiaTimes[0]);
                        }
                        else if (CurrentFanMode == FanMode.Fan2)
                        {
                            CheckFans(Fan2, Fan1, Fan3, FanInertiaTimes[1]);
                        }
                        else if (CurrentFanMode == FanMode.Fan3)
                        {
                            CheckFans(Fan3, Fan2, Fan1, FanInertiaTimes[2]);
                        }
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 3))
                            || (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 3)))
                    {
                        CheckFans(Fan3, Fan2, Fan1, FanInertiaTimes[2]);
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 2))
                            || (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 2)))
                    {
                        CheckFans(Fan2, Fan1, Fan3, FanInertiaTimes[1]);
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 1))
                            || (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 1)))
                    {
                        CheckFans(Fan1, Fan2, Fan3, FanInertiaTimes[0]);
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && temp < setpoint - GetHysteresis(currentMode, 0))
                            || (CurrentMode == CoolHeatMode.Cool && temp > setpoint + GetHysteresis(currentMode, 0)))
                    {
                        if (OnOffValves[CurrentMode]?.OnOff?.Feedback == true)
                            OnOffValves[CurrentMode]?.On();

                        if (!AllFansOff)
                        {
                            Fan1?.Off();
                            Fan2?.Off();
                            Fan3?.Off();
                            fanOffTime = DateTime.Now;
                        }
                    }
                    //Se la temperatura corrente supera il setpoint spengo le ventole e chiudo la valvola
                    else if (CurrentMode == CoolHeatMode.Heat && temp > setpoint || (CurrentMode == CoolHeatMode.Cool && temp < setpoint))
                    {
                        // Both modes' valves are closed, not only the current mode's.
                        if (OnOffValves[CoolHeatMode.Cool]?.OnOff?.Feedback == true)
                            OnOffValves[CoolHeatMode.Cool]?.Off();
                        if (OnOffValves[CoolHeatMode.Heat]?.OnOff?.Feedback == true)
                            OnOffValves[CoolHeatMode.Heat]?.Off();

                        if (!AllFansOff)
                        {
                            Fan1?.Off();
                            Fan2?.Off();
                            Fan3?.Off();
                            fanOffTime = DateTime.Now;
                        }
                    }
                }

                else if (FirstStageAlgorithm[currentMode] == CronoThermostatAlgorithm.PiPwm)
                {
                    //Controllo se il timer non è già attivo
                    if (piTimer == null)
                    {
                        // Example with bandwidth 2 and 240 minutes: kp is 0.5 and ki is 0.5/14400,
                        // about 0.0000347 per degree-second. Once the timer exists,
                        // PiTimer_Elapsed drives the loop, and this block runs again only after
                        // Setpoint or ResetOutputs clears piTimer.
                        kp = 1 / (CurrentMode == CoolHeatMode.Cool ? CoolPiBandWidth : HeatPiBandWidth);
                        ki = kp / ((CurrentMode == CoolHeatMode.Cool ? CoolIntegrationTimeMin : HeatIntegrationTimeMin) * 60.0);
                        piLastActuation = DateTime.Now;
                        // Acts at once, rather than waiting one sample period for the first
                        // output.
                        PiUpdateActionControl(temp.Value);
                        piTimer = new System.Timers.Timer(piSampleTime);
                        piTimer.Elapsed += PiTimer_Elapsed;
                        piTimer.Start();
                    }
                }
                // Only the OnOffHysteresis second stage is driven. Any other value leaves the
                // second-stage outputs untouched.
                if (SecondStageAlgorithm != null &&
                    SecondStageAlgorithm[currentMode] != CronoThermostatAlgorithm.Disabled &&
                    SecondStageAlgorithm[currentMode] == CronoThermostatAlgorithm.OnOffHysteresis)
                {
                    if ((CurrentMode == CoolHeatMode.Heat && (setpoint - temp) >= (HeatSecondStageDelta + HeatSecondStageHysteresis)) ||
                        (CurrentMode == CoolHeatMode.Cool && (temp - setpoint) >= (CoolSecondStageDelta + CoolSecondStageHysteresis)))
                    {
                        SecondStageOnOffValves[CurrentMode]?.On();
                    }
                    else if ((CurrentMode == CoolHeatMode.Heat && (setpoint - temp) < HeatSecondStageDelta) ||
                             (CurrentMode == CoolHeatMode.Cool && (temp - setpoint) < CoolSecondStageDelta))
                    {
                        // The off branch switches off both modes' second-stage outputs.
                        SecondStageOnOffValves[CoolHeatMode.Cool]?.Off();
                        SecondStageOnOffValves[CoolHeatMode.Heat]?.Off();
                    }
                }
            }
            finally
            {
                updatingTemperatureCtrl = false;
            }
        }

        /// <summary>
        /// Fires every piSampleTime milliseconds. Each tick updates the integral, ends the PWM
        /// on-time, and at the end of the window recomputes the output.
        /// </summary>
        private void PiTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Thread.CurrentThread.SetName("CronoPiTimer");
            try
            {
                var temp = CurrentTemperature;
                if (temp == null)
                {
                    return;
                }

                //Leggo errore
                piErrorOld = piErrorCurr;
                piErrorCurr = setpoint - (double)temp.Value;

                //"Integral anti-windup"
                if (percentageOutput < 1)
                {
                    // Trapezoid step: with a 30-second sample and errors of 1.0 then 0.8, the sum
                    // grows by 30 × 0.9 = 27 degree-seconds.
                    piErrorSum += piSampleTime / 1000.0 * (piErrorOld + piErrorCurr) / 2;
                }
                // The cast truncates, so 30.9 seconds counts as 30.
                dutyCycleprogress = (int)(DateTime.Now - piLastActuation).TotalSeconds;

                // Setpoint reached (heat at or above it, cool at or below it): the output goes to
                // zero and the integral is cleared.
                if ((CurrentMode == CoolHeatMode.Heat && piErrorCurr <= 0)
                    || (CurrentMode == CoolHeatMode.Cool && piErrorCurr >= 0))
                {
                    if (CurrentPiOutputType[currentMode] == PiOutputType.Pwm)
                    {
                        OnOffValves[CurrentMode]?.Off();
                    }
                    else
                    {
                        ProportionalValves[CurrentMode]?.Set(0.0);
                    }
                    percentageOutput = 0;
                    piErrorSum = 0;
                }
                else
                {
                    //Uscita (OnOff) scatto a] percentuale errore
                    //Controllo tempo di attivazione
                    if (CurrentPiOutputType[currentMode] == PiOutputType.Pwm)
                    {
                        // Ends the on-time. Checks happen only at sample ticks, so with 30-second
                        // samples a 12-second on-time actually lasts about 30 seconds.
                        if (dutyCycleprogress > dutyCycleOnTime)
                        {
                            OnOffValves[CurrentMode]?.Off();
                        }
                    }
                    //Controllo stato di fine ciclo
                    if (dutyCycleprogress > (CurrentMode == CoolHeatMode.Cool ? CoolDutyCycleWindow : HeatDutyCycleWindow))
                    {
                        PiUpdateActionControl(temp.Value);
                    }
                }
            }
            finally
            {
                Thread.CurrentThread.SetName("0CronoPiTime");
            }
        }

        /// <summary>
        /// Example, heat: setpoint 21, temperature 20, zero integral, kp 0.5. The action is 0.5, so
        /// a 30-second window gets 15 seconds on. For cool, the action is negated, so 23 against a
        /// setpoint of 22 also gives 0.5.
        /// </summary>
        private void PiUpdateActionControl(double temperature)
        {
            // The local ki overrides the field, which removes the integral term for integration
            // times above 240 minutes.
            var ki = ((CurrentMode == CoolHeatMode.Cool ? CoolIntegrationTimeMin : HeatIntegrationTimeMin) > 240) ? 0 : this.ki;
            piActionControl = kp * (setpoint - temperature) + ki * piErrorSum;
            piLastActuation = DateTime.Now;

            percentageOutput = CurrentMode == CoolHeatMode.Heat ? Math.Max(Math.Min(piActionControl, 1.0), 0) : Math.Max(Math.Min(-piActionControl, 1.0), 0);
            dutyCycleOnTime = (int)TimeSpan.FromSeconds(percentageOutput * (CurrentMode == CoolHeatMode.Cool ? CoolDutyCycleWindow : HeatDutyCycleWindow)).TotalSeconds;
            
            // A zero output sends no command here. Switching off happens in PiTimer_Elapsed.
            if (percentageOutput == 0.0)
            {
                return;
            }      
            if (CurrentPiOutputType[currentMode] == PiOutputType.Pwm)
            {
                // A PWM cycle starts with the valve on. PiTimer_Elapsed turns it off after
                // dutyCycleOnTime.
                OnOffValves[CurrentMode]?.On();
            }
            else
            {
                if (Math.Abs((ProportionalValves[CurrentMode]?.Get() ?? 0.0) - percentageOutput) >= (currentMode == CoolHeatMode.Cool ? CoolSendPercCommandMinDelta / 100.0 : HeatSendPercCommandMinDelta / 100.0))
                {
                    ProportionalValves[CurrentMode]?.Set(percentageOutput);
                }
            }
        }

        /// <summary>
        /// If the requested fan is already on, nothing happens. Otherwise the first call stops the
        /// other fans and stamps fanOffTime. A later call, once inertiaTime seconds have passed,
        /// opens the valve, starts the fan and stores nextInertiaTime as the wait before the next
        /// change.
        /// </summary>
        private void CheckFans(IOnOff OnFan, IOnOff OffFan1, IOnOff OffFan2, int nextInertiaTime)
        {
            if (OnFan == null)
            {
                return;
            }
            if (!OnFan.OnOff.Feedback)
            {
                if ((OffFan1 != null && OffFan1.OnOff.Feedback) || (OffFan2 != null && OffFan2.OnOff.Feedback))
                {
                    OffFan1?.Off();
                    OffFan2?.Off();
                    fanOffTime = DateTime.Now;
                }
                else if ((DateTime.Now - fanOffTime).TotalSeconds >= inertiaTime)
                {
                    inertiaTime = nextInertiaTime;
                    OnOffValves[CurrentMode]?.On();
                    OnFan.On();
                }
            }
        }

        /// <summary>
        /// Sums entries 0 through hysNumber. With the defaults, level 2 gives 2 + 3 + 4 = 9. The
        /// array needs hysNumber + 1 entries.
        /// </summary>
        private double GetHysteresis(CoolHeatMode mode, int hysNumber)
        {
            double totalHys = 0.0;
            for (int i = 0; i < (hysNumber + 1); i++)
            {
                totalHys += mode == CoolHeatMode.Cool ? CoolHysteresis[i] : HeatHysteresis[i];
            }
            return totalHys;
        }
        #endregion

        #region Thermostat management
        /// <summary>
        /// Changing the value disposes the PI timer, so the next 5-second tick rebuilds the gains
        /// and actuates right away.
        /// </summary>
        public virtual double Setpoint
        {
            get
            {
                return setpoint;
            }
            set
            {
                if (value != setpoint)
                {
                    setpoint = value;
                    if (piTimer != null)
                    {
                        piTimer.Dispose();
                        piTimer = null;
                    }

                    FirePropertyChanged(nameof(Setpoint));
                }
            }
        }

        /// <summary>
        /// Adds the non-null channels. The sensor and humidifier interfaces are cast to
        /// FunctionChannel, which throws if the assigned object is not one.
        /// </summary>
        [ExcludeFromJson()]
        public override IEnumerable<object> ReferencedObjects =>
            base.ReferencedObjects.Concat(
                (new object[] { ValveFunctionChannel, ValveFunctionChannel2, SecondStageValveFunctionChannel, SecondStageValveFunctionChannel2, (FunctionChannel)HumiditySensor, (FunctionChannel)TemperatureSensor, (FunctionChannel)HumidifierOnOffActuator }).Where(x => x != null));

        #endregion
        #region Cool/Heat management internal classes

        /// <summary>
        /// Exposes the heat side of an IValve as an on/off output. It has no feedback, so OnOff is
        /// null, and Toggle throws NotSupportedException.
        /// </summary>
        internal class HeatValveToIOnOff : IOnOff
        {
            private IValve v;

            public HeatValveToIOnOff(IValve valve)
            {
                v = valve;
            }

            public IStateProperty<bool> OnOff { get { return null; } }

            public void Off()
            {
                v.TurnOffHeat();
            }
            public void On()
            {
                v.TurnOnHeat();
            }


            public void Toggle()
            {
                throw new NotSupportedException();
            }

        }

        /// <summary>
        /// Cool counterpart of HeatValveToIOnOff, with the same lack of feedback and unsupported
        /// Toggle.
        /// </summary>
        internal class CoolValveToIOnOff : IOnOff
        {
            private IValve v;

            public CoolValveToIOnOff(IValve valve)
            {
                v = valve;
            }

            public IStateProperty<bool> OnOff { get { return null; } }

            public void Off()
            {
                v.TurnOffCool();
            }
            public void On()
            {
                v.TurnOnCool();
            }


            public void Toggle()
            {
                throw new NotSupportedException();
            }

        }

        /// <summary>
        /// Writes the fraction to the heat aperture as a float and reads it back from the heat
        /// aperture feedback.
        /// </summary>
        internal class HeatProportionalValveToIPercentageSettable : IPercentage
        {
            private IProportionalValve v;

            public HeatProportionalValveToIPercentageSettable(IProportionalValve valve)
            {
                v = valve;
            }

            public void Set(double p)
            {
                v.SetHeatValue((float)p);
            }

            public double Get()
            {
                return v.HeatAperture.Feedback;
            }
        }

        /// <summary>
        /// Same as the heat adapter, but it uses the cool aperture.
        /// </summary>
        internal class CoolProportionalValveToIPercentageSettable : IPercentage
        {
            private IProportionalValve v;

            public CoolProportionalValveToIPercentageSettable(IProportionalValve valve)
            {
                v = valve;
            }

            public void Set(double p)
            {
                v.SetCoolValue((float)p);
            }

            public double Get()
            {
                return v.CoolAperture.Feedback;
            }
        }

        /// <summary>
        /// Passes the fraction through unchanged and reads the value feedback.
        /// </summary>
        internal class GenericToIPercentageSettable : IPercentage
        {
            private IGeneric v;

            public GenericToIPercentageSettable(IGeneric valve)
            {
                v = valve;
            }

            public double Get()
            {
                return v.Value.Feedback;
            }

            public void Set(double p)
            {
                v.SetValue(p);
            }
        }

        /// <summary>
        /// Null until assigned. Init and the update tick index it directly.
        /// </summary>
        private Dictionary<CoolHeatMode, CronoThermostatAlgorithm> firstStageAlgorithm;
        private Dictionary<CoolHeatMode, CronoThermostatAlgorithm> secondStageAlgorithm;
        /// <summary>
        /// Seconds CheckFans waits after a fan shutdown. It starts at 0, so the first fan start has
        /// no wait, and afterwards it holds the inertia of the last fan started.
        /// </summary>
        private int inertiaTime;

        /// <summary>
        /// Null when the sensor, its temperature property or its feedback is missing. Otherwise it
        /// is the reading plus TemperatureOffset.
        /// </summary>
        [ExcludeFromJson()]
        public double? CurrentTemperature =>
          TemperatureSensor?.Temperature?.Feedback + TemperatureOffset;

        #endregion
    }
}
