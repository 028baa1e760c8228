/*
 * Page model for the home screen, which shows the user's installations in a carousel along with
 * the thermostats of the selected one. It keeps a cloned, filtered copy of
 * DataService.Installations in Installations. It keeps DataService.SelectedInstallationIndex and
 * DataService.CurrentThermostats in step with the carousel position, and sends list-mode changes
 * and selected positions to the page through two subjects. Each carousel change after the first
 * restarts a polling chain: GetCurrentThermostatInfos refreshes every current thermostat, writes
 * the result back into the selected installation, checks geofencing settings, then asks
 * PlanAnotherPolling for another round 60 seconds later. Hiding the page stops polling, and Init
 * starts a background check of the registered geofence regions.
 */
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using static JalnoVel.Pages.Cells.InstallationCell;
using JalnoVel.Pages.Popups;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using JalnoVel.Resources;
using System.Linq;
using System.Net.Sockets;
using System;
using static JalnoVel.Services.RestService.RestServices;
using Microsoft.AppCenter.Crashes;
using Plugin.Geofence;

namespace JalnoVel.PageModels
{
    public class HomePageModel : CommonBasePageModel
    {
        /// <summary>
        /// Seconds between two polling rounds when PlanAnotherPolling is called with useTimer true;
        /// false schedules the round immediately.
        /// </summary>
        private const int ThermostatsCallsDelaySec = 60;
        private float _progress;
        private List<Installation> _installations;
        /// <summary>
        /// Every assignment also runs UpdateUI, so replacing the list recomputes the empty flag and
        /// list height and resets the list mode. The value must never be null, and
        /// _showInstallationsListSubject must already exist when it is set.
        /// </summary>
        public List<Installation> Installations
        {
            get { return _installations; }
            set
            {
                _installations = value;
                RaisePropertyChanged("Installations");
                UpdateUI();
            }
        }

        private bool _installationListIsEmpty;
        public bool InstallationListIsEmpty
        {
            get { return _installationListIsEmpty; }
            set
            {
                _installationListIsEmpty = value;
                RaisePropertyChanged("InstallationListIsEmpty");
            }
        }

        private bool _showInstallationActionBar;
        public bool ShowInstallationActionBar
        {
            get { return _showInstallationActionBar; }
            set
            {
                _showInstallationActionBar = value;
                RaisePropertyChanged("ShowInstallationActionBar");
            }
        }

        /// <summary>
        /// -1 means no position has been chosen yet. The first assignment only records the
        /// position; every later assignment restarts polling with an immediate round.
        /// </summary>
        private int _installationsCarouselPosition = -1;
        public int InstallationsCarouselPosition
        {
            get { return _installationsCarouselPosition; }
            set
            {
                // The shared selected index is written first, before any check of the value.
                DataService.SelectedInstallationIndex = value;

                if (Installations == null || Installations.Count == 0)
                {
                    DataService.CurrentThermostats = new ObservableCollection<Models.Thermostat>();
                }
                else
                {
                    if (DataService.CurrentThermostats != null)
                    {
                        List<Models.Thermostat> lastThermostats = new List<Models.Thermostat>();
                        // The filtered DataService list is indexed with the same value as
                        // Installations, which holds clones of that same filtered list in the same
                        // order. The thermostats are copied into a local list first, so clearing
                        // the target collections afterwards cannot empty the source being read.
                        DataService.Installations.Where(installation => installation.IsThermoICEInstallation()).ToList()[value].Thermostats.ForEach(lastThermostats.Add);
                        Installations[value].Thermostats.Clear();
                        lastThermostats.ForEach(Installations[value].Thermostats.Add);
                        DataService.CurrentThermostats.Clear();
                        lastThermostats.ForEach(DataService.CurrentThermostats.Add);
                    }
                }

                // Disposes any pending timer and schedules a round at once, so the newly selected
                // installation gets fresh thermostat data without waiting 60 seconds.
                if (_installationsCarouselPosition != -1) {
                    StopPolling();
                    PlanAnotherPolling(false);
                }

                _installationsCarouselPosition = value;
                // Layout, then UpdateUI: the header and counters follow the new position, and
                // UpdateUI puts the list area back into thermostat or empty mode.
                SetInstallationsLayout(_installationsCarouselPosition);
                UpdateUI();
                RaisePropertyChanged("InstallationsCarouselPosition");
            }
        }

