/*
 * Drives a paged thermostat settings screen with these panels: the seasonal daily timetables, the
 * setpoint temperatures, geofencing of phones, and a firmware/state info panel that can install an
 * update. Init picks a thermostat from DataService and starts loading its configuration. The
 * loaded configuration becomes shared DataService state (CurrentThermostatConfigParameters,
 * SettingsValues), and every later timetable or setpoint edit reads and writes that state. A
 * timetable edit runs from a picker popup through UpdateCurrentIntervalsWith, which rebuilds the
 * day's intervals, redraws them through UpdateIntervalsListUI and writes them back as crono
 * periods with UpdateCronoPeriodsForCurrentSeasonAndDay. CarouselPosition selects the panel, and
 * moving to position 2 or 3 loads geofencing or state data. Closing or pressing back runs
 * SaveIfSomethingChanged before the modal pop.
 */
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reactive.Subjects;
using System.Windows.Input;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalnoVel.Pages;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.ThermostatAdvancedSettingsPageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using Microsoft.AppCenter.Crashes;
using Plugin.Geolocator.Abstractions;
using System.Globalization;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services.RestService;
using Rg.Plugins.Popup.Services;
using System.Reactive.Linq;
using JalnoVel.Services;
using Plugin.DeviceInfo;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using Picker = JalnoVel.Pages.Popups.Picker;

namespace JalnoVel.PageModels.ThermostatSettingsPageModels
{
    /// <summary>
    /// Relies on inherited members (CarouselPosition, _thermostat, Thermostat,
    /// PreviousPageButtonCommand, ClosePageButtonCommand, OnBackPressedSubject,
    /// SaveIfSomethingChanged and the popup and error helpers). Every public property in this class
    /// raises PropertyChanged on each set, even when the new value equals the old one, so a setter
    /// with side effects runs them again on a repeated assignment.
    /// </summary>
    public class ThermostatSettingsPageModel : ThermostatSettingsBasePageModel
    {
        /// <summary>
        /// These back the info panel at carousel position 3. OnCarouselPositionChanged fills the
        /// state info, the firmware version strings and the last activity from
        /// _thermostat.CurrentStateInfo each time that panel is shown.
        /// </summary>
        private Models.Thermostat.StateInfo _thermostatStateInfo;
        private Models.Thermostat.SwComponentItem _firmwareInfo;
        private string _firmwareVersion;
        private string _wiFiFirmwareVersion;
        private string _displayFirmwareVersion;
        private string _lastActivity;

        public Models.Thermostat.StateInfo ThermostatStateInfo
        {
            get => _thermostatStateInfo;
            set { _thermostatStateInfo = value; RaisePropertyChanged(nameof(ThermostatStateInfo)); }
        }
        public Models.Thermostat.SwComponentItem FirmwareInfo
        {
            get => _firmwareInfo;
            set { _firmwareInfo = value; RaisePropertyChanged(nameof(FirmwareInfo)); }
        }
        public string FirmwareVersion
        {
            get => _firmwareVersion; 
            set { _firmwareVersion = value; RaisePropertyChanged(nameof(FirmwareVersion)); }
        }
        public string WiFiFirmwareVersion
        {
            get => _wiFiFirmwareVersion; 
            set { _wiFiFirmwareVersion = value; RaisePropertyChanged(nameof(WiFiFirmwareVersion)); }
        }
        public string DisplayFirmwareVersion
        {
            get => _displayFirmwareVersion; 
            set { _displayFirmwareVersion = value; RaisePropertyChanged(nameof(DisplayFirmwareVersion)); }
        }
        public string LastActivity
        {
            get => _lastActivity; 
            set { _lastActivity = value; RaisePropertyChanged(nameof(LastActivity)); }
        }

        /// <summary>
        /// The observable copy that the intervals list view displays. UpdateIntervalsListUI refills
        /// it in place only after the hide animation, so it trails ThermoregulationProfileIntervals
        /// by one animation delay.
        /// </summary>
        private ObservableCollection<ThermoregulationProfileInterval> _timetablesIntervals;
        public ObservableCollection<ThermoregulationProfileInterval> TimetablesIntervals
        {
            get => _timetablesIntervals;
            set { _timetablesIntervals = value; RaisePropertyChanged(nameof(TimetablesIntervals)); }
        }

        private TemperatureUnitMeasure _thermoregulationProfileTemperatureUnitMeasure;
        public TemperatureUnitMeasure ThermoregulationProfileTemperatureUnitMeasure
        {
            get => _thermoregulationProfileTemperatureUnitMeasure;
            set { _thermoregulationProfileTemperatureUnitMeasure = value; RaisePropertyChanged(nameof(ThermoregulationProfileTemperatureUnitMeasure)); }
        }

        /// <summary>
        /// The working list of the selected day's intervals. UpdateCurrentIntervalsWith copies it
        /// before editing, and UpdateCronoPeriodsForCurrentSeasonAndDay encodes it back into the
        /// shared config. Each reload assigns a new list rather than refilling this one.
        /// </summary>
        private List<ThermoregulationProfileInterval> _thermoregulationProfileIntervals;
        public List<ThermoregulationProfileInterval> ThermoregulationProfileIntervals
        {
            get => _thermoregulationProfileIntervals;
            set { _thermoregulationProfileIntervals = value; RaisePropertyChanged(nameof(ThermoregulationProfileIntervals)); }
        }

        private ThermoregulationProfileSeason _thermoregulationProfileSeason;
        /// <summary>
        /// The setter first stores the new season and then resets the day to Monday. Because the
        /// field is already assigned, the day setter loads Monday of the new season. The explicit
        /// reload after the header text is set then runs a second time for the same season and day.
        /// </summary>
        public ThermoregulationProfileSeason ThermoregulationProfileSeason
        {
            get => _thermoregulationProfileSeason;
            set
            {
                _thermoregulationProfileSeason = value;
                ThermoregulationProfileSelectedDay = DayOfWeek.Monday;
                HeaderLabelText = EnumExtensions<ThermoregulationProfileSeason>.GetDisplayValue(_thermoregulationProfileSeason);
                ChooseThermoregulationProfilesToShow(_thermoregulationProfileSeason, _thermoregulationProfileSelectedDay);
                RaisePropertyChanged(nameof(ThermoregulationProfileSeason));
            }
        }

        private DayOfWeek _thermoregulationProfileSelectedDay;
        /// <summary>
        /// Every assignment reloads that day's intervals, even if the day is unchanged. It also
        /// makes the shown day the default source day for copy-day, so the copy-day popup starts on
        /// the visible day.
        /// </summary>
        public DayOfWeek ThermoregulationProfileSelectedDay
        {
            get => _thermoregulationProfileSelectedDay;
            set
            {
                _thermoregulationProfileSelectedDay = value;
                ChooseThermoregulationProfilesToShow(_thermoregulationProfileSeason, _thermoregulationProfileSelectedDay);
                CopyFromDay = value;
                RaisePropertyChanged(nameof(ThermoregulationProfileSelectedDay));
            }
        }

        private bool _currentUserIsAdministrator;
        public bool CurrentUserIsAdministrator
        {
            get => _currentUserIsAdministrator;
            set { _currentUserIsAdministrator = value; RaisePropertyChanged(nameof(CurrentUserIsAdministrator)); }
        }

        private DataTemplate _intervalCellTemplate;
        public DataTemplate IntervalCellTemplate
        {
            get => _intervalCellTemplate;
            set { _intervalCellTemplate = value; RaisePropertyChanged(nameof(IntervalCellTemplate)); }
        }

        /// <summary>
        /// Pixel height given to the intervals list. It is 0 while no config is loaded; otherwise
        /// it is the interval count × UIConstants.DefaultItemListCellHeight − 1, set by
        /// UpdateIntervalsListUI.
        /// </summary>
        private int _timetablesIntervalsListHeight;
        public int TimetablesIntervalsListHeight
        {
            get => _timetablesIntervalsListHeight;
            set { _timetablesIntervalsListHeight = value; RaisePropertyChanged(nameof(TimetablesIntervalsListHeight)); }
        }

        private string _headerLabelText;
        public string HeaderLabelText
        {
            get => _headerLabelText;
            set { _headerLabelText = value; RaisePropertyChanged(nameof(HeaderLabelText)); }
        }

        private string _subheaderLabelText;
        public string SubheaderLabelText
        {
            get => _subheaderLabelText;
            set { _subheaderLabelText = value; RaisePropertyChanged(nameof(SubheaderLabelText)); }
        }

        /// <summary>
        /// _previousThermoregulationInterval remembers the interval an edit will replace.
        /// CurrentThermoregulationInterval is two-way bound to the interval pickers, so it carries
        /// the chosen interval back when the popup closes, and ConfirmDeleteInterval deletes
        /// whatever it holds.
        /// </summary>
        private ThermoregulationProfileInterval _previousThermoregulationInterval;
        private ThermoregulationProfileInterval _currentThermoregulationInterval;
        public ThermoregulationProfileInterval CurrentThermoregulationInterval
        {
            get => _currentThermoregulationInterval;
            set { _currentThermoregulationInterval = value; RaisePropertyChanged(nameof(CurrentThermoregulationInterval)); }
        }

        private DayOfWeek _copyFromDay;
        /// <summary>
        /// Source day for copy-day, two-way bound to CopyDayPopupPicker and also set whenever
        /// ThermoregulationProfileSelectedDay changes.
        /// </summary>
        public DayOfWeek CopyFromDay
        {
            get => _copyFromDay; 
            set { _copyFromDay = value; RaisePropertyChanged(nameof(CopyFromDay)); }
        }

        /// <summary>
        /// Target days for copy-day, two-way bound to CopyDayPopupPicker. It starts as an empty
        /// list, so Contains and ForEach in the confirm handler work even if the popup never
        /// assigns it.
        /// </summary>
        private List<DayOfWeek> _copyToDays = new List<DayOfWeek>();
        public List<DayOfWeek> CopyToDays
        {
            get => _copyToDays; 
            set { _copyToDays = value; RaisePropertyChanged(nameof(CopyToDays)); }
        }

