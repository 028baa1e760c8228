/*
 * Drives a carousel of advanced settings pages for one thermostat. It maps that thermostat's
 * configuration onto bindable properties and writes user changes back into
 * DataService.CurrentThermostatConfigParameters and DataService.CurrentThermostatServerConfig.
 * Init loads the values from those two objects once the thermostat arrives as navigation data.
 * Selection properties mostly update UI state only; a companion command or a popup picker's
 * OnDismiss callback then commits each change. Temperatures are held in Celsius in the
 * configuration and shown in CacheService.CurrentTemperatureUnitMeasure, so they are converted on
 * load, on carousel scroll and again on save. Button commands switch pages through
 * CarouselPosition, while geofencing device changes call RestServices at once and reload the
 * device list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.Cells;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using static JalnoVel.Services.RestService.RestServices;
using ZenbetoGeofence = Plugin.Geofence.Geofence;
using Picker = JalnoVel.Pages.Popups.Picker;
using Rg.Plugins.Popup.Services;
using Command = Xamarin.Forms.Command;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using Plugin.DeviceInfo;
using Plugin.Geofence;
using Xamarin.Forms;
using ThermoregulationAlgorithm = Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm;

namespace JalnoVel.PageModels.ThermostatAdvancedSettingsPageModels
{
    /// <summary>
    /// Works through inherited members such as DataService, CacheService, CarouselPosition,
    /// CurrentPage, TemperatureMeasureUnitText, DonePageButtonIsEnabled, _thermostat and the page
    /// navigation commands, which the constructor replaces with handlers for this carousel.
    /// </summary>
    public class ThermostatAdvancedSettingsPageModel : ThermostatSettingsBasePageModel
    {
        /// <summary>
        /// Built once in the constructor by CreateActionPicker. The same popup instance, with its
        /// OnDismiss closure, is pushed again on every tap of the enter-home action row;
        /// _exitActionPicker plays the same part for the exit-home row.
        /// </summary>
        private Picker _enterActionPicker;
        private Picker _exitActionPicker;

        private string _subheaderLabelText;
        private int _hotelModeControlSelectedIndex;
        private bool _hotelSetpointMaxDeltaIsEnabled;
        /// <summary>
        /// Holds the value in the display unit; the configuration's HotelSetpointMaxDelta keeps the
        /// Celsius value.
        /// </summary>
        private float _hotelSetpointMaxDelta;
        private string _currentUnitMeasure;
        /// <summary>
        /// Mirrors the configuration's Thermoregulation value. Its setter also drives the
        /// description text and whether the humidity control button is visible.
        /// </summary>
        private ThermoregulationAlgorithm _thermoregulationAlgorithmSelectedItem;
        private ICommand _thermoregulationAlgorithmSelectedCommand;
        private string _thermoregulationAlgorithmDescriptionText;
        private bool _operatingModeDataSwitchIsOn;
        private ICommand _operatingModeDataSwitchCommand;
        /// <summary>
        /// Parsed from the server config's season start strings, and formatted back into them, with
        /// UIConstants.SeasonStartDateFormatString. _summerStartDateTime works the same way.
        /// </summary>
        private DateTime _winterStartDateTime;
        private DateTime _summerStartDateTime;
        private string _heatControlAlgorithmButtonText;
        private string _coolControlAlgorithmButtonText;
        private bool _humidityControlButtonIsVisible;
        /// <summary>
        /// Chooses how the aux row behaves. The two ambient kinds show a percentage, the floor kind
        /// shows an alarm temperature, and Disabled collapses the row.
        /// </summary>
        private AuxTemperatureSensorFunction _auxSensorSelectedItem;
        private string _auxDescriptionLabelText;
        private bool _auxSensorExpandableIsExpanded;
        private int _auxTemperatureSensorWeigth;
        /// <summary>
        /// Holds the percentage picked for an ambient aux sensor. Init loads it from the
        /// configuration's AuxTemperatureSensorWeigth, and the ambient picker stores it back there.
        /// </summary>
        private int _auxTemperatureAmbientValue;
        /// <summary>
        /// Floor alarm temperature in the display unit, truncated to an int. The configuration
        /// keeps it in Celsius as a float.
        /// </summary>
        private int _floorTemperatureAlarmValue;
        private string _auxSensorValue;
        private bool _preactivationControlSelectedItem;
        private bool _preactivationDetailsExpandableViewIsExpanded;
        private string _preactivationGradientValueText;
        private string _preactivationIgnitionValueText;
        /// <summary>
        /// Temperature offset in the display unit. The configuration's TemperatureAdjustValue holds
        /// it in Celsius.
        /// </summary>
        private float _temperatureAdjustValue;
        private string _temperatureAdjustValueLabelText;
        private HumidityRegulationMode _humidityRegulationModeSelected;
        private int _humidityAdjustValue;
        private int _humidityThresholdValue;
        private int _humidityThresholdHysteresisValue;
        /// <summary>
        /// Can be forced to Locked by hotel mode. While hotel mode is on, _lockSettingIsEnabled
        /// keeps the user from changing it.
        /// </summary>
        private LockSettingsValue _lockSettingsSelectedItem;
        private ICommand _lockSettingsCommand;
        private bool _lockSettingIsEnabled;
        private TemperatureUnitMeasure _temperatureUnitMeasureSelected;
        private int _backlightValue;
        private bool _proximitySensorIsOn;
        private bool _displayOffInStandby;
        /// <summary>
        /// Index from a two-segment control, where 1 maps to AlternateDisplay true and any other
        /// index maps to false.
        /// </summary>
        private int _standbyAlternateDisplaySelected;
        private bool _audioIsOn;
        private string _thermostatNameEntryText;
        /// <summary>
        /// Loaded from the thermostat object rather than from the server config, and applied to the
        /// server config only through UpdateGeofence.
        /// </summary>
        private GeofencingEnabling _geofencingEnablingSelected;
        private GeofencingPushNotificationEnabling _geofencingPushNotificationEnabling;
        private string _enterHomeActionStringValue;
        private string _exitHomeActionStringValue;
        private bool _enablingCurrentDevice;
        private bool _enablingCurrentDeviceIsEnabled;
        private string _devicesListHeaderText;
        /// <summary>
        /// Replaced by a NoAction instance when the first picker option is chosen. Otherwise it is
        /// edited in place through the two-way bindings of the mode-and-temperature popup.
        /// </summary>
        private HomeAction _enterHomeAction;
        private HomeAction _exitHomeAction;
        private DataTemplate _geofencingEnabledDeviceDataTemplate;
        /// <summary>
        /// Cleared and refilled by GetGeofencingEnabledDevices rather than replaced, so views bound
        /// to it get collection-change notifications instead of a property change.
        /// </summary>
        private ObservableCollection<LocalizedSmartphone> _geofencingEnabledDevices;
        /// <summary>
        /// Set to one DefaultItemListCellHeight per device, so the list is sized to the number of
        /// entries.
        /// </summary>
        private int _geofencingDevicesListHeight;
        private ICommand _hotelSetpointMaxDeltaCommand;
        private ICommand _temperatureControlButtonCommand;
        private ICommand _geofencingButtonCommand;
        private ICommand _heatControlAlgorithmButtonCommand;
        private ICommand _coolControlAlgorithmButtonCommand;
        private ICommand _humidityControlButtonCommand;
        private ICommand _displayAndAudioButtonCommand;
        private ICommand _editThermostatNameButtonCommand;
        private ICommand _auxSensorEditButtonCommand;
        private ICommand _temperatureAdjustValueButtonCommand;
        private ICommand _algorithmParamsAlgoSelectedCommand;
        private ICommand _hysteresisTemperatureDataEditCommand;
        private ICommand _bandwidthDataEditCommand;
        private ICommand _cycleTimeDataEditCommand;
        private ICommand _integrationDataEditCommand;
        private ICommand _humidityThresholdButtonCommand;
        private ICommand _humidityThresholdHysteresisButtonCommand;
        private ICommand _humidityAdjustValueButtonCommand;
        private ICommand _backlightButtonCommand;
        private ICommand _geofencingEnablingSelectedCommand;
        private ICommand _enterHomeActionCommand;
        private ICommand _exitHomeActionCommand;
        private ICommand _geofencingEnabledDeviceDeleteCommand;
        private ICommand _enablingCurrentDeviceCommand;
        private ICommand _hotelModeSelectedCommand;
        private ICommand _startDateHeatCommand;
        private ICommand _startDateCoolCommand;
        private ICommand _auxSensorSelectedCommand;
        private ICommand _preactivationControlSelectedCommand;
        private ICommand _humidityRegulationModeSelectedCommand;
        private ICommand _temperatureUnitMeasureSelectedCommand;
        private ICommand _proximitySensorChangedCommand;
        private ICommand _displayOffChangedCommand;
        private ICommand _standbyAlternateDisplaySelectedCommand;
        private ICommand _audioChangedCommand;

        public string SubheaderLabelText
        {
            get => _subheaderLabelText;
            set
            {
                _subheaderLabelText = value;
                RaisePropertyChanged();
            }
        }

        /// <summary> 
        /// Index of selected hotel mode in the segmented control 
        /// 0: OFF
        /// 1: ON
        /// </summary>
        public int HotelModeControlSelectedIndex
        {
            get => _hotelModeControlSelectedIndex;
            set
            {
                // Only UI state changes in this setter. HotelModeSelectedCommand is what writes
                // HotelMode, and the forced lock, into the configuration.
                _hotelModeControlSelectedIndex = value;

                // L'utente con HOTEL MODE deve allocarsi solo il LOCK SETTING SOFT. Va inoltre allocato il max delta che può accendersi e spegnersi con lo stesso pulsante prima di bloccarsi.
                if (HotelModeControlSelectedIndex == 1) 
                {
                    LockSettingsSelectedItem = LockSettingsValue.Locked; // con hotel mode si deve poter cambiare setpoint
                    LockSettingIsEnabled = false;
                    HotelSetpointMaxDeltaIsEnabled = true;
                }
                else
                {
                    // Any index other than 1, including 0, re-enables the lock picker and disables
                    // the max-delta control. It leaves LockSettingsSelectedItem at whatever value
                    // it had.
                    LockSettingIsEnabled = true;
                    HotelSetpointMaxDeltaIsEnabled = false;
                }
                
                RaisePropertyChanged();
            }
        }

        public bool HotelSetpointMaxDeltaIsEnabled
        {
            get => _hotelSetpointMaxDeltaIsEnabled;
            set
            {
                _hotelSetpointMaxDeltaIsEnabled = value;
                RaisePropertyChanged();
            }
        }

        public float HotelSetpointMaxDelta
        {
            // Bound as the start value of the max-delta popup. That popup's OnDismiss assigns the
            // confirmed value here, still in the display unit.
            get => _hotelSetpointMaxDelta;
            set
            {
                _hotelSetpointMaxDelta = value;
                RaisePropertyChanged();
            }
        }
        
        public string CurrentUnitMeasure
        {
            get => _currentUnitMeasure;
            set
            {
                _currentUnitMeasure = value;
                RaisePropertyChanged();
            }
        }

        public ThermoregulationAlgorithm ThermoregulationAlgorithmSelectedItem 
        {
            get => _thermoregulationAlgorithmSelectedItem;
            set { 
                // Refreshing the description before raising the change keeps the description label
                // and the humidity button in step with every assignment, including the one made in
                // Init.
                _thermoregulationAlgorithmSelectedItem = value; 
                UpdateThermoregulationAlgorithmDescriptionText(value);
                RaisePropertyChanged(); }
        }
        public ICommand ThermoregulationAlgorithmSelectedCommand
        {
            get => _thermoregulationAlgorithmSelectedCommand;
            set
            {
                _thermoregulationAlgorithmSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public string ThermoregulationAlgorithmDescriptionText
        {
            get => _thermoregulationAlgorithmDescriptionText;
            set
            {
                _thermoregulationAlgorithmDescriptionText = value;
                RaisePropertyChanged();
            }
        }

        public bool OperatingModeDataSwitchIsOn
        {
            get => _operatingModeDataSwitchIsOn;
            set
            {
                _operatingModeDataSwitchIsOn = value;
                // Calling SetDefaultStartDate here means toggling the switch changes the server
                // config at once. Turning it on may fill in default dates and always reparses both
                // into the DateTime properties, and turning it off clears both strings.
                // OperatingModeDataSwitchCommand then writes the strings again from the DateTime
                // properties.
                SetDefaultStartDate(value);

                RaisePropertyChanged();
            }
        }
        public ICommand OperatingModeDataSwitchCommand
        {
            get => _operatingModeDataSwitchCommand;
            set
            {
                _operatingModeDataSwitchCommand = value;
                RaisePropertyChanged();
            }
        }

        public DateTime WinterStartDateTime
        {
            get => _winterStartDateTime;
            set
            {
                _winterStartDateTime = value;
                RaisePropertyChanged();
            }
        }

        public DateTime SummerStartDateTime
        {
            get => _summerStartDateTime;
            set
            {
                _summerStartDateTime = value;
                RaisePropertyChanged();
            }
        }

        public string HeatControlAlgorithmButtonText
        {
            get => _heatControlAlgorithmButtonText;
            set
            {
                _heatControlAlgorithmButtonText = value;
                RaisePropertyChanged();
            }
        }

        public string CoolControlAlgorithmButtonText
        {
            get => _coolControlAlgorithmButtonText;
            set
            {
                _coolControlAlgorithmButtonText = value;
                RaisePropertyChanged();
            }
        }

        public bool HumidityControlButtonIsVisible
        {
            get => _humidityControlButtonIsVisible;
            set
            {
                _humidityControlButtonIsVisible = value;
                RaisePropertyChanged();
            }
        }

        public AuxTemperatureSensorFunction AuxSensorSelectedItem
        {
            get => _auxSensorSelectedItem;
            set
            {
                _auxSensorSelectedItem = value;
                // UpdateAuxSensorDescriptionText runs before the change is raised. Depending on
                // the kind, it may set AuxSensorValue, AuxDescriptionLabelText, the expander state
                // and, for Disabled, both default values.
                UpdateAuxSensorDescriptionText(value);
                RaisePropertyChanged();
            }
        }

        public string AuxDescriptionLabelText
        {
            get => _auxDescriptionLabelText;
            set
            {
                _auxDescriptionLabelText = value;
                RaisePropertyChanged();
            }
        }

        public bool AuxSensorExpandableIsExpanded
        {
            get => _auxSensorExpandableIsExpanded;
            set
            {
                _auxSensorExpandableIsExpanded = value;
                RaisePropertyChanged();
            }
        }

        public int AuxTemperatureSensorWeigth
        {
            get => _auxTemperatureSensorWeigth;
            set
            {
                _auxTemperatureSensorWeigth = value;
                RaisePropertyChanged();
            }
        }

        public int AuxTemperatureAmbientValue
        {
            get => _auxTemperatureAmbientValue;
            set
            {
                _auxTemperatureAmbientValue = value;
                // Only the two ambient sensor kinds show this value. For example, 30 becomes the
                // label "30 %"; for the floor kind or Disabled the label is left as it was.
                if (AuxSensorSelectedItem == AuxTemperatureSensorFunction.Ambient_GW1x900 || AuxSensorSelectedItem == AuxTemperatureSensorFunction.Ambient_GW10800) {
                    AuxSensorValue = _auxTemperatureAmbientValue + " %";
                }
                RaisePropertyChanged();
            }
        }
        
        public int FloorTemperatureAlarmValue
        {
            get => _floorTemperatureAlarmValue;
            set
            {
                _floorTemperatureAlarmValue = value;
                // Only the floor sensor kind shows this value. For example, 50 is formatted with
                // "0.0" to "50.0", followed by a space and TemperatureMeasureUnitText.
                if (AuxSensorSelectedItem == AuxTemperatureSensorFunction.Floor_GW10800)
                {
                    AuxSensorValue = _floorTemperatureAlarmValue.ToString("0.0") + " " + TemperatureMeasureUnitText;
                }
                RaisePropertyChanged();
            }
        }

        public string AuxSensorValue
        {
            get => _auxSensorValue;
            set
            {
                _auxSensorValue = value;
                RaisePropertyChanged();
            }
        }

        public bool PreactivationControlSelectedItem
        {
            get => _preactivationControlSelectedItem;
            set
            {
                _preactivationControlSelectedItem = value;
                // The details expander simply mirrors the preactivation switch: it opens when the
                // switch turns on and closes when it turns off.
                PreactivationDetailsExpandableViewIsExpanded = value;
                RaisePropertyChanged();
            }
        }

        public bool PreactivationDetailsExpandableViewIsExpanded
        {
            get => _preactivationDetailsExpandableViewIsExpanded;
            set
            {
                _preactivationDetailsExpandableViewIsExpanded = value;
                RaisePropertyChanged();
            }
        }

        public string PreactivationGradientValueText
        {
            get => _preactivationGradientValueText;
            set
            {
                _preactivationGradientValueText = value;
                RaisePropertyChanged();
            }
        }

        public string PreactivationIgnitionValueText
        {
            get => _preactivationIgnitionValueText;
            set
            {
                _preactivationIgnitionValueText = value;
                RaisePropertyChanged();
            }
        }

        public float TemperatureAdjustValue
        {
            get => _temperatureAdjustValue;
            set
            {
                _temperatureAdjustValue = value;

                // Each assignment is logged, both from the picker's confirmation and from the
                // reload when the carousel scrolls to page 1.
                TKLog.Log("Temperature Adjust Value changed: " + _temperatureAdjustValue);

                RaisePropertyChanged();
            }
        }

        public string TemperatureAdjustValueLabelText
        {
            get => _temperatureAdjustValueLabelText;
            set
            {
                _temperatureAdjustValueLabelText = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Like the other ICommand properties, this one is assigned once in the constructor, and
        /// its setter only raises change notification.
        /// </summary>
        public ICommand TemperatureAdjustValueButtonCommand
        {
            get => _temperatureAdjustValueButtonCommand;
            set
            {
                _temperatureAdjustValueButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand AlgorithmParamsAlgoSelectedCommand
        {
            get => _algorithmParamsAlgoSelectedCommand;
            set {
                _algorithmParamsAlgoSelectedCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HysteresisTemperatureDataEditCommand   
        {
            get => _hysteresisTemperatureDataEditCommand;
            set {
                _hysteresisTemperatureDataEditCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand BandwidthDataEditCommand
        {
            get => _bandwidthDataEditCommand;
            set {
                _bandwidthDataEditCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand CycleTimeDataEditCommand
        {
            get => _cycleTimeDataEditCommand;
            set {
                _cycleTimeDataEditCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand IntegrationDataEditCommand
        {
            get => _integrationDataEditCommand;
            set {
                _integrationDataEditCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Decides whether SaveAlgoParamsForCurrentMode writes into the heat or the cool slot. The
        /// heat and cool buttons set it before loading AlgorithmParams, and it starts as Heat.
        /// </summary>
        private CoolHeatMode _currentAlgorithmModeSelected = CoolHeatMode.Heat;

        private string _algorithmParamsTitleText;

        public string AlgorithmParamsTitleText
        {
            get => _algorithmParamsTitleText;
            set {
                _algorithmParamsTitleText = value;
                RaisePropertyChanged();
            }
        }

        private AlgoParams _algorithmParams;
        public AlgoParams AlgorithmParams
        {
            get => _algorithmParams;
            set
            {
                // The backing field is assigned first because the AlgorithmParamsAlgoSelected
                // setter writes back into _algorithmParams.Algo; in the other order that write
                // would go to the previous object. The members of the value are read directly, so
                // it must not be null.
                _algorithmParams = value;

                // Inizializzo campi in binding con la UI
                AlgorithmParamsAlgoSelected = _algorithmParams.Algo;
                
                // Bandwidth is copied as stored in the configuration, in Celsius.
                // OnCarouselScrolled converts it to the display unit when page 2 is reached,
                // together with the hysteresis value, which is not set here.
                BandwidthTemperatureValue = _algorithmParams.Bandwidth;
                CycleTimeValue = _algorithmParams.CycleTime;
                IntegrationValue = _algorithmParams.IntegrationTime;
                
                RaisePropertyChanged();
            }
        }
        
        private ControlAlgoritm _algorithmParamsAlgoSelected;
        public ControlAlgoritm AlgorithmParamsAlgoSelected
        {
            get => _algorithmParamsAlgoSelected;
            set
            {
                _algorithmParamsAlgoSelected = value;
                // Writes through to _algorithmParams, so AlgorithmParams must already be set. The
                // change reaches the configuration only when AlgorithmParamsAlgoSelectedCommand
                // runs SaveAlgoParamsForCurrentMode.
                _algorithmParams.Algo = value;

                // The hysteresis row is visible only for the OnOff algorithm; any other algorithm
                // hides it.
                AlgorithmParamsOnOffHysteresisIsVisible = _algorithmParamsAlgoSelected.Equals(ControlAlgoritm.OnOff);
                
                RaisePropertyChanged();
            }
        }

        private bool _algorithmParamsOnOffHysteresisIsVisible;

        public bool AlgorithmParamsOnOffHysteresisIsVisible
        {
            get => _algorithmParamsOnOffHysteresisIsVisible;
            set {
                _algorithmParamsOnOffHysteresisIsVisible = value;
                // ForceLayout makes the page lay itself out again, so its sizing follows the
                // hysteresis row appearing or disappearing.
                CurrentPage.ForceLayout();
                RaisePropertyChanged();
            }
        }

        private float _hysteresisTemperatureValue;

        /// <summary>
        /// Display-unit copy of AlgorithmParams.OnOffHysteresis. It is filled on scroll to page 2
        /// and by the hysteresis picker.
        /// </summary>
        public float HysteresisTemperatureValue
        {
            get => _hysteresisTemperatureValue;
            set
            {
                _hysteresisTemperatureValue = value;
                RaisePropertyChanged();
            }
        }
        
        private float _bandwidthTemperatureValue;

        public float BandwidthTemperatureValue
        {
            get => _bandwidthTemperatureValue;
            set
            {
                _bandwidthTemperatureValue = value;
                RaisePropertyChanged();
            }
        }
        
        private int _cycleTimeValue;
        public int CycleTimeValue
        {
            // Minutes chosen from UIConstants.CycleTimeValues. The cycle-time picker copies them
            // into AlgorithmParams.CycleTime without conversion, because they are not
            // temperatures.
            get => _cycleTimeValue;
            set
            {
                _cycleTimeValue = value;
                RaisePropertyChanged();
            }
        }
        
        private int _integrationValue;
        public int IntegrationValue
        {
            get => _integrationValue;
            set
            {
                _integrationValue = value;
                RaisePropertyChanged();
            }
        }

        public HumidityRegulationMode HumidityRegulationModeSelected
        {
            get => _humidityRegulationModeSelected;
            set
            {
                // Only the expander depends on this setter. HumidityRegulationModeSelectedCommand
                // is what stores the mode in the configuration.
                _humidityRegulationModeSelected = value;
                HumidityThresholdIsExpanded =
                    !value.Equals(HumidityRegulationMode.Disabled); // Expand if humidity regulation is enabled.
                RaisePropertyChanged();
            }
        }

        public int HumidityAdjustValue
        {
            get => _humidityAdjustValue;
            set
            {
                _humidityAdjustValue = value;
                RaisePropertyChanged();
            }
        }

        public int HumidityThresholdValue
        {
            get => _humidityThresholdValue;
            set
            {
                _humidityThresholdValue = value;
                RaisePropertyChanged();
            }
        }

        public int HumidityThresholdHysteresisValue
        {
            get => _humidityThresholdHysteresisValue;
            set
            {
                _humidityThresholdHysteresisValue = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HumidityThresholdButtonCommand
        {
            get => _humidityThresholdButtonCommand;
            set
            {
                _humidityThresholdButtonCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HumidityThresholdHysteresisButtonCommand
        {
            get => _humidityThresholdHysteresisButtonCommand;
            set
            {
                _humidityThresholdHysteresisButtonCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HumidityAdjustValueButtonCommand
        {
            get => _humidityAdjustValueButtonCommand;
            set
            {
                _humidityAdjustValueButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        private bool _humidityThresholdIsExpanded;

        public bool HumidityThresholdIsExpanded
        {
            get => _humidityThresholdIsExpanded;
            set
            {
                _humidityThresholdIsExpanded = value;
                RaisePropertyChanged();
            }
        }

        public LockSettingsValue LockSettingsSelectedItem
        {
            get => _lockSettingsSelectedItem;
            set
            {
                // Assigned by the lock picker, by Init, and by the hotel-mode setter and command.
                // LockSettingsCommand copies it into the configuration.
                _lockSettingsSelectedItem = value;
                RaisePropertyChanged();
            }
        }

        public ICommand LockSettingsCommand
        {
            get => _lockSettingsCommand;
            set
            {
                _lockSettingsCommand = value;
                RaisePropertyChanged();
            }
        }

        public bool LockSettingIsEnabled
        {
            get => _lockSettingIsEnabled;
            set
            {
                // False while hotel mode is on, so the lock picker cannot be moved away from
                // Locked.
                _lockSettingIsEnabled = value;
                RaisePropertyChanged();
            }
        }

        public TemperatureUnitMeasure TemperatureUnitMeasureSelected
        {
            get => _temperatureUnitMeasureSelected;
            set
            {
                // Loaded in Init only when the configuration has a unit string.
                // TemperatureUnitMeasureSelectedCommand stores its string form back.
                _temperatureUnitMeasureSelected = value;
                RaisePropertyChanged();
            }
        }

        public int BacklightValue
        {
            get => _backlightValue;
            set
            {
                _backlightValue = value;
                RaisePropertyChanged();
            }
        }

        public bool ProximitySensorIsOn
        {
            get => _proximitySensorIsOn;
            set
            {
                _proximitySensorIsOn = value;
                RaisePropertyChanged();
            }
        }

        public bool DisplayOffInStandby
        {
            get => _displayOffInStandby;
            set
            {
                _displayOffInStandby = value;
                RaisePropertyChanged();
            }
        }

        public int StandbyAlternateDisplaySelected
        {
            get => _standbyAlternateDisplaySelected;
            set
            {
                _standbyAlternateDisplaySelected = value;
                RaisePropertyChanged();
            }
        }

        public bool AudioIsOn
        {
            get => _audioIsOn;
            set
            {
                _audioIsOn = value;
                RaisePropertyChanged();
            }
        }

        public string ThermostatNameEntryText
        {
            get => _thermostatNameEntryText;
            set
            {
                // The stored text is whatever RemoveQuotes returns. The Done button is enabled
                // only while that result is non-empty, which also gates the rename on page 5.
                _thermostatNameEntryText = value.RemoveQuotes();
                DonePageButtonIsEnabled = !string.IsNullOrEmpty(_thermostatNameEntryText);
                RaisePropertyChanged();
            }
        }

        public GeofencingEnabling GeofencingEnablingSelected
        {
            get => _geofencingEnablingSelected;
            set
            {
                // Choosing a mode is not saved here; GeofencingEnablingSelectedCommand applies it
                // through UpdateGeofence.
                _geofencingEnablingSelected = value;
                EnablingCurrentDeviceIsEnabled =
                    !_geofencingEnablingSelected.Equals(GeofencingEnabling.Disabled); // Current device cannot be disabled if geofencing is completely disabled.
                RaisePropertyChanged();
            }
        }
        
        public GeofencingPushNotificationEnabling GeofencingPushNotificationEnabling
        {
            get => _geofencingPushNotificationEnabling;
            set
            {
                _geofencingPushNotificationEnabling = value;
                // Unlike most setters here, this one writes straight into the server config, so
                // the assignment in SetGeofencingEnablingSegmentedControl also passes through it.
                // Allow maps to true and Deny maps to false.
                DataService.CurrentThermostatServerConfig.AskUserConfirmForGeofencingAction = _geofencingPushNotificationEnabling.Equals(GeofencingPushNotificationEnabling.Allow);
                RaisePropertyChanged();
            }
        }

        public string EnterHomeActionStringValue
        {
            get => _enterHomeActionStringValue;
            set
            {
                _enterHomeActionStringValue = value;
                RaisePropertyChanged();
            }
        }

        public string ExitHomeActionStringValue
        {
            get => _exitHomeActionStringValue;
            set
            {
                _exitHomeActionStringValue = value;
                RaisePropertyChanged();
            }
        }

        public bool EnablingCurrentDevice
        {
            get => _enablingCurrentDevice;
            set
            {
                // Bound to the current-device switch. GetGeofencingEnabledDevices overwrites it
                // from the server list, and UpdateGeofence forces it to false when geofencing is
                // disabled.
                _enablingCurrentDevice = value;
                RaisePropertyChanged();
            }
        }

        public bool EnablingCurrentDeviceIsEnabled
        {
            get => _enablingCurrentDeviceIsEnabled;
            set
            {
                _enablingCurrentDeviceIsEnabled = value;
                RaisePropertyChanged();
            }
        }

        public string DevicesListHeaderText
        {
            get => _devicesListHeaderText;
            set
            {
                _devicesListHeaderText = value;
                RaisePropertyChanged();
            }
        }

        public HomeAction EnterHomeAction
        {
            get => _enterHomeAction;
            set
            {
                _enterHomeAction = value;
                RaisePropertyChanged();
            }
        }

        public HomeAction ExitHomeAction
        {
            get => _exitHomeAction;
            set
            {
                _exitHomeAction = value;
                RaisePropertyChanged();
            }
        }
        
        public DataTemplate GeofencingEnabledDeviceDataTemplate
        {
            // Set once in the constructor. It creates a LocalizedSmartphoneCell per device and
            // wires each cell's delete tap to this page model.
            get => _geofencingEnabledDeviceDataTemplate;
            set
            {
                _geofencingEnabledDeviceDataTemplate = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<LocalizedSmartphone> GeofencingEnabledDevices
        {
            get => _geofencingEnabledDevices;
            set
            {
                _geofencingEnabledDevices = value;
                RaisePropertyChanged();
            }
        }

        public int GeofencingDevicesListHeight
        {
            get => _geofencingDevicesListHeight;
            set
            {
                _geofencingDevicesListHeight = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HotelSetpointMaxDeltaCommand
        {
            get => _hotelSetpointMaxDeltaCommand;
            set
            {
                _hotelSetpointMaxDeltaCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand TemperatureControlButtonCommand
        {
            get => _temperatureControlButtonCommand;
            set
            {
                _temperatureControlButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand GeofencingButtonCommand
        {
            get => _geofencingButtonCommand;
            set
            {
                _geofencingButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand HeatControlAlgorithmButtonCommand
        {
            get => _heatControlAlgorithmButtonCommand;
            set
            {
                _heatControlAlgorithmButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand CoolControlAlgorithmButtonCommand
        {
            get => _coolControlAlgorithmButtonCommand;
            set
            {
                _coolControlAlgorithmButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand HumidityControlButtonCommand
        {
            get => _humidityControlButtonCommand;
            set
            {
                _humidityControlButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand DisplayAndAudioButtonCommand
        {
            get => _displayAndAudioButtonCommand;
            set
            {
                _displayAndAudioButtonCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand EditThermostatNameButtonCommand
        {
            get => _editThermostatNameButtonCommand;
            set
            {
                _editThermostatNameButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand AuxSensorEditButtonCommand
        {
            get => _auxSensorEditButtonCommand;
            set
            {
                _auxSensorEditButtonCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand BacklightButtonCommand
        {
            get => _backlightButtonCommand;
            set
            {
                _backlightButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand GeofencingEnablingSelectedCommand
        {
            get => _geofencingEnablingSelectedCommand;
            set
            {
                _geofencingEnablingSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand EnterHomeActionCommand
        {
            get => _enterHomeActionCommand;
            set
            {
                _enterHomeActionCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand ExitHomeActionCommand
        {
            get => _exitHomeActionCommand;
            set
            {
                _exitHomeActionCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand GeofencingEnabledDeviceDeleteCommand
        {
            get => _geofencingEnabledDeviceDeleteCommand;
            set
            {
                _geofencingEnabledDeviceDeleteCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand EnablingCurrentDeviceCommand
        {
            get => _enablingCurrentDeviceCommand;
            set
            {
                _enablingCurrentDeviceCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand HotelModeSelectedCommand
        {
            get => _hotelModeSelectedCommand;
            set
            {
                _hotelModeSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand StartDateHeatCommand
        {
            get => _startDateHeatCommand;
            set
            {
                _startDateHeatCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand StartDateCoolCommand
        {
            get => _startDateCoolCommand;
            set
            {
                _startDateCoolCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand AuxSensorSelectedCommand
        {
            get => _auxSensorSelectedCommand;
            set
            {
                _auxSensorSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand PreactivationControlSelectedCommand
        {
            get => _preactivationControlSelectedCommand;
            set
            {
                _preactivationControlSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand HumidityRegulationModeSelectedCommand
        {
            get => _humidityRegulationModeSelectedCommand;
            set
            {
                _humidityRegulationModeSelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand TemperatureUnitMeasureSelectedCommand
        {
            get => _temperatureUnitMeasureSelectedCommand;
            set
            {
                _temperatureUnitMeasureSelectedCommand = value;
                RaisePropertyChanged();
            }
        }
        
        public ICommand ProximitySensorChangedCommand
        {
            get => _proximitySensorChangedCommand;
            set
            {
                _proximitySensorChangedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand DisplayOffChangedCommand
        {
            get => _displayOffChangedCommand;
            set
            {
                _displayOffChangedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand StandbyAlternateDisplaySelectedCommand
        {
            get => _standbyAlternateDisplaySelectedCommand;
            set
            {
                _standbyAlternateDisplaySelectedCommand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand AudioChangedCommand
        {
            get => _audioChangedCommand;
            set
            {
                _audioChangedCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Builds the device-list template, the two reusable action pickers and every command, and
        /// replaces the inherited navigation commands. No configuration is read here; the
        /// thermostat and its settings arrive later in Init.
        /// </summary>
        public ThermostatAdvancedSettingsPageModel(IContainer container) : base(container)
        {
            // The lambda reads CacheService.InstallationUuid each time the template creates a
            // cell, not once when the template is built.
            GeofencingEnabledDeviceDataTemplate = new DataTemplate(() => new LocalizedSmartphoneCell(CacheService.InstallationUuid));
            // The explicit source makes every row's delete tap reach
            // GeofencingEnabledDeviceDeleteCommand on this page model, whatever the row's own
            // binding context is.
            GeofencingEnabledDeviceDataTemplate.SetBinding(LocalizedSmartphoneCell.DeleteTapCommandProperty, new Binding("GeofencingEnabledDeviceDeleteCommand", source: this));
            GeofencingEnabledDevices = new ObservableCollection<LocalizedSmartphone>();
            
            // The enter and exit pickers differ only in their header text and in which HomeAction
            // property their callbacks update.
            _enterActionPicker = CreateActionPicker(true);
            _exitActionPicker = CreateActionPicker(false);

            #region Commands

            HotelModeSelectedCommand = new Command(() =>
            {
                // Nothing happens when no configuration is loaded. Turning hotel mode off stores
                // HotelMode false but leaves the stored LockSettings as it was.
                if (DataService.CurrentThermostatConfigParameters != null)
                {
                    DataService.CurrentThermostatConfigParameters.HotelMode = HotelModeControlSelectedIndex == 1;

                    // L'utente con HOTEL MODE può accendere/spegnere con il pulsante soft L0. Il resto dei pulsanti oltre il max delta fissato deve dare il messaggio di blocco.
                    if (HotelModeControlSelectedIndex == 1)
                    {
                        LockSettingsSelectedItem = LockSettingsValue.Locked;
                        DataService.CurrentThermostatConfigParameters.LockSettings = LockSettingsValue.Locked;
                    }
                }
            });

            // Opens a temperature picker whose integer steps and bounds depend on whether the
            // current unit is Celsius. Its start value is bound to HotelSetpointMaxDelta.
            HotelSetpointMaxDeltaCommand = new TKCommand(async () =>
            {
                var hotelSetpointMaxDeltaPicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_hotel_mode_setpoint_subheader,
                    TemperatureIntValues = UIConstants.TemperatureHotelSetpointDeltaIntValues(CacheService.CurrentTemperatureUnitMeasure),
                    TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                    MinValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ?
                        UIConstants.MinHotelSetpointMaxDeltaCelsius : UIConstants.MinHotelSetpointMaxDeltaFahrenheit,
                    MaxValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ?
                        UIConstants.MaxHotelSetpointMaxDeltaCelsius : UIConstants.MaxHotelSetpointMaxDeltaFahrenheit,
                    ForceInitValue = false,
                    OnDismiss = (confirm, index, value) =>
                    {
                        // A cancelled dismissal returns early. A confirmed one is applied only
                        // when index is -2 and a value came back; every picker callback below
                        // repeats this check.
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        // This is an unboxing cast, so the picker must hand back a boxed decimal;
                        // any other boxed type throws InvalidCastException inside the callback.
                        decimal temperature = (decimal)value;
                        HotelSetpointMaxDelta = (float)temperature.ToDouble("0.0");
                        DataService.CurrentThermostatConfigParameters.HotelSetpointMaxDelta = (float)UnitConversionHelper.ConvertInRange(temperature, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius).ToDouble("0.0");
                    }
                };

                // The binding only supplies the popup's start value; the confirmed result is
                // applied in OnDismiss.
                hotelSetpointMaxDeltaPicker.SetBinding(TemperaturePopupPicker.TemperatureValueProperty, new Binding("HotelSetpointMaxDelta", source: this)); 
                
                // PushAsync shows the popup and completes without waiting for the user, so
                // OnDismiss runs later on its own.
                await PopupNavigation.Instance.PushAsync(hotelSetpointMaxDeltaPicker);
            });

            ThermoregulationAlgorithmSelectedCommand = new TKCommand(() =>
            {
                // Runs after the algorithm selection changes. It copies the selection into the
                // configuration; the description text was already updated by the property setter.
                DataService.CurrentThermostatConfigParameters.Thermoregulation = ThermoregulationAlgorithmSelectedItem;
            });

            TemperatureControlButtonCommand = new TKCommand(() =>
            {
                // Each button here opens a carousel page: 1 for temperature control, 2 for
                // algorithm parameters, 3 for humidity, 4 for display and audio, 5 for the name
                // edit and 6 for geofencing. PreviousPageButtonCommand and the carousel callbacks
                // rely on this same numbering.
                CarouselPosition = 1;
            });

            HumidityControlButtonCommand = new TKCommand(() =>
            {
                CarouselPosition = 3;
            });

            GeofencingButtonCommand = new TKCommand(() =>
            {
                CarouselPosition = 6;
            });

            LockSettingsCommand = new TKCommand(() =>
            {
                // Copies whatever the lock picker shows into the configuration, including a Locked
                // value forced by hotel mode.
                DataService.CurrentThermostatConfigParameters.LockSettings = LockSettingsSelectedItem;
            });

            DisplayAndAudioButtonCommand = new TKCommand(() =>
            {
                CarouselPosition = 4;
            });
            
            EditThermostatNameButtonCommand = new TKCommand(() =>
            {
                CarouselPosition = 5;
            });
            
            OperatingModeDataSwitchCommand = new TKCommand(() =>
            {
                // With the switch on, both DateTime values are written back in the season format;
                // with it off, both strings become null, matching what SetDefaultStartDate already
                // did in the setter.
                DataService.CurrentThermostatServerConfig.SummerStartDate = OperatingModeDataSwitchIsOn ? SummerStartDateTime.ToString(UIConstants.SeasonStartDateFormatString) : null;
                DataService.CurrentThermostatServerConfig.WinterStartDate = OperatingModeDataSwitchIsOn ? WinterStartDateTime.ToString(UIConstants.SeasonStartDateFormatString) : null;
            });

            // The heat start uses the winter date, and StartDateCoolCommand uses the summer date.
            // A confirmed date updates WinterStartDateTime and is saved, formatted, into the
            // server config right away.
            StartDateHeatCommand = new TKCommand(async () =>
            {
                var startWinterDayMonthPicker = new DayMonthPopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode_start_date_heat,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;

                        // An unboxing cast, so the day-month picker must return a boxed DateTime.
                        DateTime startDate = (DateTime)value;
                        WinterStartDateTime = startDate;
                        DataService.CurrentThermostatServerConfig.WinterStartDate = WinterStartDateTime.ToString(UIConstants.SeasonStartDateFormatString);
                    }
                };
                
                startWinterDayMonthPicker.SetBinding(DayMonthPopupPicker.DateTimeValueProperty, new Binding("WinterStartDateTime", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(startWinterDayMonthPicker);
            });

            StartDateCoolCommand = new TKCommand(async () =>
            {
                var startSummerDayMonthPicker = new DayMonthPopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode_start_date_cool,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;

                        DateTime startDate = (DateTime)value;
                        SummerStartDateTime = startDate;
                        DataService.CurrentThermostatServerConfig.SummerStartDate = SummerStartDateTime.ToString(UIConstants.SeasonStartDateFormatString);
                    }
                };
                
                startSummerDayMonthPicker.SetBinding(DayMonthPopupPicker.DateTimeValueProperty, new Binding("SummerStartDateTime", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(startSummerDayMonthPicker);
            });

            HeatControlAlgorithmButtonCommand = new TKCommand(() =>
            {
                // Order matters here. _currentAlgorithmModeSelected must be set before any save,
                // and AlgorithmParams must be set before moving to page 2, because the page-2
                // scroll handler reads AlgorithmParams for hysteresis and bandwidth.
                AlgorithmParamsTitleText = AppLocalizations.generic_heat;
                _currentAlgorithmModeSelected = CoolHeatMode.Heat;
                AlgorithmParams = DataService.CurrentThermostatConfigParameters.AlgoParams.Heat;
                CarouselPosition = 2;
            });

            CoolControlAlgorithmButtonCommand = new TKCommand(() =>
            {
                // Same steps as the heat button but on the cool parameters, so later saves go into
                // AlgoParams.Cool.
                AlgorithmParamsTitleText = AppLocalizations.generic_cool;
                _currentAlgorithmModeSelected = CoolHeatMode.Cool;
                AlgorithmParams = DataService.CurrentThermostatConfigParameters.AlgoParams.Cool;
                CarouselPosition = 2;
            });
            
            // Passes the method group, so every algorithm change writes AlgorithmParams back into
            // the heat or cool slot chosen by the last button pressed.
            AlgorithmParamsAlgoSelectedCommand = new TKCommand(SaveAlgoParamsForCurrentMode);

            HysteresisTemperatureDataEditCommand = new TKCommand(async () =>
            {
                // Bounds come from the OnOff hysteresis limits for the current unit;
                // ForceInitValue is false, as in the other temperature pickers.
                var hysteresisTemperaturePicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_hysteresis,
                    TemperatureIntValues = UIConstants.TemperatureHysteresisIntValues(CacheService.CurrentTemperatureUnitMeasure),
                    TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                    MinValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                        ? UIConstants.MinOnOffHysteresisCelsius 
                        : UIConstants.MinOnOffHysteresisFahrenheit,
                    MaxValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                        ? UIConstants.MaxOnOffHysteresisCelsius 
                        : UIConstants.MaxOnOffHysteresisFahrenheit,
                    ForceInitValue = false,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        decimal temperature = (decimal) value;
                        // HysteresisTemperatureValue stays in the display unit while
                        // AlgorithmParams gets Celsius. SaveAlgoParamsForCurrentMode then stores
                        // the whole parameter set in the current heat or cool slot.
                        HysteresisTemperatureValue = (float)temperature;
                        AlgorithmParams.OnOffHysteresis = (float)UnitConversionHelper.ConvertInRange(temperature, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                        SaveAlgoParamsForCurrentMode();
                    }
                };
                
                hysteresisTemperaturePicker.SetBinding(TemperaturePopupPicker.TemperatureValueProperty, new Binding("HysteresisTemperatureValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(hysteresisTemperaturePicker);
            });
            
            BandwidthDataEditCommand = new TKCommand(async () =>
            {
                // Same flow as the hysteresis picker, with the bandwidth bounds and integer steps
                // for the current unit.
                var bandwidthTemperaturePicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_bandwidth,
                    TemperatureIntValues = UIConstants.TemperatureBandwidthIntValues(CacheService.CurrentTemperatureUnitMeasure),
                    TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                    MinValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                        ? UIConstants.MinBandwidthCelsius
                        : UIConstants.MinBandwidthFahrenheit,
                    MaxValue = CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) 
                        ? UIConstants.MaxBandwidthCelsius
                        : UIConstants.MaxBandwidthFahrenheit,
                    ForceInitValue = false,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        decimal temperature = (decimal) value;
                        BandwidthTemperatureValue = (float)temperature;
                        // Bandwidth is saved in Celsius, so the next time page 2 is reached,
                        // OnCarouselScrolled converts it back for display.
                        AlgorithmParams.Bandwidth = (float)UnitConversionHelper.ConvertInRange(temperature, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                        SaveAlgoParamsForCurrentMode();
                    }
                };
                
                bandwidthTemperaturePicker.SetBinding(TemperaturePopupPicker.TemperatureValueProperty, new Binding("BandwidthTemperatureValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(bandwidthTemperaturePicker);
            });
            
            CycleTimeDataEditCommand = new TKCommand(async () =>
            {
                // Cycle time is picked from a fixed list of minute values and stored without unit
                // conversion.
                var bandwidthTemperaturePicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_cycle_time + " (min)",
                    ItemSource = UIConstants.CycleTimeValues,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        // An unboxing cast, so the picker must return a boxed int; the same holds
                        // for every ValuePopupPicker callback here.
                        int temperature = (int) value;
                        CycleTimeValue = temperature;
                        AlgorithmParams.CycleTime = CycleTimeValue;
                        SaveAlgoParamsForCurrentMode();
                    }
                };
                
                bandwidthTemperaturePicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("CycleTimeValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(bandwidthTemperaturePicker);
            });
            
            IntegrationDataEditCommand = new TKCommand(async () =>
            {
                // Integration time follows the cycle-time flow: the value is picked from
                // UIConstants.IntegrationValues, kept unconverted and saved through
                // SaveAlgoParamsForCurrentMode.
                var integrationPicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_integration_time + " (min)",
                    ItemSource = UIConstants.IntegrationValues,
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        int temperature = (int) value;
                        IntegrationValue = temperature;
                        AlgorithmParams.IntegrationTime = IntegrationValue;
                        SaveAlgoParamsForCurrentMode();
                    }
                };
                
                integrationPicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("IntegrationValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(integrationPicker);
            });

            AuxSensorSelectedCommand = new TKCommand(() =>
            {
                // Stores the chosen aux sensor kind. The row label and expander were already
                // updated by the AuxSensorSelectedItem setter.
                DataService.CurrentThermostatConfigParameters.AuxTemperatureSensor = AuxSensorSelectedItem;
            });

            AuxSensorEditButtonCommand = new TKCommand(async () =>
            {
                // Disabled has no case, so the edit button opens nothing when no aux sensor is
                // selected.
                switch (AuxSensorSelectedItem)
                {
                    case AuxTemperatureSensorFunction.Ambient_GW1x900:
                    case AuxTemperatureSensorFunction.Ambient_GW10800:
                        var auxTemperatureAmbientPicker = new ValuePopupPicker
                        {
                            HeaderText = AppLocalizations.thermostat_advanced_settings_page_temperature_aux_temperature_sensor_picker,
                            MeasureUnitText = "%", 
                            ItemSource = UIConstants.AuxTemperatureSensorWeightValues, 
                            OnDismiss = (confirm, index, value) =>
                            {
                                if (index != -2 || value == null) return;
                                // The picked percentage is stored unconverted as
                                // AuxTemperatureSensorWeigth, and the AuxTemperatureAmbientValue
                                // setter refreshes the row label.
                                AuxTemperatureAmbientValue = (int) value;

                                DataService.CurrentThermostatConfigParameters.AuxTemperatureSensorWeigth = AuxTemperatureAmbientValue;
                            }
                        };
                        auxTemperatureAmbientPicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("AuxTemperatureAmbientValue", source: this));
                        
                        await PopupNavigation.Instance.PushAsync(auxTemperatureAmbientPicker);
                        break;
                    
                    case AuxTemperatureSensorFunction.Floor_GW10800:
                        // The alarm values list depends on the current unit. The picked int is
                        // converted to Celsius with Convert rather than ConvertInRange and stored
                        // as a float.
                        var auxTemperatureFloorPicker = new ValuePopupPicker
                        {
                            HeaderText = AppLocalizations.thermostat_advanced_settings_page_temperature_aux_floor_picker,
                            MeasureUnitText = TemperatureMeasureUnitText, 
                            ItemSource = UIConstants.FloorTemperatureAlarmValues(CacheService.CurrentTemperatureUnitMeasure), 
                            OnDismiss = (confirm, index, value) =>
                            {
                                if (!confirm) return;
                                if (index != -2 || value == null) return;
                                int floorTemperatureAlarmValue = (int) value;
                                FloorTemperatureAlarmValue = floorTemperatureAlarmValue;
                                
                                // Global floor temperature alarm
                                DataService.CurrentThermostatConfigParameters.FloorTemperatureAlarmValue = (float)UnitConversionHelper.Convert(Convert.ToDecimal(floorTemperatureAlarmValue), CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                            }
                        };
                        auxTemperatureFloorPicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("FloorTemperatureAlarmValue", source: this));
            
                        await PopupNavigation.Instance.PushAsync(auxTemperatureFloorPicker);
                        break;
                }
            });

            PreactivationControlSelectedCommand = new TKCommand(() =>
            {
                // Copies the switch state into EnablePreactivation; the details expander already
                // followed it through the property setter.
                DataService.CurrentThermostatConfigParameters.EnablePreactivation = PreactivationControlSelectedItem;
            });

            TemperatureAdjustValueButtonCommand = new TKCommand(async () =>
            {
                TKLog.Log("Tap per modificare il fattore di correzione della temperatura");

                // Bounds are cast to decimal from the UIConstants limits for the current unit, so
                // they match the decimal values the picker works with.
                var temperatureAdjustPicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_temperature_adjust_value_subheader,
                    TemperatureIntValues = UIConstants.TemperatureAdjustIntValues(CacheService.CurrentTemperatureUnitMeasure),
                    TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                    MinValue = (decimal)(CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ?
                        UIConstants.MinTemperatureAdjustValueCelsius : UIConstants.MinTemperatureAdjustValueFahrenheit),
                    MaxValue = (decimal)(CacheService.CurrentTemperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ?
                        UIConstants.MaxTemperatureAdjustValueCelsius : UIConstants.MaxTemperatureAdjustValueFahrenheit),
                    ForceInitValue = false,
                    OnDismiss = (confirm, index, value) =>
                    {
                        // Logs every dismissal, including cancelled ones, before any check is
                        // applied.
                        TKLog.Log("On dismiss, confirm: " + (confirm ? "yes" : "no") + ", index: " + index + ", value: " + value);
                        
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        
                        decimal temperatureAdjustValue = (decimal) value;
                        TemperatureAdjustValue = (float) temperatureAdjustValue;

                        TKLog.Log("TemperatureAdjustValue: " + TemperatureAdjustValue);

                        // float.ToString follows the current culture, so 1.5 can show as "1.5" or
                        // "1,5".
                        TemperatureAdjustValueLabelText = TemperatureAdjustValue.ToString();

                        // Globally temperature adjust value.
                        DataService.CurrentThermostatConfigParameters.TemperatureAdjustValue = (float)UnitConversionHelper.ConvertInRange(temperatureAdjustValue, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                    }
                };
                temperatureAdjustPicker.SetBinding(TemperaturePopupPicker.TemperatureValueProperty, new Binding("TemperatureAdjustValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(temperatureAdjustPicker);
            });

            HumidityRegulationModeSelectedCommand = new TKCommand(() =>
            {
                // Copies the humidity mode into the configuration; the threshold expander already
                // followed it through the setter.
                DataService.CurrentThermostatConfigParameters.HumidityRegulation = HumidityRegulationModeSelected;
            });
            
            HumidityThresholdButtonCommand = new TKCommand(async () =>
            {
                // All three humidity pickers share one shape: a percent list from UIConstants,
                // with the picked int shown on the page and copied unconverted into the
                // configuration.
                var humidityThresholdPicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_humidity_humidity_threshold,
                    ItemSource = UIConstants.HumidityThresholdValues,
                    MeasureUnitText = "%",
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        int humidityThresholdValue = (int) value;
                        HumidityThresholdValue = humidityThresholdValue;
                        DataService.CurrentThermostatConfigParameters.HumidityThreshold = HumidityThresholdValue;
                    }
                };
                
                humidityThresholdPicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("HumidityThresholdValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(humidityThresholdPicker);
            });
            
            HumidityThresholdHysteresisButtonCommand = new TKCommand(async () =>
            {
                var humidityThresholdHysteresisPicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_humidity_humidity_threshold_hysteresis,
                    ItemSource = UIConstants.HumidityThresholdHysteresisValues,
                    MeasureUnitText = "%",
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        int humidityThresholdHystValue = (int) value;
                        HumidityThresholdHysteresisValue = humidityThresholdHystValue;
                        DataService.CurrentThermostatConfigParameters.HumidityThresholdHysteresis = HumidityThresholdHysteresisValue;
                    }
                };
                
                humidityThresholdHysteresisPicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("HumidityThresholdHysteresisValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(humidityThresholdHysteresisPicker);
            });
            
            HumidityAdjustValueButtonCommand = new TKCommand(async () =>
            {
                var humidityAdjustValuePicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_humidity_humidity_adjust_value,
                    ItemSource = UIConstants.HumidityAdjustValues,
                    MeasureUnitText = "%",
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        int humidityAdjustValue = (int) value;
                        HumidityAdjustValue = humidityAdjustValue;
                        DataService.CurrentThermostatConfigParameters.HumidityAdjustValue = HumidityAdjustValue;
                    }
                };
                
                humidityAdjustValuePicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("HumidityAdjustValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(humidityAdjustValuePicker);
            });
            
            // Choosing Disabled asks for confirmation first. Cancelling leaves the server config's
            // geofencing flags untouched, although the segmented control already shows Disabled.
            // Any other mode is applied at once.
            GeofencingEnablingSelectedCommand = new TKCommand(async () =>
            {
                // If it's completely disabled, it prompts a warning
                if (GeofencingEnablingSelected.Equals(GeofencingEnabling.Disabled))
                {
                    await ShowConfirmPopup(AppLocalizations.thermostat_advanced_settings_page_geofencing_disabled_message,
                        async confirm =>
                        {
                            if (confirm)
                            {
                                await UpdateGeofence();
                            }
                        },
                        AppLocalizations.ok,
                        AppLocalizations.generic_cancel);
                }
                else
                {
                    await UpdateGeofence();
                }
            });

            BacklightButtonCommand = new TKCommand(async () =>
            {
                // Backlight follows the same percent-list picker flow, storing the picked int
                // directly into Backlight.
                var backlightValuePicker = new ValuePopupPicker
                {
                    HeaderText = AppLocalizations.thermostat_advanced_settings_page_display_audio_backlight,
                    ItemSource = UIConstants.BacklightValues,
                    MeasureUnitText = "%",
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;
                        if (index != -2 || value == null) return;
                        int backlightValue = (int) value;
                        BacklightValue = backlightValue;
                        DataService.CurrentThermostatConfigParameters.Backlight = backlightValue;
                    }
                };
                
                backlightValuePicker.SetBinding(ValuePopupPicker.ValueSelectedProperty, new Binding("BacklightValue", source: this)); 
                
                await PopupNavigation.Instance.PushAsync(backlightValuePicker);
            });

            GeofencingEnabledDeviceDeleteCommand = new TKCommand(async param =>
            {
                // A parameter that is not a LocalizedSmartphone is ignored. After the device is
                // removed on the server, the list is reloaded, which also updates the
                // current-device switch and the header count.
                if (param is LocalizedSmartphone localizedSmartphone)
                {
                    try
                    {
                        await RestServices.DisableSmartphoneForGeofence(_thermostat, localizedSmartphone);
                        await GetGeofencingEnabledDevices();
                    }
                    catch (RestServicesException ex)
                    {
                        await HandleApiError(ex);
                    }
                    catch (MultipleCallsException ex)
                    {
                        await HandleMultipleCallsApiError(ex);
                    }

                    // Runs after a success or after one of the two handled exception types; any
                    // other exception skips it.
                    await Hud.Instance.Dismiss();
                }
            });

            EnterHomeActionCommand = new TKCommand(async () =>
            {
                // Pushes the prebuilt picker instance. Its OnDismiss decides between no action and
                // the mode-and-temperature popup.
                await PopupNavigation.Instance.PushAsync(_enterActionPicker);
            });

            ExitHomeActionCommand = new TKCommand(async () =>
            {
                await PopupNavigation.Instance.PushAsync(_exitActionPicker);
            });

            EnablingCurrentDeviceCommand = new TKCommand(async () =>
            {
                await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);

                try
                {
                    // The switch has already changed when this runs, so true means enable.
                    // Enabling registers this installation's UUID, named by manufacturer and
                    // model, with state IN_HOME and localization on, then starts local monitoring;
                    // disabling does the reverse.
                    if (EnablingCurrentDevice)
                    {
                        var currentDevice = new LocalizedSmartphone(CacheService.InstallationUuid,
                            CrossDeviceInfo.Current.Manufacturer + " " + CrossDeviceInfo.Current.Model,
                            GeofencingState.IN_HOME, true);

                        await RestServices.EnableSmartphoneForGeofence(_thermostat, currentDevice);
                        GeofencingStartMonitoring(_thermostat);
                    }
                    else
                    {
                        await RestServices.DisableCurrentSmartphoneForGeofence(_thermostat);
                        GeofencingStopMonitoring(_thermostat);
                    }

                    // Reloading brings EnablingCurrentDevice back in line with what the server
                    // returned.
                    await GetGeofencingEnabledDevices();
                }
                catch (RestServicesException ex)
                {
                    await HandleApiError(ex);
                }
                catch (MultipleCallsException ex)
                {
                    await HandleMultipleCallsApiError(ex);
                }

                await Hud.Instance.Dismiss();
            });

            TemperatureUnitMeasureSelectedCommand = new TKCommand(() =>
            {
                // The configuration stores the unit as the enum's string form from EnumExtensions,
                // the same form Init parses with GetEnumValueFromString.
                DataService.CurrentThermostatConfigParameters.TemperatureUnit = EnumExtensions<TemperatureUnitMeasure>.GetEnumValueString(TemperatureUnitMeasureSelected);
            });
            
            ProximitySensorChangedCommand = new TKCommand(() =>
            {
                DataService.CurrentThermostatConfigParameters.Proximity = ProximitySensorIsOn;
            });

            DisplayOffChangedCommand = new TKCommand(() =>
            {
                DataService.CurrentThermostatConfigParameters.DisplayOffInStandby = DisplayOffInStandby;
            });

            StandbyAlternateDisplaySelectedCommand = new TKCommand(() =>
            {
                // Segment 1 stores true, and any other index stores false.
                DataService.CurrentThermostatConfigParameters.AlternateDisplay = StandbyAlternateDisplaySelected == 1;
            });

            AudioChangedCommand = new TKCommand(() =>
            {
                DataService.CurrentThermostatConfigParameters.Buzzer = AudioIsOn;
            });

            #region NavigationActions override

            PreviousPageButtonCommand = new TKCommand(async () =>
            {
                // Back navigation follows the carousel layout. On page 0 the page model is popped,
                // page 2 (algorithm parameters) steps back to page 1 (temperature control), page 1
                // steps back to 0, and pages 3 to 7 return straight to 0; any other position does
                // nothing.
                switch (CarouselPosition)
                {
                    case 0:
                        await CoreMethods.PopPageModel(false, true);
                        break;
                    case 1:
                    case 2:
                        CarouselPosition -= 1;
                        break;
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        CarouselPosition = 0;
                        break;
                }
            });

            DonePageButtonCommand = new TKCommand(async () =>
            {
                // Only the name-edit page, position 5, has a Done action; on any other position
                // the button does nothing.
                switch (CarouselPosition)
                {
                    case 5:
                        await ShowConfirmPopup(string.Format(AppLocalizations.thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_confirm_popup_message, ThermostatNameEntryText),
                            async confirm =>
                            {
                                if (confirm)
                                {
                                    // The name is checked again inside the callback, so an empty
                                    // name never reaches the server.
                                    if (!string.IsNullOrEmpty(ThermostatNameEntryText))
                                    {
                                        await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress, true);

                                        try
                                        {
                                            // The local Thermostat name, the subheader and the
                                            // carousel change only after the server call succeeds.
                                            // On a RestServicesException or MultipleCallsException
                                            // the old name stays and the carousel remains on page
                                            // 5.
                                            await RestServices.ChangeThermostatName(_thermostat, ThermostatNameEntryText);

                                            Thermostat.Name = ThermostatNameEntryText;
                                            SubheaderLabelText = ThermostatNameEntryText;
                                            CarouselPosition = 0;

                                            await Hud.Instance.Dismiss();
                                        }
                                        catch (RestServicesException ex)
                                        {
                                            await HandleApiError(ex);
                                        }
                                        catch (MultipleCallsException ex)
                                        {
                                            await HandleMultipleCallsApiError(ex);
                                        }
                                    }
                                }
                            });
                        break;
                }
            });

            ClosePageButtonCommand = new TKCommand(async () =>
            {
                // SaveIfSomethingChanged receives the pop as a callback, so the page is left only
                // through it.
                await SaveIfSomethingChanged(async () =>
                {
                    await CoreMethods.PopPageModel(true, true);
                });
            });
            
            #endregion
        
            #endregion
        }

        /// <summary>
        /// Expects a Thermostat as navigation data. Any other data, or a missing configuration or
        /// server config, leaves every bound value as it was before.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            // On load mapping view model in view
            if (initData is Thermostat thermostat)
            {
                Thermostat = thermostat;

                var configParameters = DataService.CurrentThermostatConfigParameters;
                var serverConfigParameters = DataService.CurrentThermostatServerConfig;

                if (configParameters != null && serverConfigParameters != null)
                {
                    // If a temperature message param is request before a init message refresh, the temperature unit measure is not load. 
                    // Sets the unit measure to temperature view model.
                    CurrentUnitMeasure = UnitConversionHelper.UnitMeasureSuffix(CacheService.CurrentTemperatureUnitMeasure);
                    
                    HotelModeControlSelectedIndex = configParameters.HotelMode ? 1 : 0;
                    // The configuration holds the max delta in Celsius; it is converted to the
                    // display unit for the picker.
                    HotelSetpointMaxDelta = (float)UnitConversionHelper.ConvertInRange(configParameters.HotelSetpointMaxDelta.ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble("0.0");
                    ThermoregulationAlgorithmSelectedItem = configParameters.Thermoregulation;
                    // The hotel-mode setter above may have forced the picker to Locked and
                    // disabled it. This assignment then puts back the stored LockSettings value,
                    // while the picker stays as enabled or disabled as that setter left it.
                    LockSettingsSelectedItem = configParameters.LockSettings;


                    // The switch is on only when both season dates exist, and its setter runs
                    // SetDefaultStartDate. So if only one date is stored, false clears both in the
                    // server config; for example, a summer date with no winter date ends with both
                    // null.
                    OperatingModeDataSwitchIsOn =
                        serverConfigParameters != null && (serverConfigParameters?.SummerStartDate != null && serverConfigParameters?.WinterStartDate != null);

                    // Both button captions show the display name of each mode's algorithm and are
                    // set only here.
                    HeatControlAlgorithmButtonText =
                        EnumExtensions<ControlAlgoritm>.GetDisplayValue(configParameters.AlgoParams.Heat.Algo);
                    CoolControlAlgorithmButtonText =
                        EnumExtensions<ControlAlgoritm>.GetDisplayValue(configParameters.AlgoParams.Cool.Algo);

                    // The sensor kind is set before its percentage. The setter builds the label
                    // from the old AuxTemperatureAmbientValue, and the next assignment refreshes
                    // it for the ambient kinds. For Disabled, it replaces the default the setter
                    // restored with the stored weight.
                    AuxSensorSelectedItem = configParameters.AuxTemperatureSensor;
                    AuxTemperatureAmbientValue = configParameters.AuxTemperatureSensorWeigth;

                    PreactivationControlSelectedItem = configParameters.EnablePreactivation;

                    HumidityRegulationModeSelected = configParameters.HumidityRegulation;
                    HumidityAdjustValue = configParameters.HumidityAdjustValue;
                    
                    HumidityThresholdValue = configParameters.HumidityThreshold;
                    HumidityThresholdHysteresisValue = configParameters.HumidityThresholdHysteresis;

                    // A null unit string leaves TemperatureUnitMeasureSelected unchanged.
                    if (configParameters.TemperatureUnit != null)
                    {
                        TemperatureUnitMeasureSelected = EnumExtensions<TemperatureUnitMeasure>.GetEnumValueFromString(configParameters.TemperatureUnit);
                    }

                    BacklightValue = configParameters.Backlight;
                    ProximitySensorIsOn = configParameters.Proximity;
                    DisplayOffInStandby = configParameters.DisplayOffInStandby;
                    StandbyAlternateDisplaySelected = configParameters.AlternateDisplay ? 1 : 0;
                    AudioIsOn = configParameters.Buzzer;

                    // Assigning the name also sets the Done button's enabled state through the
                    // ThermostatNameEntryText setter.
                    ThermostatNameEntryText = _thermostat.Name;
                    
                    // HomeAction.FromString parses the stored server strings.
                    // OnCarouselPositionChanged turns them into display text when page 6 is shown.
                    EnterHomeAction = HomeAction.FromString(serverConfigParameters.EnterHomeAction);
                    ExitHomeAction = HomeAction.FromString(serverConfigParameters.ExitHomeAction);

                    // The enabling mode comes from the thermostat object, and the
                    // push-notification choice comes from the server config.
                    SetGeofencingEnablingSegmentedControl();
                    // Not awaited, so Init returns while the device list is still loading, and the
                    // list fills in when the REST call completes.
                    GetGeofencingEnabledDevices();
                }
            }
        }

        protected override void OnCarouselPositionChanged(int position)
        {
            base.OnCarouselPositionChanged(position);

            switch (position)
            {
                // Page 6 is the geofencing page. Both action labels are rebuilt in the current
                // unit each time it is selected, and a null action is skipped.
                case 6:
                    if (EnterHomeAction != null)
                    {
                        EnterHomeActionStringValue =
                            EnterHomeAction.ToStringWithTemperatureUnitMeasure(CacheService.CurrentTemperatureUnitMeasure);
                    }

                    if (ExitHomeAction != null)
                    {
                        ExitHomeActionStringValue =
                            ExitHomeAction.ToStringWithTemperatureUnitMeasure(CacheService.CurrentTemperatureUnitMeasure);
                    }

                    break;
            }
        }

        protected override void OnCarouselScrolled(int position)
        {
            base.OnCarouselScrolled(position);
            
            // Scrolling reloads converted values. Page 1 takes the temperature offset and floor
            // alarm from the configuration, and page 2 takes hysteresis and bandwidth from
            // AlgorithmParams.
            switch (position) {
                case 1:
                    
                    // Celsius from the configuration is converted to the display unit with the
                    // "0.0" format, and the label text is rebuilt from the result.
                    TemperatureAdjustValue = (float)UnitConversionHelper.ConvertInRange(DataService.CurrentThermostatConfigParameters.TemperatureAdjustValue.ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble("0.0");
                    TemperatureAdjustValueLabelText = TemperatureAdjustValue.ToString();
                    
                    // The (int) cast drops any fraction left after conversion, so 112.6 becomes
                    // 112. The setter then refreshes the floor label when that sensor kind is
                    // selected.
                    FloorTemperatureAlarmValue = (int)UnitConversionHelper.Convert(DataService.CurrentThermostatConfigParameters.FloorTemperatureAlarmValue.ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble("0.0");

                    break;
                case 2:
                    // Relies on AlgorithmParams having been set by the heat or cool button command
                    // before page 2 is reached.
                    HysteresisTemperatureValue = (float)UnitConversionHelper.ConvertInRange(AlgorithmParams.OnOffHysteresis.ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble("0.0");
                    BandwidthTemperatureValue = (float)UnitConversionHelper.ConvertInRange(AlgorithmParams.Bandwidth.ToDecimal("0.0"), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble("0.0");
                    break;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // Each appearance resets the subheader to the current thermostat name, which is null
            // without a thermostat, and returns the carousel to its first page.
            base.ViewIsAppearing(sender, e);
            SubheaderLabelText = _thermostat?.Name;
            CarouselPosition = 0;
        }

        #region Private Methods

        private async Task UpdateGeofence()
        {
            // Both flags come from the selected mode: Disabled turns geofencing off, and only
            // AllUsers lets end users add devices. Only the Disabled case talks to the server.
            DataService.CurrentThermostatServerConfig.GeofencingEnable =
                !GeofencingEnablingSelected.Equals(GeofencingEnabling.Disabled);
            DataService.CurrentThermostatServerConfig.AllowEndUsersToAddGeofencingDevice =
                GeofencingEnablingSelected.Equals(GeofencingEnabling.AllUsers);

            if (GeofencingEnablingSelected.Equals(GeofencingEnabling.Disabled))
            {
                EnablingCurrentDevice = false; // Let's disable also our current device, since it's not allowed.

                try
                {
                    await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
                    // ToList passes the REST call a separate list holding the bound collection's
                    // current items.
                    await RestServices.DisableAllSmartphoneForGeofence(_thermostat,
                        GeofencingEnabledDevices.ToList());
                    await GetGeofencingEnabledDevices();
                }
                catch (RestServicesException ex)
                {
                    await HandleApiError(ex);
                }
                catch (MultipleCallsException ex)
                {
                    await HandleMultipleCallsApiError(ex);
                }

                // Runs after a success or a handled exception; other exception types skip it.
                await Hud.Instance.Dismiss();
            }
        }

        #region ThermoregulationAlgorithm

        private void UpdateThermoregulationAlgorithmDescriptionText(
            ThermoregulationAlgorithm thermoregulationAlgorithm)
        {
            // Visibility is reset to true first, so only HeatCoolFourWays hides the humidity
            // button. An algorithm without a case keeps the previous description text.
            HumidityControlButtonIsVisible = true;
            switch (thermoregulationAlgorithm)
            {
                case ThermoregulationAlgorithm.HeatOnly:
                    ThermoregulationAlgorithmDescriptionText =
                        AppLocalizations.thermoregulationalgorithm_heatonly_description;
                    break;
                case ThermoregulationAlgorithm.CoolOnly:
                    ThermoregulationAlgorithmDescriptionText =
                        AppLocalizations.thermoregulationalgorithm_coolonly_description;
                    break;
                case ThermoregulationAlgorithm.HeatCoolTwoWays:
                    ThermoregulationAlgorithmDescriptionText =
                        AppLocalizations.thermoregulationalgorithm_heatcooltwoways_description;
                    break;
                case ThermoregulationAlgorithm.HeatCoolFourWays:
                    ThermoregulationAlgorithmDescriptionText =
                        AppLocalizations.thermoregulationalgorithm_heatcoolfourways_description;
                    HumidityControlButtonIsVisible = false; //Humidity il disabled for this thermostat algorithm selection
                    break;
            }
        }

        #endregion

        #region Auxiliary Temperature Sensor

        private void UpdateAuxSensorDescriptionText(AuxTemperatureSensorFunction auxTemperatureSensorFunction)
        {
            // Disabled collapses the row and restores both defaults. The ambient kinds show the
            // weight as a percentage, and the floor kind shows the alarm temperature with its
            // unit. Disabled leaves AuxDescriptionLabelText and AuxSensorValue as they were.
            switch (auxTemperatureSensorFunction)
            {
                case AuxTemperatureSensorFunction.Disabled:
                    AuxSensorExpandableIsExpanded = false;

                    // Restore defaults position.
                    AuxTemperatureAmbientValue = (int)UnitConversionHelper.Convert(Convert.ToDecimal(10), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasureSelected);
                    // Both defaults are converted from Celsius into
                    // _temperatureUnitMeasureSelected. During Init that field is assigned only
                    // after the aux sensor, so the conversion uses the unit it held before.
                    FloorTemperatureAlarmValue = (int)UnitConversionHelper.Convert(Convert.ToDecimal(50), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasureSelected);
                    
                    break;
                case AuxTemperatureSensorFunction.Ambient_GW1x900:
                case AuxTemperatureSensorFunction.Ambient_GW10800:
                    AuxDescriptionLabelText = AppLocalizations.thermostat_advanced_settings_page_temperature_aux_temperature_sensor;
                    AuxSensorValue = AuxTemperatureAmbientValue + " %";
                    AuxSensorExpandableIsExpanded = true;
                    break;
                case AuxTemperatureSensorFunction.Floor_GW10800:
                    AuxDescriptionLabelText = AppLocalizations.thermostat_advanced_settings_page_temperature_aux_floor_sensor;
                    AuxSensorValue = FloorTemperatureAlarmValue.ToString("0.0") + " " + TemperatureMeasureUnitText;
                    AuxSensorExpandableIsExpanded = true;
                    break;
            }
        }

        #endregion

        #region OperatingModeData

        // Sets default start date only if they are not already set
        private void SetDefaultStartDate(bool automaticOperationModeIsEnabled)
        {
            // Does nothing when no server config is loaded.
            ThermoICEServerConfig serverConfigParameters = DataService.CurrentThermostatServerConfig;
            if (serverConfigParameters != null)
            {
                if (automaticOperationModeIsEnabled)
                {
                    // Defaults are applied when either string is missing, and then both are
                    // overwritten, so a lone stored date is replaced too.
                    if (serverConfigParameters.SummerStartDate == null || serverConfigParameters.WinterStartDate == null)
                    {
                        serverConfigParameters.SummerStartDate = "15-04";
                        serverConfigParameters.WinterStartDate = "15-10";
                    }

                    // Parsing uses the same format string the commands use when writing back, so
                    // the strings round-trip through the DateTime properties.
                    SummerStartDateTime = serverConfigParameters.SummerStartDate.ToDateTime(UIConstants.SeasonStartDateFormatString);
                    WinterStartDateTime = serverConfigParameters.WinterStartDate.ToDateTime(UIConstants.SeasonStartDateFormatString);
                }
                else
                {
                    // Clearing both strings is what turns the automatic season change off in the
                    // server config.
                    serverConfigParameters.SummerStartDate = null;
                    serverConfigParameters.WinterStartDate = null;
                }
            }
        }

        #endregion

        #region Geofencing

        /// <summary>
        /// Builds a two-option picker for entering or leaving home. The first option stores a
        /// NoAction HomeAction immediately; the second opens a mode-and-temperature popup that
        /// edits the existing HomeAction in place through two-way bindings.
        /// </summary>
        private Picker CreateActionPicker(bool actionEnter)
        {
            var picker = new Picker
            {
                HeaderLabelText = actionEnter
                    ? AppLocalizations.thermostat_advanced_settings_page_geofencing_action_enter_picker_header
                    : AppLocalizations.thermostat_advanced_settings_page_geofencing_action_exit_picker_header,
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string>
                {
                    AppLocalizations.geofencinghomeaction_noaction,
                    AppLocalizations.geofencinghomeaction_setmode
                },
                OnDismiss = async (confirm, index, value) =>
                {
                    if (confirm)
                    {
                        // Index 0 replaces the whole HomeAction, dropping any mode or temperature
                        // it held, and then saves its server string.
                        if (index == 0)
                        {
                            if (actionEnter)
                            {
                                EnterHomeAction =
                                    new HomeAction {OtherHomeAction = GeofencingHomeAction.NoAction};
                            }
                            else
                            {
                                ExitHomeAction =
                                    new HomeAction {OtherHomeAction = GeofencingHomeAction.NoAction};
                            }

                            SetHomeActionValue(actionEnter, actionEnter ? EnterHomeAction : ExitHomeAction);
                        }
                        else if (index == 1)
                        {
                            // The inner popup is built anew each time the second option is chosen,
                            // unlike the outer picker, which is reused.
                            var modeTemperaturePicker = new ModeAndTemperaturePicker
                            {
                                TemperatureIntValues = UIConstants.TemperatureIntValues(CacheService.CurrentTemperatureUnitMeasure),
                                HeaderLabelText = actionEnter
                                    ? AppLocalizations
                                        .thermostat_advanced_settings_page_geofencing_action_enter_picker_header
                                    : AppLocalizations
                                        .thermostat_advanced_settings_page_geofencing_action_exit_picker_header,
                                OnDismiss = (modeTemperatureConfirm, modeTemperatureIndex, modeTemperatureValue) =>
                                {
                                    // Only index -2 commits here. The two-way binding has already
                                    // written the temperature in the display unit, so it is
                                    // converted to Celsius before the server string is built.
                                    if (modeTemperatureIndex == -2)
                                    {
                                        if (actionEnter)
                                        {
                                            EnterHomeAction.ManualTemperature =
                                                UnitConversionHelper.Convert(EnterHomeAction.ManualTemperature,
                                                    CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                        }
                                        else
                                        {
                                            ExitHomeAction.ManualTemperature =
                                                UnitConversionHelper.Convert(ExitHomeAction.ManualTemperature,
                                                    CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                        }

                                        SetHomeActionValue(actionEnter,
                                            actionEnter ? EnterHomeAction : ExitHomeAction);
                                    }
                                }
                            };

                            // The binding paths go through EnterHomeAction or ExitHomeAction with
                            // this page model as source, so the popup reads and writes the current
                            // HomeAction instance.
                            modeTemperaturePicker.SetBinding(
                                ModeAndTemperaturePicker.HVACModeSelectedProperty,
                                new Binding(
                                    actionEnter ? "EnterHomeAction.HomeHVACMode" : "ExitHomeAction.HomeHVACMode",
                                    BindingMode.TwoWay,
                                    source: this));
                            
                            modeTemperaturePicker.SetBinding(
                                ModeAndTemperaturePicker.TemperatureValueProperty,
                                new Binding(
                                    actionEnter
                                        ? "EnterHomeAction.ManualTemperature"
                                        : "ExitHomeAction.ManualTemperature",
                                    BindingMode.TwoWay,
                                    source: this));

                            await PopupNavigation.Instance.PushAsync(modeTemperaturePicker);
                        }
                    }
                }
            };
            
            return picker;
        }

        private void SetHomeActionValue(bool isActionEnter, HomeAction homeAction)
        {
            // The display text comes from the given action and the server string from the matching
            // property. Every caller passes that same property, so the two agree.
            if (isActionEnter)
            {
                EnterHomeActionStringValue =
                    homeAction.ToStringWithTemperatureUnitMeasure(CacheService.CurrentTemperatureUnitMeasure);
                DataService.CurrentThermostatServerConfig.EnterHomeAction = EnterHomeAction.ToServerString();
            }
            else
            {
                ExitHomeActionStringValue =
                    homeAction.ToStringWithTemperatureUnitMeasure(CacheService.CurrentTemperatureUnitMeasure);
                DataService.CurrentThermostatServerConfig.ExitHomeAction = ExitHomeAction.ToServerString();
            }
        }

        private async Task GetGeofencingEnabledDevices()
        {
            // Exceptions from this call reach the caller before the list is touched.
            var devices = await RestServices.GetEnabledSmartphonesForGeofencing(_thermostat);

            GeofencingEnabledDevices.Clear();
            // For this installation's entry, its LocalizationEnabled flag is copied into the
            // switch. If the installation is absent, the switch keeps its current value.
            devices.ForEach(deviceEnabled =>
            {
                GeofencingEnabledDevices.Add(deviceEnabled);

                if (deviceEnabled.SmartphoneId.Equals(CacheService.InstallationUuid))
                {
                    EnablingCurrentDevice = deviceEnabled.LocalizationEnabled;
                }
            });

            UpdateGeofencingEnabledDevicesList();
        }

        private void UpdateGeofencingEnabledDevicesList()
        {
            // For example, three devices give a header formatted with 3 and a height of three cell
            // heights, while an empty list gives a height of 0.
            DevicesListHeaderText = string.Format(
                AppLocalizations.thermostat_advanced_settings_page_geofencing_devices_list_header,
                GeofencingEnabledDevices.Count);
            GeofencingDevicesListHeight = UIConstants.DefaultItemListCellHeight * GeofencingEnabledDevices.Count;
        }

        private void SetGeofencingEnablingSegmentedControl()
        {
            // Assigning GeofencingEnablingSelected also sets whether the current-device switch is
            // enabled.
            GeofencingEnablingSelected = _thermostat.GeofencingEnabling;
            GeofencingPushNotificationEnabling =
                DataService.CurrentThermostatServerConfig.AskUserConfirmForGeofencingAction
                    ? GeofencingPushNotificationEnabling.Allow
                    : GeofencingPushNotificationEnabling.Deny;
        }

        #endregion
        
        #region AlgoParams

        private void SaveAlgoParamsForCurrentMode()
        {
            // Writes AlgorithmParams into the Heat or Cool slot chosen by
            // _currentAlgorithmModeSelected; any other mode value writes nothing.
            switch (_currentAlgorithmModeSelected)
            {
                case CoolHeatMode.Heat:
                    DataService.CurrentThermostatConfigParameters.AlgoParams.Heat = AlgorithmParams;
                    break;
                case CoolHeatMode.Cool:
                    DataService.CurrentThermostatConfigParameters.AlgoParams.Cool = AlgorithmParams;
                    break;
            }
        }

        #endregion
        
        #endregion
    }
}