        private DataTemplate _thermostatCellTemplate;
        public DataTemplate ThermostatCellTemplate
        {
            get { return _thermostatCellTemplate; }
            set
            {
                _thermostatCellTemplate = value;
                RaisePropertyChanged("ThermostatCellTemplate");
            }
        }

        private int _installationsListHeight;
        public int InstallationsListHeight
        {
            get { return _installationsListHeight; }
            set
            {
                _installationsListHeight = value;
                RaisePropertyChanged("InstallationsListHeight");
            }
        }

        private int _installationsListScrollViewHeight;
        public int InstallationsListScrollViewHeight
        {
            get { return _installationsListScrollViewHeight; }
            set
            {
                _installationsListScrollViewHeight = value;
                RaisePropertyChanged("InstallationsListScrollViewHeight");
            }
        }

        private string _headerBarTitleText;
        public string HeaderBarTitleText
        {
            get { return _headerBarTitleText; }
            set
            {
                _headerBarTitleText = value;
                RaisePropertyChanged("HeaderBarTitleText");
            }
        }

        private string _searchEntryText;
        public string SearchEntryText
        {
            get { return _searchEntryText; }
            set
            {
                _searchEntryText = value;
                RaisePropertyChanged("SearchEntryText");
            }
        }

        private string _listHeaderLabelText;
        public string ListHeaderLabelText
        {
            get { return _listHeaderLabelText; }
            set
            {
                _listHeaderLabelText = value;
                RaisePropertyChanged("ListHeaderLabelText");
            }
        }

        private bool _searchTextFieldViewShowSearchEntry;
        public bool SearchTextFieldViewShowSearchEntry
        {
            get { return _searchTextFieldViewShowSearchEntry; }
            set
            {
                _searchTextFieldViewShowSearchEntry = value;
                RaisePropertyChanged("SearchTextFieldViewShowSearchEntry");
            }
        }

        private string _totalThermostatLabelText;
        public string TotalThermostatLabelText
        {
            get { return _totalThermostatLabelText; }
            set
            {
                _totalThermostatLabelText = value;
                RaisePropertyChanged("TotalThermostatLabelText");
            }
        }

        private bool _multipleCommandsIsEnabled;
        public bool MultipleCommandsIsEnabled
        {
            get { return _multipleCommandsIsEnabled; }
            set
            {
                _multipleCommandsIsEnabled = value;
                RaisePropertyChanged("MultipleCommandsIsEnabled");
            }
        }

        /// <summary>
        /// Current mode of the list area. Most changes are also pushed through
        /// _showInstallationsListSubject so the page can redraw. The cell tap commands only set the
        /// field.
        /// </summary>
        private DataListViewType _showInstallationsList = DataListViewType.ShowThermostats;
        /// <summary>
        /// IsEmpty is chosen by UpdateUI when there are no installations, ShowThermostats lists the
        /// selected installation's thermostats, and ShowInstallations shows the installation picker
        /// list.
        /// </summary>
        public enum DataListViewType
        {
            IsEmpty,
            ShowThermostats,
            ShowInstallations
        }

        private string _installationListTitle;
        public string InstallationListTitle
        {
            get { return _installationListTitle; }
            set
            {
                _installationListTitle = value;
                RaisePropertyChanged("InstallationListTitle");
            }
        }

        private string _installationListSelectText;
        public string InstallationListSelectText
        {
            get { return _installationListSelectText; }
            set
            {
                _installationListSelectText = value;
                RaisePropertyChanged("InstallationListSelectText");
            }
        }

        private string _installationListAddNewText;
        public string InstallationListAddNewText
        {
            get { return _installationListAddNewText; }
            set
            {
                _installationListAddNewText = value;
                RaisePropertyChanged("InstallationListAddNewText");
            }
        }

        private TemperatureUnitMeasure _temperatureUnitMeasure;
        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get { return _temperatureUnitMeasure; }
            set
            {
                _temperatureUnitMeasure = value;
                RaisePropertyChanged("TemperatureUnitMeasure");
            }
        }