        private int _copyProfileOperationType;
        /// <summary>
        /// In the copy-profile confirm handler, 0 copies the current season's timetable from the
        /// selected thermostat into this one. Any other value copies this thermostat's timetable
        /// into the selected one and saves it there.
        /// </summary>
        public int CopyProfileOperationType
        {
            get => _copyProfileOperationType; 
            set { _copyProfileOperationType = value; RaisePropertyChanged(nameof(CopyProfileOperationType)); }
        }

        private Installation _copyProfileSelectedInstallation;
        /// <summary>
        /// Preselected in CreateCopyPicker, then two-way bound to the copy-profile popup. The
        /// confirm handler reads the installation's role and both names, so both are expected to be
        /// set by then.
        /// </summary>
        public Installation CopyProfileSelectedInstallation
        {
            get => _copyProfileSelectedInstallation; 
            set { _copyProfileSelectedInstallation = value; RaisePropertyChanged(nameof(CopyProfileSelectedInstallation)); }
        }

        private Models.Thermostat _copyProfileSelectedThermostat;
        public Models.Thermostat CopyProfileSelectedThermostat
        {
            get => _copyProfileSelectedThermostat; 
            set { _copyProfileSelectedThermostat = value; RaisePropertyChanged(nameof(CopyProfileSelectedThermostat)); }
        }

        private Xamarin.Forms.GoogleMaps.CameraPosition _geofencingMapCameraPosition;
        public Xamarin.Forms.GoogleMaps.CameraPosition GeofencingMapCameraPosition
        {
            get => _geofencingMapCameraPosition;
            set { _geofencingMapCameraPosition = value; RaisePropertyChanged(nameof(GeofencingMapCameraPosition)); }
        }

        private Xamarin.Forms.GoogleMaps.MapStyle _mapStyle;
        public Xamarin.Forms.GoogleMaps.MapStyle MapStyle
        {
            get => _mapStyle;
            set { _mapStyle = value; RaisePropertyChanged(nameof(MapStyle)); }
        }

        private int _geofencingRadius;
        /// <summary>
        /// Filled from the installation radius by InitGeofencingMap, falling back to 0 when the
        /// installation has no radius.
        /// </summary>
        public int GeofencingRadius
        {
            get => _geofencingRadius;
            set
            {
                _geofencingRadius = value;
                RaisePropertyChanged(nameof(GeofencingRadius));
            }
        }

        private string _geofencingLocationAddress;
        public string GeofencingLocationAddress
        {
            get => _geofencingLocationAddress;
            set { _geofencingLocationAddress = value; RaisePropertyChanged(nameof(GeofencingLocationAddress)); }
        }
        
        private bool _enablingCurrentDevice;
        /// <summary>
        /// State of the "this phone" geofencing toggle. EnablingCurrentDeviceCommand reads it to
        /// choose between enabling and disabling, and GetGeofencingEnabledDevices overwrites it
        /// with what the server reports for this phone.
        /// </summary>
        public bool EnablingCurrentDevice
        {
            get => _enablingCurrentDevice;
            set { _enablingCurrentDevice = value; RaisePropertyChanged(nameof(EnablingCurrentDevice)); }
        }

        private string _devicesListHeaderText;
        public string DevicesListHeaderText
        {
            get => _devicesListHeaderText;
            set { _devicesListHeaderText = value; RaisePropertyChanged(nameof(DevicesListHeaderText)); }
        }

        private DataTemplate _geofencingEnabledDeviceDataTemplate;
        public DataTemplate GeofencingEnabledDeviceDataTemplate
        {
            get => _geofencingEnabledDeviceDataTemplate;
            set { _geofencingEnabledDeviceDataTemplate = value; RaisePropertyChanged(nameof(GeofencingEnabledDeviceDataTemplate)); }
        }

        private ObservableCollection<LocalizedSmartphone> _geofencingEnabledDevices;
        /// <summary>
        /// Phones registered for geofencing on this thermostat. GetGeofencingEnabledDevices clears
        /// and refills it in place, and UpdateGeofencingEnabledDevicesList sizes the list from its
        /// count.
        /// </summary>
        public ObservableCollection<LocalizedSmartphone> GeofencingEnabledDevices
        {
            get => _geofencingEnabledDevices;
            set { _geofencingEnabledDevices = value; RaisePropertyChanged(nameof(GeofencingEnabledDevices)); }
        }

        private int _geofencingDevicesListHeight;
        public int GeofencingDevicesListHeight
        {
            get => _geofencingDevicesListHeight;
            set { _geofencingDevicesListHeight = value; RaisePropertyChanged(nameof(GeofencingDevicesListHeight)); }
        }

        private List<SettingsValue> _settings;
        /// <summary>
        /// Rows of the setpoint list. UpdateSettingsList assigns a brand-new list each time
        /// DataService.SettingsValues changes, so the binding sees a new reference and redraws.
        /// </summary>
        public List<SettingsValue> Settings
        {
            get => _settings;
            set { _settings = value; RaisePropertyChanged(nameof(Settings)); }
        }

        private DataTemplate _settingCellDataTemplate;

        public DataTemplate SettingCellDataTemplate
        {
            get => _settingCellDataTemplate;
            set { _settingCellDataTemplate = value; RaisePropertyChanged(nameof(SettingCellDataTemplate)); }
        }

        private float _settingTemperatureValue;
        /// <summary>
        /// The tapped setpoint in the display unit. It is bound one way into the temperature popup
        /// as its starting value.
        /// </summary>
        public float SettingTemperatureValue
        {
            get => _settingTemperatureValue;
            set { _settingTemperatureValue = value; RaisePropertyChanged(nameof(SettingTemperatureValue)); }
        }

        private bool _installUpdateButtonIsVisible;
        /// <summary>
        /// True only when a firmware update is available and the current user administers the
        /// thermostat's installation; set when the info panel opens.
        /// </summary>
        public bool InstallUpdateButtonIsVisible
        {
            get => _installUpdateButtonIsVisible;
            set
            {
                _installUpdateButtonIsVisible = value;
                RaisePropertyChanged(nameof(InstallUpdateButtonIsVisible));
            }
        }
        private string _installUpdateButtonText;
        public string InstallUpdateButtonText
        {
            get => _installUpdateButtonText;
            set
            {
                _installUpdateButtonText = value;
                RaisePropertyChanged(nameof(InstallUpdateButtonText));
            }
        }
        
        private ICommand _winterProfileButtonCommand;
        public ICommand WinterProfileButtonCommand
        {
            get => _winterProfileButtonCommand;
            set { _winterProfileButtonCommand = value; RaisePropertyChanged(nameof(WinterProfileButtonCommand)); }
        }

        private ICommand _summerProfileButtonCommand;
        public ICommand SummerProfileButtonCommand
        {
            get => _summerProfileButtonCommand;
            set { _summerProfileButtonCommand = value; RaisePropertyChanged(nameof(SummerProfileButtonCommand)); }
        }

        private ICommand _showAnalyticsButtonCommand;
        public ICommand ShowAnalyticsButtonCommand
        {
            get => _showAnalyticsButtonCommand;
            set { _showAnalyticsButtonCommand = value; RaisePropertyChanged(nameof(ShowAnalyticsButtonCommand)); }
        }

        private ICommand _advancedSettingsButtonCommand;
        public ICommand AdvancedSettingsButtonCommand
        {
            get => _advancedSettingsButtonCommand;
            set { _advancedSettingsButtonCommand = value; RaisePropertyChanged(nameof(AdvancedSettingsButtonCommand)); }
        }

        private ICommand _removeThermostatButtonCommand;
        public ICommand RemoveThermostatButtonCommand
        {
            get => _removeThermostatButtonCommand;
            set { _removeThermostatButtonCommand = value; RaisePropertyChanged(nameof(RemoveThermostatButtonCommand)); }
        }

        private ICommand _addIntervalButtonCommand;
        public ICommand AddIntervalButtonCommand
        {
            get => _addIntervalButtonCommand;
            set { _addIntervalButtonCommand = value; RaisePropertyChanged(nameof(AddIntervalButtonCommand)); }
        }

        private ICommand _editIntevalCommand;
        /// <summary>
        /// Bound into every interval cell through IntervalCellTemplate, so tapping a cell's edit
        /// control runs this command with the cell's interval as parameter.
        /// </summary>
        public ICommand EditIntevalCommand
        {
            get => _editIntevalCommand;
            set { _editIntevalCommand = value; RaisePropertyChanged(nameof(EditIntevalCommand)); }
        }

        private ICommand _settingsCellTapCommand;
        public ICommand SettingsCellTapCommand
        {
            get => _settingsCellTapCommand;
            set { _settingsCellTapCommand = value; RaisePropertyChanged(nameof(SettingsCellTapCommand)); }
        }

        private ICommand _enablingCurrentDeviceCommand;
        public ICommand EnablingCurrentDeviceCommand
        {
            get => _enablingCurrentDeviceCommand;
            set { _enablingCurrentDeviceCommand = value; RaisePropertyChanged(nameof(EnablingCurrentDeviceCommand)); }
        }

        private ICommand _geofencingEnabledDeviceDeleteCommand;
        public ICommand GeofencingEnabledDeviceDeleteCommand
        {
            get => _geofencingEnabledDeviceDeleteCommand;
            set { _geofencingEnabledDeviceDeleteCommand = value; RaisePropertyChanged(nameof(GeofencingEnabledDeviceDeleteCommand)); }
        }

        private ICommand _copyProfileButtonCommand;
        public ICommand CopyProfileButtonCommand
        {
            get => _copyProfileButtonCommand;
            set { _copyProfileButtonCommand = value; RaisePropertyChanged(nameof(CopyProfileButtonCommand)); }
        }