        private ICommand _thermostatCellTapCommand;
        public ICommand ThermostatCellTapCommand
        {
            get { return _thermostatCellTapCommand; }
            set
            {
                _thermostatCellTapCommand = value;
                RaisePropertyChanged("ThermostatCellTapCommand");
            }
        }

        private ICommand _installationListHeaderBarCommand;
        public ICommand InstallationListHeaderBarCommand
        {
            get { return _installationListHeaderBarCommand; }
            set
            {
                _installationListHeaderBarCommand = value;
                RaisePropertyChanged("InstallationListHeaderBarCommand");
            }
        }

        private ICommand _showInstallationHeaderBarCommand;
        public ICommand ShowInstallationHeaderBarCommand
        {
            get { return _showInstallationHeaderBarCommand; }
            set
            {
                _showInstallationHeaderBarCommand = value;
                RaisePropertyChanged("ShowInstallationHeaderBarCommand");
            }
        }

        private string _userActionHeaderImageSource;
        public string UserActionHeaderImageSource
        {
            get { return _userActionHeaderImageSource; }
            set
            {
                _userActionHeaderImageSource = value;
                RaisePropertyChanged("UserActionHeaderImageSource");
            }
        }

        private ICommand _userActionHeaderCommand;
        public ICommand UserActionHeaderCommand
        {
            get { return _userActionHeaderCommand; }
            set
            {
                _userActionHeaderCommand = value;
                RaisePropertyChanged("UserActionHeaderCommand");
            }
        }

        private ICommand _installationCellTapCommand;
        public ICommand InstallationCellTapCommand
        {
            get { return _installationCellTapCommand; }
            set
            {
                _installationCellTapCommand = value;
                RaisePropertyChanged("InstallationCellTapCommand");
            }
        }

        private ICommand _installationCellActionTapCommand;
        public ICommand InstallationCellActionTapCommand
        {
            get { return _installationCellActionTapCommand; }
            set
            {
                _installationCellActionTapCommand = value;
                RaisePropertyChanged("InstallationCellActionTapCommand");
            }
        }

        private ICommand _closeInstallationsListButtonCommand;
        public ICommand CloseInstallationsListButtonCommand
        {
            get { return _closeInstallationsListButtonCommand; }
            set
            {
                _closeInstallationsListButtonCommand = value;
                RaisePropertyChanged("CloseInstallationsListButtonCommand");
            }
        }

        private ICommand _multipleCommandsCommand;
        public ICommand MultipleCommandsCommand
        {
            get { return _multipleCommandsCommand; }
            set
            {
                _multipleCommandsCommand = value;
                RaisePropertyChanged("MultipleCommandsCommand");
            }
        }

        private ICommand _addThermostatCommand;
        public ICommand AddThermostatCommand
        {
            get { return _addThermostatCommand; }
            set
            {
                _addThermostatCommand = value;
                RaisePropertyChanged("AddThermostatCommand");
            }
        }

        private ICommand _menuCommand;
        public ICommand MenuCommand
        {
            get { return _menuCommand; }
            set
            {
                _menuCommand = value;
                RaisePropertyChanged("MenuCommand");
            }
        }

        /// <summary>
        /// Both subjects are exposed read-only through the getters below. Init replaces the
        /// instances made by the constructor, so observables taken before Init receive no later
        /// values.
        /// </summary>
        private Subject<DataListViewType> _showInstallationsListSubject;
        private Subject<int> _installationPositionSelectedSubject;

        /// <summary>
        /// Non-null while a polling chain is active. StopPolling clears it, and
        /// GetCurrentThermostatInfos checks it before scheduling the next round.
        /// </summary>
        private System.IDisposable _pollingDisposable;
        /// <summary>
        /// Incremented by each PlanAnotherPolling call. A running round compares it with the value
        /// it captured at the start, so only the newest chain reschedules itself.
        /// </summary>
        private int _pollingRound;

        /// <summary>
        /// The subjects are created before Installations is assigned, because that setter calls
        /// UpdateUI, which pushes into _showInstallationsListSubject.
        /// </summary>
        public HomePageModel(Services.IContainer container) : base(container)
        {
            _showInstallationsListSubject = new Subject<DataListViewType>();
            _installationPositionSelectedSubject = new Subject<int>();

            // Starts the shared installation list empty with index 0; Init fills it afterwards
            // from the user.
            DataService.Installations = new ObservableCollection<Models.Installation>();
            DataService.SelectedInstallationIndex = 0;
            Installations = new List<Installation>();

            // Opens the thermostat page only when the thermostat's ConfigParameters are loaded.
            // REST and multiple-call exceptions during navigation are logged and otherwise
            // ignored.
            ThermostatCellTapCommand = new TKCommand(async param =>
            {
                Thermostat thermostat = param as Thermostat;
                if (thermostat != null)
                {
                    try
                    {
                        if (thermostat.ConfigParameters != null)
                        {
                            await CoreMethods.PushPageModel<ThermostatPageModel>(thermostat);
                        }
                    }
                    catch (RestServicesException e)
                    {
                        TKLog.Log(e.Message);
                    }
                    catch (MultipleCallsException e)
                    {
                        TKLog.Log(e.Message);
                    }
                }
            });

            // Toggles the list mode. Anything other than ShowThermostats, including IsEmpty,
            // switches to ShowInstallations; ShowThermostats switches back.
            InstallationListHeaderBarCommand = new TKCommand(() =>
            {
                _showInstallationsList = _showInstallationsList.Equals(DataListViewType.ShowThermostats) ? DataListViewType.ShowInstallations : DataListViewType.ShowThermostats;
                _showInstallationsListSubject.OnNext(_showInstallationsList);
            });

            // IndexOf searches the cloned list, so it finds the tapped item only if it is one of
            // those clones; otherwise it gives -1. The index is emitted so the page can move the
            // carousel.
            InstallationCellTapCommand = new TKCommand(param =>
            {
                Installation installation = param as Installation;
                if (installation != null)
                {
                    _showInstallationsList = DataListViewType.ShowThermostats;
                    DataService.SelectedInstallationIndex = _installations.IndexOf(installation);
                    _installationPositionSelectedSubject.OnNext(_installations.IndexOf(installation));
                }
            });

            // Administrators open the settings of the installation under the carousel; other users
            // remove it instead. This matches the "settings"/"delete" icon chosen in
            // SetInstallationsLayout.
            UserActionHeaderCommand = new TKCommand(async () =>
            {
                if (Installations[InstallationsCarouselPosition].CurrentUserIsAdministrator)
                {
                    await CoreMethods.PushPageModel<InstallationSettingsPageModel>(InstallationsCarouselPosition, true);
                }
                else
                {
                    await RemoveInstallation(Installations[InstallationsCarouselPosition]);
                }
            });

            // Actions raised from an installation cell: Settings opens that installation's
            // settings by its index in the cloned list, and Delete removes it. Any other action
            // type does nothing.
            InstallationCellActionTapCommand = new TKCommand(async param =>
            {
                InstallationActionParameter actionParameter = param as InstallationActionParameter;
                if (actionParameter != null)
                {
                    _showInstallationsList = DataListViewType.ShowThermostats;
                    switch (actionParameter.ActionType)
                    {
                        case ActionType.Settings:
                            await CoreMethods.PushPageModel<InstallationSettingsPageModel>(Installations.IndexOf(actionParameter.Installation), true);
                            break;
                        case ActionType.Delete:
                            await RemoveInstallation(actionParameter.Installation);
                            break;
                        default:
                            break;
                    }
                }
            });

            // Closes the installation picker and returns the list area to thermostat mode.
            CloseInstallationsListButtonCommand = new TKCommand(() =>
            {
                _showInstallationsList = DataListViewType.ShowThermostats;
                _showInstallationsListSubject.OnNext(_showInstallationsList);
            });

            // Opens the multiple-command page for the installation at the current carousel
            // position.
            MultipleCommandsCommand = new TKCommand(async () =>
            {
                await CoreMethods.PushPageModel<MultipleCommandPageModel>(Installations[InstallationsCarouselPosition], true);
            });

            // Back first closes the installation picker if it is open. Otherwise it asks for
            // confirmation and closes the app only when the user confirms and a platform closer is
            // registered.
            OnBackPressedSubject.Subscribe(async value => {
                if (_showInstallationsList == DataListViewType.ShowInstallations)
                {
                    _showInstallationsList = DataListViewType.ShowThermostats;
                    _showInstallationsListSubject.OnNext(_showInstallationsList);
                }
                else {
                    var message = AppLocalizations.generic_close_app_message;

                    Action<bool> dismissAction = confirm =>
                    {
                        if (confirm)
                        {
                            ICloseApplication closer = DependencyService.Get<ICloseApplication>();
                            if (closer != null)
                            {
                                closer.closeApplication();
                            }
                        }
                    };

                    await this.ShowConfirmPopup(message, dismissAction);
                }
            });

            // Starts thermostat discovery with no init data.
            AddThermostatCommand = new TKCommand(async () =>
            {
                await CoreMethods.PushPageModel<DiscoveryPageModel>(null, true);
            });

            // The menu options depend on the installations and admin rights at the moment of the
            // tap, because CreateMenuPicker builds a new picker each time.
            MenuCommand = new TKCommand(async () =>
            {
                await PopupNavigation.Instance.PushAsync(CreateMenuPicker());
            });

			// Keeps the displayed temperature unit in step with the cached setting for the life of
			// this page model.
			CacheService.CurrentTemperatureUnitMeasureSubject.Subscribe(unitMeasure => { TemperatureUnitMeasure = unitMeasure; });
        }