        private ICommand _infoThermostatButtonCommand;
        public ICommand InfoThermostatButtonCommand
        {
            get => _infoThermostatButtonCommand;
            set { _infoThermostatButtonCommand = value; RaisePropertyChanged(nameof(InfoThermostatButtonCommand)); }
        }

        private ICommand _installUpdateButtonCommand;
        public ICommand InstallUpdateButtonCommand
        {
            get => _installUpdateButtonCommand;
            set
            {
                _installUpdateButtonCommand = value;
                RaisePropertyChanged(nameof(InstallUpdateButtonCommand));
            }
        }

        private ICommand _enduserGeofencingButtonCommand;
        public ICommand EnduserGeofencingButtonCommand
        {
            get => _enduserGeofencingButtonCommand;
            set { _enduserGeofencingButtonCommand = value; RaisePropertyChanged(nameof(EnduserGeofencingButtonCommand)); }
        }

        /// <summary>
        /// Tells the view to fade the intervals wrapper out (false) or in (true). It is a plain
        /// Subject, so a subscriber only receives values pushed after it subscribes.
        /// </summary>
        private Subject<bool> _intervalsListViewWrapperVisibilitySubject;
        /// <summary>
        /// Carries the installation's map position. As a BehaviorSubject starting with null, it
        /// replays the latest position to a map that subscribes later.
        /// </summary>
        private BehaviorSubject<Position> _currentLocationPositionSubject;
        /// <summary>
        /// Non-null while a firmware status poll is scheduled. GetUpdateStatus reschedules only
        /// while it is still set, so StopPolling ends the polling chain.
        /// </summary>
        private IDisposable _updatePollingDisposable;

        /// <summary>
        /// Creates the empty collections, the cell templates and all commands. The command bodies
        /// use _thermostat only when they run, so Init must have assigned the thermostat before the
        /// user can trigger them.
        /// </summary>
        public ThermostatSettingsPageModel(Services.IContainer container) : base(container)
        {
            _intervalsListViewWrapperVisibilitySubject = new Subject<bool>();
            _currentLocationPositionSubject = new BehaviorSubject<Position>(null);

            TimetablesIntervals = new ObservableCollection<ThermoregulationProfileInterval>();
            ThermoregulationProfileIntervals = new List<ThermoregulationProfileInterval>();

            GeofencingEnabledDevices = new ObservableCollection<LocalizedSmartphone>();
            // Each template creates its cell with values read from CacheService when the row is
            // built. The cell's command property is bound with source: this, so taps reach this
            // page model's commands rather than the row item.
            GeofencingEnabledDeviceDataTemplate = new DataTemplate(() => new LocalizedSmartphoneCell(CacheService.InstallationUuid));
            GeofencingEnabledDeviceDataTemplate.SetBinding(LocalizedSmartphoneCell.DeleteTapCommandProperty, new Binding(nameof(GeofencingEnabledDeviceDeleteCommand), source: this));

            SettingCellDataTemplate = new DataTemplate(() => new SettingCell(CacheService.CurrentTemperatureUnitMeasure));
            SettingCellDataTemplate.SetBinding(SettingCell.CellTapCommandProperty, new Binding(nameof(SettingsCellTapCommand), source: this));

            IntervalCellTemplate = new DataTemplate(() => new ThermoregulationIntervalCell(CacheService.CurrentTemperatureUnitMeasure));
            IntervalCellTemplate.SetBinding(ThermoregulationIntervalCell.EditIntervalCommandProperty, new Binding(nameof(EditIntevalCommand), source: this));

            // The temperature unit for the profile view is read from CacheService once, at
            // construction.
            ThermoregulationProfileTemperatureUnitMeasure = CacheService.CurrentTemperatureUnitMeasure;

            // Both season buttons choose a season, which loads Monday's intervals for it, and move
            // the carousel to the timetable panel at position 1.
            WinterProfileButtonCommand = new TKCommand(() =>
            {
                ThermoregulationProfileSeason = ThermoregulationProfileSeason.ThermoregulationProfileWinter;
                CarouselPosition = 1;
            });

            SummerProfileButtonCommand = new TKCommand(() =>
            {
                ThermoregulationProfileSeason = ThermoregulationProfileSeason.ThermoregulationProfileSummer;
                CarouselPosition = 1;
            });

            AdvancedSettingsButtonCommand = new TKCommand(async () =>
            {
                await CoreMethods.PushPageModel<ThermostatAdvancedSettingsPageModel>(_thermostat);
            });

            RemoveThermostatButtonCommand = new TKCommand(async () =>
            {
                // If the thermostat's installation has an empty Thermostats list, the user's
                // installation that actually contains this ThermostatId is attached before
                // removal. If no installation matches, the original installation is kept.
                if (_thermostat.Installation != null)
                {
                    if (_thermostat.Installation.Thermostats.Count == 0)
                    {
                        Installation effectiveInstallation = DataService.User.Installations
                            .FirstOrDefault(inst => inst.Thermostats.Count(th => th.ThermostatId == _thermostat.ThermostatId) > 0);

                        if (effectiveInstallation != null)
                        {
                            _thermostat.Installation = effectiveInstallation;
                        }
                    }
                }
                                                                                                     
                // On success the callback asks the page model of the second page on the main
                // navigation stack to remove every ThermostatPageModel page. It then pops this
                // page non-modally.
                await HideDeleteThermostatsOfInstallation(new List<Models.Thermostat> { _thermostat }, _thermostat.Installation, async () =>
                {
                    App.CurrentApp.NavigationPage.Navigation.NavigationStack[1].GetModel().CoreMethods.RemoveFromNavigation<ThermostatPageModel>(true);
                    await CoreMethods.PopPageModel(false);
                });
            });

            AddIntervalButtonCommand = new TKCommand(async () =>
            {
                // Adding is refused with a popup once the day already holds
                // UIConstants.MaxNumberOfProfilesPerDay intervals.
                if (ThermoregulationProfileIntervals.Count == UIConstants.MaxNumberOfProfilesPerDay)
                {
                    await ShowPopup(string.Format(AppLocalizations.thermostat_settings_page_thermoregulation_profiles_excedeed_max_number, UIConstants.MaxNumberOfProfilesPerDay));
                }
                else
                {
                    // The default proposal is a two-hour window around the current hour on 1
                    // January 1970; at 14:35 it is 13:00–15:00. When the day already has
                    // intervals, the proposal instead starts at the last interval's BeginTime and
                    // lasts one hour.
                    DateTime startTime = new DateTime(1970, 1, 1, DateTime.Now.Hour, 0, 0).AddHours(-1);
                    DateTime endTime = new DateTime(1970, 1, 1, DateTime.Now.Hour, 0, 0).AddHours(1);
                    if (ThermoregulationProfileIntervals.Count > 0) {
                        var lastInterval = ThermoregulationProfileIntervals[ThermoregulationProfileIntervals.Count - 1];
                        startTime = lastInterval.BeginTime.Clone();
                        endTime = startTime.AddHours(1);
                    }
                
                    // Show new picker
                    CurrentThermoregulationInterval = new ThermoregulationProfileInterval
                    {
                        BeginTime = startTime,
                        EndTime = endTime, // hours + 1
                        ThermoIceMode = ThermoIceMode.Off
                    };

                    // Temperature limits follow the display unit. Delete is hidden because the
                    // proposed interval is not yet part of the day.
                    ThermoregulationIntervalPicker picker = new ThermoregulationIntervalPicker
                    {
                        ThermoregulationProfileSeason = ThermoregulationProfileSeason,
                        TemperatureIntValues = UIConstants.TemperatureIntValues(CacheService.CurrentTemperatureUnitMeasure),
                        MaxValue = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit,
                        MinValue = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit,
                        DeleteButtonIsVisible = false,
                        DeleteCommand = new TKCommand(ConfirmDeleteInterval),
                        OnDismiss = (confirm, i, arg3) => {
                            // Only a confirmed choice is applied. A begin at or after the end is
                            // rejected with a popup and nothing changes.
                            if (confirm)
                            {
                                TKLog.Log($"interval choosed: {CurrentThermoregulationInterval}");

                                if (CurrentThermoregulationInterval.BeginTime >= CurrentThermoregulationInterval.EndTime)
                                {
                                    ShowPopup(AppLocalizations.thermostat_settings_page_thermoregulation_profiles_start_date_after_end_date_error);
                                }
                                else
                                {
                                    // The picker works in the display unit, but intervals are
                                    // stored in Celsius, so the value is converted back (68 °F
                                    // becomes 20 °C). A missing temperature falls back to
                                    // UIConstants.MinTemperatureCelsius before the conversion.
                                    CurrentThermoregulationInterval.Temperature = UnitConversionHelper.Convert(CurrentThermoregulationInterval.Temperature ?? (decimal) UIConstants.MinTemperatureCelsius, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                    try
                                    {
                                        // Null as the interval to delete makes this a pure insert.
                                        // The ArgumentNullException that
                                        // UpdateCurrentIntervalsWith throws when both arguments
                                        // are null is turned into a generic error popup.
                                        UpdateCurrentIntervalsWith(CurrentThermoregulationInterval, null);
                                    }
                                    catch (ArgumentNullException)
                                    {
                                        ShowErrorPopup(AppLocalizations.popup_generic_error);
                                    }
                                }
                            }
                        }
                    };

                    // The two-way binding lets the picker write the chosen interval back into
                    // CurrentThermoregulationInterval, which OnDismiss then reads.
                    picker.SetBinding(ThermoregulationIntervalPicker.ThermoregulationIntervalProperty, new Binding(nameof(CurrentThermoregulationInterval), BindingMode.TwoWay, source: this));
                    await PopupNavigation.Instance.PushAsync(picker);
                }
            });

            EditIntevalCommand = new TKCommand(async (param) =>
            {
                // Editing is allowed only for administrators of the thermostat's installation.
                // Other users, or a parameter that is not an interval, get no reaction.
                if (param is ThermoregulationProfileInterval interval && Thermostat.Installation.CurrentUserIsAdministrator)
                {
                    CurrentThermoregulationInterval = interval;

                    // When the day holds exactly eight intervals, the only action offered for a
                    // tapped interval is to delete it.
                    if(ThermoregulationProfileIntervals.Count == 8)
                    {                        
                        Picker picker = new Picker
                        {
                            CancelButtonImage = "cancel_blue",
                            LowerOptions = new List<string> { AppLocalizations.thermostat_settings_page_interval_selector_delete },
                            RedLowerOptions = new[] { true },
                            OnDismiss = (confirm, index, value) => {
                                if (confirm) {
                                    // Index 0 is the single lower option, the red delete entry;
                                    // any other index is ignored.
                                    switch (index) {
                                        case 0:
                                            ConfirmDeleteInterval();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        };

                        await PopupNavigation.Instance.PushAsync(picker);
                    } else {
                        // The tapped interval is remembered so the edit removes it before
                        // inserting the edited version.
                        _previousThermoregulationInterval = interval;

                        ThermoregulationIntervalPicker picker = new ThermoregulationIntervalPicker
                        {
                            ThermoregulationProfileSeason = ThermoregulationProfileSeason,
                            TemperatureIntValues = UIConstants.TemperatureIntValues(CacheService.CurrentTemperatureUnitMeasure),
                            MaxValue = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit,
                            MinValue = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit,
                            DeleteCommand = new TKCommand(ConfirmDeleteInterval),
                            OnDismiss = (confirm, i, arg3) => {
                                if (confirm)
                                {
                                    TKLog.Log($"interval choosed: {CurrentThermoregulationInterval}");
                    
                                    if (CurrentThermoregulationInterval.BeginTime >= CurrentThermoregulationInterval.EndTime)
                                    {
                                        ShowPopup(AppLocalizations.thermostat_settings_page_thermoregulation_profiles_start_date_after_end_date_error);
                                    }
                                    else
                                    {
                                        CurrentThermoregulationInterval.Temperature = UnitConversionHelper.Convert(CurrentThermoregulationInterval.Temperature ?? (decimal) UIConstants.MinTemperatureCelsius, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                        try
                                        {
                                            // With both arguments, the entry equal to the
                                            // remembered interval is removed and the edited one
                                            // inserted. The gap-closing step of a pure delete is
                                            // skipped because an interval is being added.
                                            UpdateCurrentIntervalsWith(CurrentThermoregulationInterval, _previousThermoregulationInterval);
                                        }
                                        catch (ArgumentNullException)
                                        {
                                            ShowErrorPopup(AppLocalizations.popup_generic_error);
                                        }
                                    }
                                }
                            }
                        };

                        picker.SetBinding(ThermoregulationIntervalPicker.ThermoregulationIntervalProperty, new Binding(nameof(CurrentThermoregulationInterval), BindingMode.TwoWay, source: this));
                        await PopupNavigation.Instance.PushAsync(picker);
                    }
                }
            });

            ShowAnalyticsButtonCommand = new TKCommand(async () =>
            {
                // Opens analytics for this thermostat as a modal page.
                await CoreMethods.PushPageModel<AnalyticsPageModel>(_thermostat, modal: true);
            });

            SettingsCellTapCommand = new TKCommand(async (param) =>
            {
                if (param is SettingType setting)
                {
                    // Stored setpoints are in Celsius and are converted to the display unit for
                    // the popup's starting value; 20 °C shows as 68 °F.
                    SettingTemperatureValue = (float)(UnitConversionHelper.Convert(DataService.SettingsValues[setting], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure).ToDouble());
                    List<string> temperatureIntValues = new List<string>();
                    // Each setting gets its own range. Protection and antifreeze use fixed
                    // constants. The comfort levels are chained to their neighbours' current
                    // values so they stay ordered: for cooling COMFORT ≤ PRECOMFORT ≤ ECONOMY, for
                    // heating ECONOMY ≤ PRECOMFORT ≤ COMFORT.
                    decimal min = decimal.MinValue;
                    decimal max = decimal.MaxValue;
                    switch (setting)
                    {
                        case SettingType.COOL_HIGH_TEMPERATURE_PROTECTION:
                            min = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinCoolOffTemperatureCelsius : UIConstants.MinCoolOffTemperatureFahrenheit;
                            max = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxCoolOffTemperatureCelsius : UIConstants.MaxCoolOffTemperatureFahrenheit;
                            break;

                        case SettingType.HEAT_ANTIFREEZE:
                            min = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinHeatOffTemperatureCelsius : UIConstants.MinHeatOffTemperatureFahrenheit;
                            max = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxHeatOffTemperatureCelsius : UIConstants.MaxHeatOffTemperatureFahrenheit;
                            break;

                        case SettingType.COOL_COMFORT:
                            min = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit;
                            max = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.COOL_PRECOMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            break;

                        case SettingType.COOL_PRECOMFORT:
                            min = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.COOL_COMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            max = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.COOL_ECONOMY], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            break;

                        case SettingType.COOL_ECONOMY:
                            min = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.COOL_PRECOMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            max = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit;
                            break;

                        case SettingType.HEAT_ECONOMY:
                            min = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit;
                            max = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.HEAT_PRECOMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            break;

                        case SettingType.HEAT_PRECOMFORT:
                            // With heating economy at 17 °C and comfort at 21 °C, precomfort may
                            // be set between 17 and 21 °C.
                            min = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.HEAT_ECONOMY], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            max = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.HEAT_COMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure); ;
                            break;

                        case SettingType.HEAT_COMFORT:
                            min = UnitConversionHelper.Convert(DataService.SettingsValues[SettingType.HEAT_PRECOMFORT], TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure);
                            max = CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit;
                            break;
                    }

                    // Get temperature values
                    temperatureIntValues = UIConstants.TemperatureIntValuesBetweenLimits((int)min, (int)max);

                    TemperaturePopupPicker settingTemperaturePicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                    {
                        HeaderText = EnumExtensions<SettingType>.GetDisplayValue(setting),
                        TemperatureIntValues = temperatureIntValues,
                        TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                        MaxValue = max,
                        MinValue = min,
                        OnDismiss = (confirm, index, value) =>
                        {
                            if (confirm)
                            {
                                // Only index -2 with a value is applied as a chosen temperature.
                                // It is converted back to Celsius, stored in the shared
                                // DataService.SettingsValues, and the displayed list is rebuilt.
                                if (index == -2 && value != null)
                                {
                                    decimal newTemperature = (decimal)value;
                                    DataService.SettingsValues[setting] = UnitConversionHelper.Convert(newTemperature, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                    UpdateSettingsList();
                                }
                            }
                        }
                    };

                    settingTemperaturePicker.SetBinding(TemperaturePopupPicker.TemperatureValueProperty, new Binding(nameof(SettingTemperatureValue), source: this));
                    await PopupNavigation.Instance.PushAsync(settingTemperaturePicker);
                }
            });

            EnablingCurrentDeviceCommand = new TKCommand(async () =>
            {
                // The HUD is forced open for the whole round trip and dismissed after success or
                // after either handled REST error.
                await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, forceClose: true);

                try
                {
                    // When the toggle is on, this phone is registered under the installation UUID,
                    // named by manufacturer and model, with the IN_HOME state and true as last
                    // argument, and monitoring starts. When it is off, the phone is unregistered
                    // and monitoring stops.
                    if (EnablingCurrentDevice)
                    {
                        LocalizedSmartphone currentDevice = new LocalizedSmartphone(
                            CacheService.InstallationUuid,
                            CrossDeviceInfo.Current.Manufacturer + " " + CrossDeviceInfo.Current.Model,
                            GeofencingState.IN_HOME,
                            true);
                        
                        await RestServices.EnableSmartphoneForGeofence(_thermostat, currentDevice);
                        GeofencingStartMonitoring(_thermostat);
                    }
                    else
                    {
                        await RestServices.DisableCurrentSmartphoneForGeofence(_thermostat);
                        GeofencingStopMonitoring(_thermostat);
                    }

                    // Refetching the list afterwards also resets the toggle to what the server now
                    // reports for this phone.
                    await GetGeofencingEnabledDevices();
                }
                catch (RestServices.RestServicesException restServicesException)
                {
                    await HandleApiError(restServicesException);
                }
                catch (RestServices.MultipleCallsException multipleCallsException)
                {
                    await HandleMultipleCallsApiError(multipleCallsException);
                }

                await Hud.Instance.Dismiss();
            });

            GeofencingEnabledDeviceDeleteCommand = new TKCommand(async (param) =>
            {
                // Removes the given phone from geofencing on the server and reloads the list. The
                // HUD is dismissed whether or not the call succeeded.
                if (param is LocalizedSmartphone localizedSmartphone)
                {
                    try
                    {
                        await RestServices.DisableSmartphoneForGeofence(_thermostat, localizedSmartphone);
                        await GetGeofencingEnabledDevices();
                    }
                    catch (RestServices.RestServicesException restServicesException)
                    {
                        await HandleApiError(restServicesException);
                    }
                    catch (RestServices.MultipleCallsException multipleCallsException)
                    {
                        await HandleMultipleCallsApiError(multipleCallsException);
                    }

                    await Hud.Instance.Dismiss();
                }
            });

            CopyProfileButtonCommand = new TKCommand(async () =>
            {
                // Opens the chooser between copying a whole seasonal profile and copying one day;
                // see CreateCopyPicker.
                Picker copyPicker = CreateCopyPicker();
                await PopupNavigation.Instance.PushAsync(copyPicker);
            });

            InfoThermostatButtonCommand = new TKCommand(() =>
            {
                // Position 3 is the info panel; the position change fills its data in
                // OnCarouselPositionChanged.
                CarouselPosition = 3;
            });
            
            InstallUpdateButtonCommand = new TKCommand(async () => {
                // Requests the firmware update on the server, then schedules the first status poll
                // two seconds later. While the update is in progress, GetUpdateStatus turns the
                // HUD into a percentage bar.
                await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, forceClose: true);
                try
                {
                    await RestServices.RequestFirmwareUpdateForThermostat(_thermostat);
                    PlanAnotherUpdatePolling();
                }
                catch (RestServices.RestServicesException restServicesException)
                {
                    await HandleApiError(restServicesException);
                }
                catch (RestServices.MultipleCallsException multipleCallsException)
                {
                    await HandleMultipleCallsApiError(multipleCallsException);
                }
                await Hud.Instance.Dismiss();
            });

            EnduserGeofencingButtonCommand = new TKCommand(() =>
            {
                // Position 2 is the geofencing panel; the position change loads the map data and
                // the phone list.
                CarouselPosition = 2;
            });

            PreviousPageButtonCommand = new TKCommand(() =>
            {
                // From positions 2 and 3, back returns to 0. From any other position it steps one
                // back, so 1 becomes 0.
                switch (CarouselPosition)
                {
                    case 2:
                    case 3:
                        CarouselPosition = 0;
                        break;
                    default:
                        CarouselPosition--;
                        break;
                }
            });

            // The close button and the back signal behave alike. Each passes the modal pop as the
            // continuation of SaveIfSomethingChanged, so pending changes are handled before the
            // page leaves.
            ClosePageButtonCommand = new TKCommand(async () => 
            {
                await SaveIfSomethingChanged(async () =>
                {
                    await CoreMethods.PopPageModel(modal: true);
                });
            });

            OnBackPressedSubject.Subscribe(async value =>
            {
                await SaveIfSomethingChanged(async () =>
                {
                    await CoreMethods.PopPageModel(modal: true);
                });
            });
        }

        /// <summary>
        /// Clears the shared config, server config and settings first, so values from a previously
        /// opened thermostat are not shown; with a null config the interval list stays collapsed.
        /// Only an int initData is handled, as an index into DataService.CurrentThermostats.
        /// GetThermoIceConfigParameters is async void and not awaited, so the admin flag is set
        /// before the configuration arrives.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            DataService.CurrentThermostatConfigParameters = null;
            DataService.CurrentThermostatServerConfig = null;
            DataService.SettingsValues = null;
            if (initData is int index)
            {
                Thermostat = (Models.Thermostat)DataService.CurrentThermostats.GetItem(index);

                GetThermoIceConfigParameters();
                CurrentUserIsAdministrator = Thermostat.Installation.CurrentUserIsAdministrator;
            }
        }