        /// <summary>
        /// Fills the shared installation list from the user, watches it for changes, builds the
        /// local list and selects the first installation. It then starts the geofence check in the
        /// background.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            // Replaces the constructor's subjects; observables must be taken from the getters
            // after this point.
            _showInstallationsListSubject = new Subject<DataListViewType>();
            _installationPositionSelectedSubject = new Subject<int>();

            // Runs before the CollectionChanged handler is attached, so these initial adds do not
            // trigger the rebuild below. A missing user or missing installations adds nothing.
            DataService.User?.Installations?.ForEach(DataService.Installations.Add);

            DataService.Installations.CollectionChanged += (sender, eventArgs) =>
            {
                // Only Add and Remove trigger a rebuild. Replace, Move and Reset events are
                // ignored.
                if (eventArgs.Action == NotifyCollectionChangedAction.Add || eventArgs.Action == NotifyCollectionChangedAction.Remove)
                {
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       InitInstallationsFromDataService();
                       if (Installations.Count > 0) {
                           ListHeaderLabelText = String.Format(AppLocalizations.home_page_thermostats_list, Installations.Count);
                       }
                       // Runs even when the list is now empty; the setter then replaces
                       // CurrentThermostats with an empty collection.
                       InstallationsCarouselPosition = 0;
                       CurrentPage.ForceLayout();
                   });
                }
            };

            NavigationBarIsVisibile = false;
            InitInstallationsFromDataService();

            if (Installations.Count > 0)
            {
                InstallationsCarouselPosition = 0;
            }

            // The check runs on the thread pool, so the permission prompt and REST calls do not
            // hold up Init.
            Task.Run(CheckInstallationsGeofenceRegions);
        }

        /// <summary>
        /// Reconciles the phone's registered geofence regions with each installation. Region keys
        /// are thermostat MAC addresses. A permission result of null counts as denied. The ForEach
        /// calls take async lambdas that are not awaited, so regions are processed concurrently
        /// once each reaches its first await.
        /// </summary>
        private async void CheckInstallationsGeofenceRegions()
        {
            bool? locationPermission = await this.IsLocationPermissionGranted(AppLocalizations.discovery_page_request_location_permission_popup_message);

            if (locationPermission ?? false)
            {
                DataService.Installations.ForEach(installation =>
                {
                    Dictionary<string, GeofenceCircularRegion> geofenceRegions = new Dictionary<string, GeofenceCircularRegion>();
                    // Copies the plugin's regions into a local dictionary, so the loop reads a
                    // snapshot while monitoring may be stopped or reset inside it.
                    CrossGeofence.Current.Regions.ForEach(region => geofenceRegions.Add(region.Key, region.Value));

                    geofenceRegions.ForEach(async pair =>
                    {
                        GeofenceCircularRegion region = pair.Value;
                        string regionId = pair.Key;
                        Thermostat regionThermostat = installation.Thermostats.FirstOrDefault(item => item.MacAddress.Equals(regionId));

                        try
                        {
                            if (regionThermostat != null)
                            {
                                List<LocalizedSmartphone> enabledDevices = await RestServices.GetEnabledSmartphonesForGeofencing(regionThermostat);
                                // Counts server entries whose smartphone id equals this app's
                                // InstallationUuid; zero means this phone is no longer enabled, so
                                // its monitoring for that thermostat stops.
                                int counter = enabledDevices.Count(enabledDevice => enabledDevice.SmartphoneId.Equals(CacheService.InstallationUuid));
                                if (counter == 0)
                                {
                                    await GeofencingStopMonitoring(regionThermostat);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure for one region is logged and does not stop the position
                            // comparison below or the other regions.
                            TKLog.Log(e.Message);
                        }

                        // Coordinates are compared after rounding to 5 decimals, and missing
                        // installation coordinates count as 0. For example, 45.123456 and
                        // 45.123459 both round to 45.12346 and count as unchanged. The radius must
                        // match exactly after conversion to double.
                        bool regionChanged = !(Math.Round(region.Longitude, 5).Equals(Math.Round(installation.Longitude.GetValueOrDefault(), 5))
                            && Math.Round(region.Latitude, 5).Equals(Math.Round(installation.Latitude.GetValueOrDefault(), 5))
                            && region.Radius.Equals(Convert.ToDouble(installation.Radius)));

                        if (regionChanged)
                        {
                            // Only a thermostat of this installation whose MAC equals the region
                            // key is reset, so regions belonging to other installations have no
                            // effect here.
                            installation.Thermostats.ForEach(async thermostat =>
                            {
                                if (regionId.Equals(thermostat.MacAddress))
                                {
                                    await ResetGeofenceMonitoring(thermostat);
                                }
                            });
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Stops geofence monitoring for current thermostats whose server configuration no longer
        /// allows it. This covers two cases: geofencing is disabled, or it is enabled only for
        /// administrators and the current user is not one. Thermostats without ServerConfigs or
        /// Installation are skipped.
        /// </summary>
        private void CheckThermostatsGeofenceEnabled()
        {
            DataService.CurrentThermostats.ForEach(async thermostat =>
            {
                if (thermostat?.ServerConfigs != null && thermostat.Installation != null)
                {
                    if (thermostat.ServerConfigs.GeofencingEnable && !thermostat.ServerConfigs.AllowEndUsersToAddGeofencingDevice)
                    {
                        if (!thermostat.Installation.CurrentUserIsAdministrator)
                        {
                            await GeofencingStopMonitoring(thermostat);
                        }
                    }

                    if (!thermostat.ServerConfigs.GeofencingEnable)
                    {
                        await GeofencingStopMonitoring(thermostat);
                    }
                }
            });
        }

        /// <summary>
        /// Rebuilds Installations from the shared list, keeping only entries that pass
        /// IsThermoICEInstallation and storing clones of them in the same order. The setter then
        /// runs UpdateUI.
        /// </summary>
        private void InitInstallationsFromDataService()
        {
            List<Installation> installations = new List<Installation>(DataService.Installations.Where(installation => installation.IsThermoICEInstallation()));
            Installations = installations.ConvertAll(x => x.Clone());
        }

        public IObservable<DataListViewType> GetShowInstallationsListSubject()
        {
            return _showInstallationsListSubject.AsObservable();
        }

        public IObservable<int> GetInstallationPositionSelectedSubject()
        {
            return _installationPositionSelectedSubject.AsObservable();
        }

        /// <summary>
        /// Refreshes the texts and the local list each time the page appears. It then reselects the
        /// shared SelectedInstallationIndex, which restarts polling and tells the page the position
        /// through the subject.
        /// </summary>
        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await Hud.Instance.Dismiss();

            InstallationListTitle = AppLocalizations.home_page_installations_list;
            InstallationListSelectText = AppLocalizations.home_page_installations_list_select;
            InstallationListAddNewText = AppLocalizations.home_page_add_thermostat;

            InitInstallationsFromDataService();

            if (Installations?.Count > 0)
            {
                // Reads the thermostats at the carousel position held before the reselection
                // below.
                DataService.CurrentThermostats = new ObservableCollection<Models.Thermostat>(Installations[InstallationsCarouselPosition].Thermostats);
                if (Installations.Count > 0)
                {
                    InstallationsCarouselPosition = DataService.SelectedInstallationIndex;
                    _installationPositionSelectedSubject.OnNext(InstallationsCarouselPosition);
                }
            }
            else
            {
                // With no installations the position is set to 0; the setter then clears
                // CurrentThermostats.
                InstallationsCarouselPosition = 0;
            }

            UpdateUI();
            SetInstallationsLayout(_installationsCarouselPosition);
        }

        /// <summary>
        /// Stops polling while the page is hidden; the next carousel assignment, such as the one in
        /// ViewIsAppearing, starts it again.
        /// </summary>
        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
			StopPolling();
        }

        /// <summary>
        /// Updates the header and counters for the installation at position, and does nothing when
        /// there are no installations. Administrators get the "settings" icon and others "delete",
        /// matching UserActionHeaderCommand.
        /// </summary>
        private void SetInstallationsLayout(int position = 0)
        {
            if (Installations?.Count > 0)
            {
                HeaderBarTitleText = Installations[position].Name;
                UserActionHeaderImageSource = Installations[position].CurrentUserIsAdministrator ? "settings" : "delete";
                int thermostatsCount = Installations[position].Thermostats.Count;
                ListHeaderLabelText = String.Format(AppLocalizations.home_page_thermostats_list, thermostatsCount);
                TotalThermostatLabelText = String.Format(AppLocalizations.home_page_thermostat_count_label, thermostatsCount);
                SearchTextFieldViewShowSearchEntry = false;
            }
        }

        /// <summary>
        /// Recomputes state derived from the installation count. Since the mode becomes IsEmpty or
        /// ShowThermostats, each call also closes an open installation picker. For example, 3
        /// installations give a list height of three default cell heights.
        /// </summary>
        private void UpdateUI()
        {
            InstallationListIsEmpty = _installations.Count == 0;
            MultipleCommandsIsEnabled = !InstallationListIsEmpty;
            _showInstallationsList = InstallationListIsEmpty ? DataListViewType.IsEmpty : DataListViewType.ShowThermostats;
            _showInstallationsListSubject.OnNext(_showInstallationsList);
            InstallationsListHeight = _installations.Count * UIConstants.DefaultItemListCellHeight;
        }

        /// <summary>
        /// Builds a new main-menu picker whose extra options depend on the installation count and
        /// on admin rights for the current installation. The dismiss handlers treat index 2 as the
        /// first added option and 3 and 4 as the next ones.
        /// </summary>
        private Pages.Popups.Picker CreateMenuPicker()
        {
            Pages.Popups.Picker popupPage = this.CreateMainMenuPicker();

            if (Installations.Count == 0)
            {
                popupPage.UpperOptions = new List<string>() { AppLocalizations.main_menu_new_thermostat };

                popupPage.OnDismiss += async (confirm, index, value) => {

                    switch (index)
                    {
                        // With no installations the only added option is new thermostat, at index
                        // 2.
                        case 2:
							{
								var configurationPicker = CreateConfigurationThermostatPicker();
								await PopupNavigation.Instance.PushAsync(configurationPicker);
								break;
							}
                    }
                };
            }
            else
            {
                if (Installations[InstallationsCarouselPosition].CurrentUserIsAdministrator)
                {
                    popupPage.UpperOptions = new List<string> { AppLocalizations.main_menu_new_thermostat, string.Format(AppLocalizations.main_menu_installation_settings, Installations.ElementAt(InstallationsCarouselPosition).Name), AppLocalizations.main_menu_installations_list };
                }
                else
                {
                    popupPage.UpperOptions = new List<string> { AppLocalizations.main_menu_installations_list };
                }

                popupPage.OnDismiss += async (confirm, index, value) => {

                    switch (index)
                    {
                        case 2:
							// Index 2 is new thermostat for administrators, but for other users it
							// is the installations list, their only added option.
							if (Installations[InstallationsCarouselPosition].CurrentUserIsAdministrator)
							{
								var configurationPicker = CreateConfigurationThermostatPicker();
								await PopupNavigation.Instance.PushAsync(configurationPicker);
							}
							else
							{
								ShowInstallationsList();
							}
                            break;
                        case 3:
                            await CoreMethods.PushPageModel<InstallationSettingsPageModel>(InstallationsCarouselPosition, true);
                            break;
                        case 4:
                            ShowInstallationsList();
                            break;
                    }
                };
            }

            return popupPage;
        }

        /// <summary>
        /// Switches the list area to the installation picker and tells the page.
        /// </summary>
        private void ShowInstallationsList()
        {
            _showInstallationsList = DataListViewType.ShowInstallations;
            _showInstallationsListSubject.OnNext(_showInstallationsList);
        }

        /// <summary>
        /// One polling round: it fetches properties and configs for every current thermostat in
        /// parallel, copies the current thermostats into the selected installation, checks
        /// geofencing settings and reschedules itself. The round number is captured first, so a
        /// newer round planned during the awaits takes over the chain.
        /// </summary>
        private async Task GetCurrentThermostatInfos()
        {
            int pollingRound = _pollingRound;
            List<Task<Thermostat>> tasks = new List<Task<Thermostat>>();

            // ToList takes a snapshot, so changes to CurrentThermostats during the round do not
            // affect which fetches start.
            DataService.CurrentThermostats?.ToList().ForEach(thermostat => {
                tasks.Add(Task.Run(async () => await GetThermostatCatched(thermostat, Models.Enum.GetThermostatInfos.PropertiesAndConfigs)));
            });

            try {
                // If any fetch fails the await throws. The error is only logged, and the round
                // still goes on to the write-back and rescheduling.
                await Task.WhenAll(tasks);
            }
            catch (Exception e) {
                TKLog.Log("Errore durante il recupero dei parametri dei termostati: " + e.Message);
            }

            // The bounds check skips the write-back when the list has shrunk below the carousel
            // position during the round.
            if (DataService.CurrentThermostats != null && Installations.Count > InstallationsCarouselPosition)
            {
				Installations.ElementAt(InstallationsCarouselPosition).Thermostats = new ObservableCollection<Thermostat>(DataService.CurrentThermostats);
                await Task.Run(CheckThermostatsGeofenceEnabled);
            }

            // Reschedules only if polling was not stopped and no newer round was planned. For
            // example, a round that captured 5 stops here if a carousel change moved _pollingRound
            // to 6.
            if (_pollingDisposable != null && pollingRound == _pollingRound)
            {
                PlanAnotherPolling(true);
            }
        }

        /// <summary>
        /// Schedules one round on a one-shot timer, after 60 seconds or immediately. The round's
        /// task is not awaited; each round schedules the next one itself. The previous disposable
        /// is overwritten, so callers stop polling first unless that timer has already fired.
        /// </summary>
        private void PlanAnotherPolling(bool useTimer = true) {
            _pollingRound++;
            _pollingDisposable = Observable.Timer(TimeSpan.FromSeconds(useTimer ? ThermostatsCallsDelaySec : 0)).Subscribe(x =>
            {
                GetCurrentThermostatInfos();
            });
        }

        /// <summary>
        /// Disposing cancels a pending timer. A round already running still finishes but does not
        /// reschedule, because the disposable is then null.
        /// </summary>
        private void StopPolling() {
            _pollingDisposable?.Dispose();
            _pollingDisposable = null;
        }

        /// <summary>
        /// Starts the REST fetch for one thermostat. A RestServicesException thrown while starting
        /// the call is reported to App Center with the thermostat's MAC, and the method then
        /// returns null. Failures inside the returned task are not handled here.
        /// </summary>
        private Task<Thermostat> GetThermostatCatched(Thermostat thermostat, GetThermostatInfos thermostatInfos)
        {
            Task<Thermostat> thermostatTask = null;
            try
            {
                thermostatTask = RestServices.GetThermostat(thermostat, thermostatInfos);
            }
            catch (Services.RestService.RestServices.RestServicesException e)
            {
                Crashes.TrackError(e, new Dictionary<string, string> {
                    { "Issue", $"Errore durante chiamata API GetThermostat del termostato {thermostat?.MacAddress} in GetThermostatCatched: {e.Message}" }
                });
            }
            return thermostatTask;
        }
    }
}