        /// <summary>
        /// Returned through AsObservable so the view can subscribe but cannot push values into the
        /// subject.
        /// </summary>
        public IObservable<bool> GetIntervalsListViewWrapperVisibilitySubject()
        {
            return _intervalsListViewWrapperVisibilitySubject.AsObservable();
        }

        public IObservable<Position> GetCurrentLocationPositionSubject()
        {
            return _currentLocationPositionSubject.AsObservable();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            // Each appearance shows the thermostat name as subheader (null if no thermostat is
            // set) and returns to the first panel.
            base.ViewIsAppearing(sender, e);

            SubheaderLabelText = _thermostat?.Name;
            CarouselPosition = 0;
        }

        protected override void OnCarouselPositionChanged(int position)
        {
            base.OnCarouselPositionChanged(position);

            // Position 2 prepares the map and fetches the enabled phones; that task is not
            // awaited. Position 3 copies the connection state, the three firmware versions, the
            // update button state and the last activity into the bound properties.
            switch (position)
            {
                case 2:
                    InitGeofencingMap();
                    GetGeofencingEnabledDevices();
                    break;
                case 3:
                    ThermostatStateInfo = new Models.Thermostat.StateInfo
                    {
                        WLanIp = _thermostat.CurrentStateInfo.WLanIp,
                        PublicIp = _thermostat.CurrentStateInfo.PublicIp,
                        LastConnectionState = _thermostat.CurrentStateInfo.LastConnectionState
                    };
                    FirmwareVersion = _thermostat.CurrentStateInfo.SwComponents.Firmware.Version;
                    DisplayFirmwareVersion = _thermostat.CurrentStateInfo.SwComponents.DisplayModuleFirmware.Version;
                    WiFiFirmwareVersion = _thermostat.CurrentStateInfo.SwComponents.WiFiModuleFirmware.Version;
                    InstallUpdateButtonIsVisible = _thermostat.FirmwareUpdateAvailable && _thermostat.Installation.CurrentUserIsAdministrator;
                    InstallUpdateButtonText = (_thermostat.FirmwareUpdateAvailable ? string.Format(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update, _thermostat.NewFirmwareUpdateVersion) : ""); ;
                    // Last activity is shown in local time, or null when the thermostat reports
                    // none.
                    LastActivity = _thermostat.CurrentStateInfo.LastActivity?.ToLocalTime().ToString();
                    break;
            }
        }

        /// <summary>
        /// Refetches the thermostat with properties and configs and replaces _thermostat with the
        /// result. Missing config parameters or server configs, or a REST error, show a generic
        /// error and pop the page modally.
        /// </summary>
        private async void GetThermoIceConfigParameters()
        {
            try
            {
                await Hud.Instance.ShowProgress("", forceClose: true);
                _thermostat = await RestServices.GetThermostat(_thermostat, GetThermostatInfos.PropertiesAndConfigs);

                if (_thermostat.ConfigParameters == null || _thermostat.ServerConfigs == null)
                {
                    await Hud.Instance.Dismiss();
                    await ShowErrorPopup(AppLocalizations.popup_generic_error);
                    await CoreMethods.PopPageModel(true);
                }
                else
                {
                    // Imposta i config parameters e lo strato di configurazione del server per il termostato correntemente selezionato
                    DataService.CurrentThermostatConfigParameters = _thermostat.CloneConfigParameters();
                    DataService.CurrentThermostatServerConfig = _thermostat.CloneServerConfig();

                    // Assegna il valore temp. delle impostazioni
                    DataService.SettingsValues = new Dictionary<SettingType, decimal>();
                    Enum.GetValues(typeof(SettingType)).Cast<SettingType>().ToList().ForEach(type =>
                    {
                        switch (type)
                        {
                            case SettingType.COOL_HIGH_TEMPERATURE_PROTECTION:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointOff.Feedback.ToDecimal());
                                break;
                            case SettingType.COOL_ECONOMY:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointEco.Feedback.ToDecimal());
                                break;
                            case SettingType.COOL_PRECOMFORT:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointPre.Feedback.ToDecimal());
                                break;
                            case SettingType.COOL_COMFORT:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointCom.Feedback.ToDecimal());
                                break;
                            case SettingType.HEAT_ANTIFREEZE:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointOff.Feedback.ToDecimal());
                                break;
                            case SettingType.HEAT_ECONOMY:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointEco.Feedback.ToDecimal());
                                break;
                            case SettingType.HEAT_PRECOMFORT:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointPre.Feedback.ToDecimal());
                                break;
                            case SettingType.HEAT_COMFORT:
                                DataService.SettingsValues.Add(type, _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointCom.Feedback.ToDecimal());
                                break;
                        }
                    });
                    UpdateSettingsList();
                    await Hud.Instance.Dismiss();
                }
            }
            catch (RestServices.RestServicesException exception)
            {
                // Reports the failure to App Center with the thermostat's MAC address and the
                // exception message before leaving the page.
                Crashes.TrackError(exception, new Dictionary<string, string>() { { "Issue", $"Errore durante chiamata API GetThermostat del termostato {_thermostat?.MacAddress} in GetThermoIceConfigParameters: {exception.Message}" } });

                await Hud.Instance.Dismiss();
                await ShowErrorPopup(AppLocalizations.popup_generic_error);
                await CoreMethods.PopPageModel(true);
            }
        }

        private void ChooseThermoregulationProfilesToShow(ThermoregulationProfileSeason season, DayOfWeek dayOfWeek)
        {
            // Without a loaded config the list collapses to height 0. Otherwise the cell at
            // Timetables[season, day] is read, where DayOfWeek counts from Sunday = 0 so Monday is
            // column 1, converted to intervals and redrawn.
            if (DataService.CurrentThermostatConfigParameters != null)
            {
                ThermoICECronoPeriod[] periods = DataService.CurrentThermostatConfigParameters?.Timetables?[(int)season, (int)dayOfWeek];
                List<ThermoregulationProfileInterval> intervals = BasePageModel.ConvertThermoIceCronoPeriodsToInterval(periods);
                UpdateIntervalsListUI(intervals);
            }
            else
            {
                TimetablesIntervalsListHeight = 0;
            }          
        }

        /// <summary>
        /// This is async void, so callers resume at the first await. By then only the synchronous
        /// part, which replaces ThermoregulationProfileIntervals, has run; the visible list changes
        /// later.
        /// </summary>
        private async void UpdateIntervalsListUI(List<ThermoregulationProfileInterval> intervals)
        {
            // Null input throws before any state is touched.
            if (intervals == null)
            {
                throw new ArgumentNullException(nameof(intervals));
            }
            
            // Hide the list (opacity = 0) while reloading all the data of the TimetablesIntervals
            ThermoregulationProfileIntervals.Clear();
            // The new working list is assigned before the first await.
            // UpdateCronoPeriodsForCurrentSeasonAndDay, called right after this method returns,
            // therefore already reads the new intervals.
            ThermoregulationProfileIntervals = intervals != null ? new List<ThermoregulationProfileInterval>(intervals) : new List<ThermoregulationProfileInterval>();
            _intervalsListViewWrapperVisibilitySubject.OnNext(false);
            await Task.Delay((int)UIConstants.AnimationTime);

            TimetablesIntervals.Clear();
            intervals.ForEach(TimetablesIntervals.Add);

            // Visualizza il "pannello" che contiene la lista intervalli dopo un'altra animazione, in maniera tale
            // da "mascherare" l'operazione di aggiornamento dell'altezza della ListView
            TimetablesIntervalsListHeight = _timetablesIntervals.Count * UIConstants.DefaultItemListCellHeight - 1;
            await Task.Delay((int)UIConstants.AnimationTime);
            _intervalsListViewWrapperVisibilitySubject.OnNext(true);
        }

        /// <summary>
        /// Builds the copy chooser, where lower option 0 copies a seasonal profile between
        /// thermostats and option 1 copies one day to other days within the current season.
        /// </summary>
        private Picker CreateCopyPicker()
        {
            return new Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string>
                {
                    AppLocalizations.thermostat_settings_page_copy_profile,
                    AppLocalizations.thermostat_settings_page_copy_day
                },
                OnDismiss = async (confirm, index, value) =>
                {
                    if (confirm)
                    {
                        switch (index)
                        {
                            // Copy profile
                            case 0:
                                // Copying a profile needs another thermostat, so a user with only
                                // one gets an error popup instead.
                                if (DataService.User.HasOnlyOneThermostat()) {
                                    ShowPopup(AppLocalizations.thermostat_settings_page_copy_profile_only_one_thermostat_error);
                                } else {
                                    // Preselects the first installation that has a thermostat
                                    // whose MAC address differs from this one (null MACs compare
                                    // as empty strings), and that installation's first thermostat.
                                    // First throws InvalidOperationException if no installation
                                    // qualifies.
                                    CopyProfileSelectedInstallation = DataService.Installations.Where(installation => installation.Thermostats.Count(item => !(item.MacAddress ?? "").Equals(_thermostat?.MacAddress ?? "")) > 0).First();
                                    CopyProfileSelectedThermostat = CopyProfileSelectedInstallation.Thermostats.First();

                                    CopyProfilePopupPicker copyProfilePicker = new CopyProfilePopupPicker
                                    {
                                        InstallationsSource = DataService.Installations.Where(installation => installation.Thermostats.Count(item => !(item.MacAddress ?? "").Equals(_thermostat?.MacAddress ?? "")) > 0),
                                        ThermoregulationProfileSeason = ThermoregulationProfileSeason,
                                        CurrentThermostat = _thermostat,
                                        ConfirmButtonCommand = new TKCommand(async () =>
                                        {
                                            // The copy popup is closed before the chosen operation
                                            // runs, so the HUD and result popups appear on the
                                            // page.
                                            await PopupNavigation.Instance.PopAsync();
                                            if (CopyProfileOperationType == 0)
                                            {
                                                // Both directions are refused when the user has the
                                                // Base role on the selected installation.
                                                if (DataService.User.RoleForInstallation(CopyProfileSelectedInstallation) == UserRole.Base) {
                                                    ShowPopup(AppLocalizations.thermostat_settings_page_copy_profile_from_wrong_role);
                                                } else {
                                                    try {
                                                        await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, forceClose: true);
                                                        var otherThermostat = await RestServices.GetThermostat(CopyProfileSelectedThermostat, GetThermostatInfos.OnlyConfigs);
                                                        // Only a response carrying config parameters with
                                                        // timetables is used. Anything else shows the copy
                                                        // error popup.
                                                        if (otherThermostat != null && otherThermostat.ConfigParameters != null && otherThermostat.ConfigParameters.Timetables != null)
                                                        {
                                                            // Copies the seven day columns of the current season
                                                            // into the shared config of this thermostat and
                                                            // redraws the shown day. This branch sends nothing
                                                            // to the server.
                                                            for (int day = 0; day < 7; day++)
                                                            {
                                                                DataService.CurrentThermostatConfigParameters.Timetables[(int)ThermoregulationProfileSeason, day] = otherThermostat.ConfigParameters.Timetables[(int)ThermoregulationProfileSeason, day];
                                                            }

                                                            ChooseThermoregulationProfilesToShow(ThermoregulationProfileSeason, ThermoregulationProfileSelectedDay);
                                                            await Hud.Instance.Dismiss();
                                                            ShowPopup(string.Format(AppLocalizations.thermostat_settings_page_copy_profile_from_complete, CopyProfileSelectedThermostat.Name ?? "", CopyProfileSelectedInstallation.Name ?? ""));
                                                        } else {
                                                            await Hud.Instance.Dismiss();
                                                            ShowPopup(AppLocalizations.thermostat_settings_page_copy_profile_error);
                                                        }
                                                    } catch (RestServices.RestServicesException restServicesException) {
                                                        await HandleApiError(restServicesException);
                                                    } catch(RestServices.MultipleCallsException multipleCallsException) {
                                                        await HandleMultipleCallsApiError(multipleCallsException);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (DataService.User.RoleForInstallation(CopyProfileSelectedInstallation) == UserRole.Base) {
                                                    ShowPopup(AppLocalizations.thermostat_settings_page_copy_profile_to_wrong_role);
                                                } else {
                                                    try {
                                                        await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, forceClose: true);
                                                        var otherThermostat = await RestServices.GetThermostat(CopyProfileSelectedThermostat, GetThermostatInfos.OnlyConfigs);
                                                        if (otherThermostat != null && otherThermostat.ConfigParameters != null && otherThermostat.ConfigParameters.Timetables != null)
                                                        {
                                                            // In this direction the selected thermostat's
                                                            // freshly fetched config receives this thermostat's
                                                            // seven day columns for the current season and is
                                                            // saved to the server.
                                                            ThermoICEConfigParameters configParameters = otherThermostat.ConfigParameters;
                                                            for (int day = 0; day < 7; day++)
                                                            {
                                                                configParameters.Timetables[(int)ThermoregulationProfileSeason, day] = DataService.CurrentThermostatConfigParameters.Timetables[(int)ThermoregulationProfileSeason, day];
                                                            }
                                                            await RestServices.SaveThermoStatConfigParameters(otherThermostat, configParameters);
                                                            await Hud.Instance.Dismiss();
                                                            ShowPopup(string.Format(AppLocalizations.thermostat_settings_page_copy_profile_to_complete, CopyProfileSelectedThermostat.Name ?? "", CopyProfileSelectedInstallation.Name ?? ""));
                                                        } else {
                                                            await Hud.Instance.Dismiss();
                                                            ShowPopup(AppLocalizations.thermostat_settings_page_copy_profile_error);
                                                        }
                                                    } catch (RestServices.RestServicesException restServicesException) {
                                                        await HandleApiError(restServicesException);
                                                    } catch (RestServices.MultipleCallsException multipleCallsException) {
                                                        await HandleMultipleCallsApiError(multipleCallsException);
                                                    }
                                                }
                                            }
                                        })
                                    };

                                    // Two-way bindings let the popup write the operation type and
                                    // the chosen installation and thermostat back into this page
                                    // model, where the confirm handler reads them.
                                    copyProfilePicker.SetBinding(CopyProfilePopupPicker.OperationTypeProperty, new Binding(nameof(CopyProfileOperationType), BindingMode.TwoWay, source: this));
                                    copyProfilePicker.SetBinding(CopyProfilePopupPicker.SelectedInstallationProperty, new Binding(nameof(CopyProfileSelectedInstallation), BindingMode.TwoWay, source: this));
                                    copyProfilePicker.SetBinding(CopyProfilePopupPicker.SelectedThermostatProperty, new Binding(nameof(CopyProfileSelectedThermostat), BindingMode.TwoWay, source: this));
                                    
                                    await PopupNavigation.Instance.PushAsync(copyProfilePicker);
                                }
                                break;

                            // Copy day
                            case 1:
                                CopyDayPopupPicker copyDayPicker = new CopyDayPopupPicker()
                                {
                                    ConfirmButtonCommand = new TKCommand(async () =>
                                    {
                                        await PopupNavigation.Instance.PopAsync();
                                        // Choosing the source day among the targets is refused
                                        // before anything changes.
                                        if (CopyToDays.Contains(CopyFromDay))
                                        {
                                            await ShowPopup(AppLocalizations.thermostat_settings_page_copy_day_same_day_error);
                                        } 
                                        else
                                        {
                                            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, forceClose: true);
                                            // The same periods array instance is stored for every
                                            // target day. UpdateCronoPeriodsForCurrentSeasonAndDay
                                            // stores a new array instead of editing one in place,
                                            // so a later edit of one day leaves the others as they
                                            // are.
                                            ThermoICECronoPeriod[] periods = DataService.CurrentThermostatConfigParameters.Timetables[(int)ThermoregulationProfileSeason, (int)CopyFromDay];
                                            CopyToDays.ForEach((d) => {
                                                DataService.CurrentThermostatConfigParameters.Timetables[(int)ThermoregulationProfileSeason, (int)d] = periods;
                                            });

                                            ChooseThermoregulationProfilesToShow(ThermoregulationProfileSeason, ThermoregulationProfileSelectedDay);
                                            
                                            // Prepare final popup message
                                            CultureInfo culture = CultureInfo.CurrentCulture;
                                            // Day names come from the current culture, title-cased
                                            // and joined with ", ". Copying Monday to Tuesday and
                                            // Thursday in English reports "Monday" and "Tuesday,
                                            // Thursday".
                                            string dayFrom = culture.DateTimeFormat.GetDayName(CopyFromDay).ToTitleCase();
                                            string daysTo = "";
                                            for (int i = 0; i < CopyToDays.Count; i++)
                                            {
                                                var day = CopyToDays[i];
                                                daysTo += culture.DateTimeFormat.GetDayName(day).ToTitleCase();
                                                daysTo += i == CopyToDays.Count - 1 ? "" : ", ";
                                            }

                                            await Hud.Instance.Dismiss();
                                            await ShowPopup(string.Format(AppLocalizations.thermostat_settings_page_copy_day_complete, dayFrom, daysTo));
                                        }
                                    })
                                };

                                copyDayPicker.SetBinding(CopyDayPopupPicker.CopyDayFromProperty, new Binding(nameof(CopyFromDay), BindingMode.TwoWay, source: this));
                                copyDayPicker.SetBinding(CopyDayPopupPicker.CopyDaysToProperty, new Binding(nameof(CopyToDays), BindingMode.TwoWay, source: this));

                                await PopupNavigation.Instance.PushAsync(copyDayPicker);
                                break;
                        }
                    }
                }
            };
        }

        private void InitGeofencingMap()
        {
            // A missing installation radius becomes 0. The installation position goes to the
            // BehaviorSubject, so a map that subscribes later still receives it.
            GeofencingRadius = _thermostat.Installation.Radius ?? default(int);
            _currentLocationPositionSubject.OnNext(_thermostat.Installation.Position);
            MapStyle = SetupStyleMap();
            GeofencingLocationAddress = "";
        }

        /// <summary>
        /// Replaces the phone list with the server's, then refreshes the header and height. REST
        /// errors go to the shared handlers and leave the list as it was.
        /// </summary>
        private async Task GetGeofencingEnabledDevices() {
            try {
                var devices = await RestServices.GetEnabledSmartphonesForGeofencing(_thermostat);
                
                GeofencingEnabledDevices.Clear();
                devices.ForEach((deviceEnabled) => {
                    GeofencingEnabledDevices.Add(deviceEnabled);

                    // Only the entry whose SmartphoneId equals this installation's UUID sets the
                    // toggle. If this phone is not listed, EnablingCurrentDevice keeps its
                    // previous value.
                    if (deviceEnabled.SmartphoneId.Equals(CacheService.InstallationUuid)) {
                        EnablingCurrentDevice = deviceEnabled.LocalizationEnabled;
                    }
                });

                UpdateGeofencingEnabledDevicesList();
            } catch (RestServices.RestServicesException restServicesException) {
                await HandleApiError(restServicesException);
            } catch(RestServices.MultipleCallsException multipleCallsException) {
                await HandleMultipleCallsApiError(multipleCallsException);
            }
        }

        private void UpdateGeofencingEnabledDevicesList()
        {
            // The header embeds the device count, and the height is cell height × count; three
            // phones at a cell height of 50 give 150.
            DevicesListHeaderText = string.Format(AppLocalizations.thermostat_advanced_settings_page_geofencing_devices_list_header, GeofencingEnabledDevices.Count);
            GeofencingDevicesListHeight = UIConstants.DefaultItemListCellHeight * GeofencingEnabledDevices.Count;
        }

        /// <summary>
        /// Turns each setting/value pair of DataService.SettingsValues into a row, with values
        /// still in Celsius; the cells receive the display unit through SettingCellDataTemplate.
        /// </summary>
        private void UpdateSettingsList()
        {
            var settings = new List<SettingsValue>();
            DataService.SettingsValues.ForEach((pair) => {
                settings.Add(new SettingsValue()
                {
                    SettingType = pair.Key,
                    Value = pair.Value
                });
            });
            Settings = settings;
        }

        /// <summary>
        /// Rebuilds the selected day after inserting intervalToAdd, removing intervalToDelete, or
        /// both for an edit. It then joins equal neighbours, redraws the list and writes the result
        /// back to the shared config. The copy is shallow: begin and end changes below also change
        /// interval objects that the previous list held.
        /// </summary>
        private void UpdateCurrentIntervalsWith(ThermoregulationProfileInterval intervalToAdd, ThermoregulationProfileInterval intervalToDelete)
        {
            // At least one argument must be non-null. Callers catch the resulting
            // ArgumentNullException and show a generic error.
            if (intervalToAdd == null && intervalToDelete == null)
            {
                throw new ArgumentNullException($"Bisogna passare almeno un intervallo valido da aggiungere o eliminare");
            }

            // A separate list is needed because UpdateIntervalsListUI clears
            // ThermoregulationProfileIntervals before replacing it. Passing that same list in
            // would empty it first.
            var intervals = new List<ThermoregulationProfileInterval>(ThermoregulationProfileIntervals);

            TKLog.Log("-->>>> Intervals prima della modifica: ");
            intervals.ForEach(item =>
            {
                TKLog.Log($"-> {item.BeginTime} - {item.EndTime} [{(item.Temperature == null ? item.ThermoIceMode.ToString() : item.Temperature.ToString())}]");
            });

            if (intervalToDelete != null) {
                TKLog.Log($"@@ intervallo da eliminare: {intervalToDelete.BeginTime} - {intervalToDelete.EndTime} [{(intervalToDelete.Temperature == null ? intervalToDelete.ThermoIceMode.ToString() : intervalToDelete.Temperature.ToString())}]");

                // Delete interval to delete
                ThermoregulationProfileInterval interval = null;
                // The entry to remove is found with Equals. If none matches, nothing is removed
                // and the rest still runs.
                foreach (var item in intervals)
                {
                    if (item.Equals(intervalToDelete))
                    {
                        interval = item;
                        break;
                    }
                }
                
                if (interval != null)
                {
                    intervals.Remove(interval);
                }

                // Merge start and end of other intervals
                if (intervalToAdd == null) {
                    if (intervals.Count > 0)
                    {
                        ThermoregulationProfileInterval nextOne = null;
                        ThermoregulationProfileInterval previousOne = null;
                        foreach (var item in intervals)
                        {
                            // previousOne ends as the last interval, in list order, that ends at
                            // or before the deleted begin. nextOne is the first that starts at or
                            // after the deleted end.
                            if (item.EndTime <= intervalToDelete.BeginTime) {
                                previousOne = item;
                            }

                            if (item.BeginTime >= intervalToDelete.EndTime && nextOne == null) {
                                nextOne = item;
                            }
                        }
                        
                        // The following interval is stretched back first; only when nothing
                        // follows is the preceding one stretched forward. Deleting 08:00–10:00
                        // from 00:00–08:00, 08:00–10:00, 10:00–23:59 makes the last one start at
                        // 08:00.
                        if (nextOne != null)
                        {
                            nextOne.BeginTime = intervalToDelete.BeginTime;
                        }
                        else if (previousOne != null)
                        {
                            previousOne.EndTime = intervalToDelete.EndTime;
                        }
                    }
                }
            }

            if (intervalToAdd != null)
            {
                TKLog.Log($"@@ intervallo da aggiungere: {intervalToAdd.BeginTime} - {intervalToAdd.EndTime} [{(intervalToAdd.Temperature == null ? intervalToAdd.ThermoIceMode.ToString() : intervalToAdd.Temperature.ToString())}]");

                // Check per eliminare gli intervalli compresi tra BeginTime e EndTime
                List<ThermoregulationProfileInterval> intervalsToDelete = new List<ThermoregulationProfileInterval>();
                List<ThermoregulationProfileInterval> intervalsToLeftUntouched = new List<ThermoregulationProfileInterval>();
                List<ThermoregulationProfileInterval> intervalsToMerge = new List<ThermoregulationProfileInterval>();
                List<ThermoregulationProfileInterval> intervalsSplittedIn2 = new List<ThermoregulationProfileInterval>();

                foreach (var interval in intervals)
                {
                    // Intervals lying entirely inside the new one are dropped.
                    if (interval.BeginTime >= intervalToAdd.BeginTime && interval.EndTime <= intervalToAdd.EndTime)
                    {
                        intervalsToDelete.Add(interval);
                    }
                    else if (interval.BeginTime < intervalToAdd.BeginTime && interval.EndTime < intervalToAdd.EndTime)
                    {
                        intervalsToLeftUntouched.Add(interval);
                        if (interval.EndTime > intervalToAdd.BeginTime)
                        {
                            interval.EndTime = intervalToAdd.BeginTime;
                        }
                    } else {
                        // An interval covering the whole new one is split. The part after the new
                        // end becomes a new interval, or the interval itself is moved there when
                        // both share the same begin. The part before is cut to end at the new
                        // begin. 06:00–20:00 Comfort with a new 10:00–12:00 gives 06:00–10:00 and
                        // a new 12:00–20:00 Comfort.
                        if (interval.BeginTime <= intervalToAdd.BeginTime && interval.EndTime >= intervalToAdd.EndTime)
                        {
                            if (interval.EndTime > intervalToAdd.EndTime)
                            {
                                if (interval.BeginTime == intervalToAdd.BeginTime) {
                                    interval.BeginTime = intervalToAdd.EndTime;
                                    intervalsToMerge.Add(interval);
                                } else {
                                    var newInterval = new ThermoregulationProfileInterval
                                    {
                                        ThermoIceMode = interval.ThermoIceMode,
                                        Temperature = interval.Temperature,
                                        BeginTime = intervalToAdd.EndTime,
                                        EndTime = interval.EndTime
                                    };

                                    intervalsSplittedIn2.Add(newInterval);
                                    intervalsToMerge.Add(newInterval);
                                }
                            }

                            if (interval.BeginTime < intervalToAdd.BeginTime)
                            {
                                interval.EndTime = intervalToAdd.BeginTime;
                                intervalsToLeftUntouched.Add(interval);
                            }
                        }

                        // An interval starting inside the new one and ending after it is moved to
                        // start at the new end. Intervals starting at or after the new end are
                        // left as they are and only serve as candidates for the time after the new
                        // one.
                        if (interval.BeginTime > intervalToAdd.BeginTime && interval.BeginTime < intervalToAdd.EndTime && interval.EndTime > intervalToAdd.EndTime)
                        {
                            interval.BeginTime = intervalToAdd.EndTime;
                            intervalsToMerge.Add(interval);
                        }
                        else if (interval.BeginTime >= intervalToAdd.EndTime)
                        {
                            intervalsToMerge.Add(interval);
                        }
                    }
                }

                intervalsToDelete.ForEach((item) => {
                    intervals.Remove(item);
                });


                // A new interval that does not start at 00:00 needs the time before it covered.
                // With nothing kept before it, an Off interval from midnight of the same date up
                // to its begin is inserted.
                if (intervalToAdd.BeginTime.Hour != 0 || intervalToAdd.BeginTime.Minute != 0)
                {
                    if (intervalsToLeftUntouched.Count == 0)
                    {
                        intervals.Insert(0, new ThermoregulationProfileInterval
                        {
                            BeginTime = new DateTime(intervalToAdd.BeginTime.Year, intervalToAdd.BeginTime.Month, intervalToAdd.BeginTime.Day, 0, 0, 0),
                            EndTime = intervalToAdd.BeginTime,
                            ThermoIceMode = ThermoIceMode.Off
                        });
                    }
                    else
                    {
                        ThermoregulationProfileInterval nearer = null;
                        intervalsToLeftUntouched.ForEach((interval) =>
                        {
                            // Otherwise the kept interval whose end is nearest before the new
                            // begin is chosen by comparing TimeSpans. It is stretched only if a
                            // gap remains; from 00:00–08:00 and 08:00–10:00 against a new 10:00
                            // begin, the second is chosen and already touches.
                            if (nearer == null || (intervalToAdd.BeginTime - interval.EndTime) < (intervalToAdd.BeginTime - nearer.EndTime))
                            {
                                nearer = interval;
                            }
                        });

                        if (nearer != null && nearer.EndTime < intervalToAdd.BeginTime)
                        {
                            nearer.EndTime = intervalToAdd.BeginTime;
                        }
                    }
                }

                // Only Manual intervals keep a temperature. For preset modes the temperature is
                // cleared so the merge step below compares them by mode.
                if (intervalToAdd.ThermoIceMode != ThermoIceMode.Manual)
                {
                    intervalToAdd.Temperature = null;
                }

                intervals.Add(intervalToAdd);
                intervalsSplittedIn2.ForEach((item) => {
                    intervals.Add(item);
                });

                // An end of 23:59 counts as the end of the day. Any other end needs the time after
                // it covered, by a new Off interval up to 23:59 when no candidate exists, or by
                // pulling back the candidate that starts nearest after the new end.
                if (intervalToAdd.EndTime.Hour != 23 || intervalToAdd.EndTime.Minute != 59)
                {
                    if (intervalsToMerge.Count == 0)
                    {
                        intervals.Add(new ThermoregulationProfileInterval
                        {
                            BeginTime = intervalToAdd.EndTime,
                            EndTime = new DateTime(intervalToAdd.BeginTime.Year, intervalToAdd.BeginTime.Month, intervalToAdd.BeginTime.Day, 23, 59, 0),
                            ThermoIceMode = ThermoIceMode.Off
                        });
                    }
                    else
                    {
                        ThermoregulationProfileInterval nearer = null;
                        intervalsToMerge.ForEach((interval) =>
                        {
                            if (nearer == null || (interval.BeginTime - intervalToAdd.EndTime) < (nearer.BeginTime - intervalToAdd.EndTime))
                            {
                                nearer = interval;
                            }
                        });

                        if (nearer != null && nearer.BeginTime > intervalToAdd.EndTime)
                        {
                            nearer.BeginTime = intervalToAdd.EndTime;
                        }
                    }
                }
            }

            // Sorting by begin puts the split pieces and fillers that were appended at the end
            // into their place before neighbours are compared.
            intervals.Sort((i1, i2) => DateTime.Compare(i1.BeginTime, i2.BeginTime));
            
            TKLog.Log("-->>>> Intervals prima del merge: ");
            intervals.ForEach(item =>
            {
                TKLog.Log($"-> {item.BeginTime} - {item.EndTime} [{(item.Temperature == null ? item.ThermoIceMode.ToString() : item.Temperature.ToString())}]");
            });

            // Neighbours with the same preset mode and no temperature, or with the same manual
            // temperature, are joined. After each join the scan restarts, until a pass joins
            // nothing; 08:00–10:00 Off, 10:00–12:00 Off, 12:00–14:00 Off become 08:00–14:00 Off
            // after two joins.
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = 0; i < intervals.Count - 1; i++)
                {
                    var firstInterval = intervals[i];
                    var nextInterval = intervals[i + 1];
                    if ((firstInterval.Temperature == null && nextInterval.Temperature == null && firstInterval.ThermoIceMode == nextInterval.ThermoIceMode) ||
                        (firstInterval.Temperature != null && nextInterval.Temperature != null && firstInterval.Temperature == nextInterval.Temperature))
                    {
                        firstInterval.EndTime = nextInterval.EndTime;
                        intervals.Remove(nextInterval);
                        merged = true;
                        break;
                    }
                }
            }
            
            TKLog.Log("-->>>> Intervals dopo la modifica e il merge: ");
            intervals.ForEach(item =>
            {
                TKLog.Log($"-> {item.BeginTime} - {item.EndTime} [{(item.Temperature == null ? item.ThermoIceMode.ToString() : item.Temperature.ToString())}]");
            });

            // The order matters here. UpdateIntervalsListUI assigns the new working list
            // synchronously, and the write-back that follows reads that list.
            UpdateIntervalsListUI(intervals);
            UpdateCronoPeriodsForCurrentSeasonAndDay();
        }

        /// <summary>
        /// Encodes each interval as a period holding only its begin hour and minute plus a value,
        /// so end times are not stored. The value is the temperature as float for Manual (0 when
        /// missing), or "C", "P", "E" or "O" for Comfort, Precomfort, Economy or Off, or an empty
        /// string for any other mode. A 10:00 Economy interval gives H = 10, M = 0, T = "E".
        /// </summary>
        private void UpdateCronoPeriodsForCurrentSeasonAndDay()
        {
            var season = ThermoregulationProfileSeason;
            var day = ThermoregulationProfileSelectedDay;
            int count = ThermoregulationProfileIntervals.Count;
            var cronoPeriods = new ThermoICECronoPeriod[count];
            for (int i = 0; i < count; i++)
            {
                var interval = ThermoregulationProfileIntervals[i];
                var newValue = default(Object);
                if (interval.ThermoIceMode == ThermoIceMode.Manual)
                {
                    newValue = (float)(interval.Temperature ?? new Decimal(0.0)).ToDouble();
                } else {
                    switch (interval.ThermoIceMode)
                    {
                        case ThermoIceMode.Comfort:
                            newValue = "C";
                            break;
                        case ThermoIceMode.Precomfort:
                            newValue = "P";
                            break;
                        case ThermoIceMode.Economy:
                            newValue = "E";
                            break;
                        case ThermoIceMode.Off:
                            newValue = "O";
                            break;
                        default:
                            newValue = "";
                            break;
                    }
                }

                cronoPeriods[i] = new ThermoICECronoPeriod()
                {
                    H = interval.BeginTime.Hour,
                    M = interval.BeginTime.Minute,
                    T = newValue
                };
            }

            // Replaces the whole array for the selected season and day in the shared config.
            DataService.CurrentThermostatConfigParameters.Timetables[(int)season, (int)day] = cronoPeriods;
        }

        /// <summary>
        /// Checks the server's firmware update status once. Aborted and Completed close the HUD,
        /// stop polling and report the outcome. A status not handled by the switch neither shows
        /// anything nor schedules another poll.
        /// </summary>
        private async Task GetUpdateStatus() {
            try
            {
                FirmwareUpdateStatus firmwareUpdateStatus = await RestServices.GetFirmwareUpdateStatusForThermostat(_thermostat);
                switch (firmwareUpdateStatus.Status)
                {
                    case FirmwareUpdateStatusType.Aborted:
                        await Hud.Instance.Dismiss();
                        StopPolling();
                        await ShowErrorPopup(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update_aborted);
                        break;
                    case FirmwareUpdateStatusType.Completed:
                        await Hud.Instance.Dismiss();
                        StopPolling();
                        await ShowPopup(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update_completed);
                        break;
                    case FirmwareUpdateStatusType.InProgress:
                        // Percent is scaled to 0–1 for the HUD, so 45 becomes 0.45. The next poll
                        // is scheduled only while polling is still active.
                        Hud.Instance.ShowDefiniteProgress(firmwareUpdateStatus.Percent / 100f);
                        if (_updatePollingDisposable != null)
                        {
                            PlanAnotherUpdatePolling();
                        }
                        break;
                }
            }
            catch (RestServices.RestServicesException restServicesException)
            {
                // After a REST error no further poll is scheduled, so polling ends once the error
                // popups are shown.
                await HandleApiError(restServicesException);
                await ShowErrorPopup(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update_aborted);
            }
            catch (RestServices.MultipleCallsException multipleCallsException)
            {
                await HandleMultipleCallsApiError(multipleCallsException);
                await ShowErrorPopup(AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update_aborted);
            }
        }

        private void PlanAnotherUpdatePolling()
        {
            // Schedules a single status check two seconds from now. Each InProgress result
            // schedules the next one, so polling runs as a chain of one-shot timers. The task
            // returned by GetUpdateStatus is not awaited.
            _updatePollingDisposable = Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(x =>
            {
                GetUpdateStatus();
            });
        }

        private void StopPolling()
        {
            // Disposing cancels a timer that has not fired yet, and the null marks polling as
            // inactive for GetUpdateStatus.
            _updatePollingDisposable?.Dispose();
            _updatePollingDisposable = null;
        }

        private async void ConfirmDeleteInterval()
        {
            // After the user confirms, CurrentThermoregulationInterval is removed as a pure
            // delete, which also closes the gap it leaves. Both interval pickers and the
            // eight-interval menu call this.
            await ShowConfirmPopup(AppLocalizations.thermostat_settings_page_interval_selector_delete_message, (confirm) => {
                if (confirm)
                {
                    try
                    {
                        UpdateCurrentIntervalsWith(null, CurrentThermoregulationInterval);
                    }
                    catch (ArgumentNullException)
                    {
                        ShowErrorPopup(AppLocalizations.popup_generic_error);
                    }
                }
            });
        }

        /// <summary>
        /// Row item for the setpoint list: one setting type and its value in Celsius, built by
        /// UpdateSettingsList from DataService.SettingsValues.
        /// </summary>
        public class SettingsValue
        {
            public SettingType SettingType;
            public decimal Value;
        }
    }
}
