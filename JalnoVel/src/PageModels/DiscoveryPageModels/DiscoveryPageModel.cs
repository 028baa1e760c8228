/*
 * Runs a modal, carousel-based wizard that discovers nearby thermostats, lets the user name one,
 * and attaches it either to an existing installation the user administers or to a new installation
 * placed on a map. The carousel position drives the flow: the Previous and Done commands map each
 * page to its neighbour, and OnCarouselPositionChanged stops discovery on every move, restarting
 * it only on page 0. Discovered thermostats arrive through the discovery service's
 * CollectionChanged handler, which sorts them into addable, already-associated and not-allowed
 * sets; FilterThermostats and UpdateUI then turn those sets into bound lists, heights and labels.
 * The selected thermostat, the selected installation and the selected-users dictionary are shared
 * across pages and read by the association methods, which call the REST service and then update
 * the DataService collections. Two subjects publish map positions and the places-search visibility
 * through read-only observables.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.GoogleMaps;

using Rg.Plugins.Popup.Services;
using Plugin.Settings.Abstractions;

using GoogleApi.Entities.Places.Details.Response;
using GoogleApi.Entities.Places.Common;

using JalnoVel.Helpers;
using JalnoVel.Resources;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Services;
using JalnoVel.Libraries;
using JalnoVel.CustomViews;
using JalnoVel.Pages.Popups;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.Profile;

using static JalnoVel.Pages.UIConstants;

namespace JalnoVel.PageModels.DiscoveryPageModels
{
    /// <summary>
    /// Discovery page model.
    /// </summary>
    public class DiscoveryPageModel : ModalBasePageModel
    {
        #region Fields
        /// <summary>
        /// MAC addresses of discovered thermostats the user may not add, because their installation
        /// is not one of the user's or the user does not administer it. Duplicates are skipped, the
        /// list is replaced at each discovery start, and its count drives NotAllowedLabelText.
        /// </summary>
        List<string> _thermostatsNotAllowedList = new List<string>();
        /// <summary>
        /// Set by SelectedThermostatCommand. The association methods rename it, point it at the
        /// chosen installation and append it to that installation's thermostats.
        /// </summary>
        Thermostat _selectedThermostat;
        /// <summary>
        /// Users, with their role, passed to RestServices.AssociateThermostat. It is prefilled with
        /// the other administrators when an installation is picked, toggled by SelectedUserCommand,
        /// and cleared when a new installation is picked or when going back from page 4.
        /// </summary>
        Dictionary<User, UserRole> _dictionarySelectedUsers;
        List<Thermostat> _thermostatsAdd;
        List<Thermostat> _thermostatsAlreadyAssociated;
        ObservableCollection<Installation> _installations;
        int _thermostatsAddAddListHeight;
        bool _thermostatsAddNotFoundViewIsVisible;
        int _thermostatsAlreadyAssociatedListHeight;
        bool _thermostatsAlreadyAssociatedNotFoundViewIsVisible;
        bool _thermostatsAlreadyAssociatedStyle;
        int _installationsListHeight;
        string _notAllowedLabelText;
        bool _thermostatInInstallationsLabelIsVisible;
        string _searchEntryText;
        string _thermostatNameEntryText;
        string _installationNameEntryText;
        List<Prediction> _placesItemsList;
        float _placesListHeight;
        bool _placesListIsVisible;
        bool _noResultCellIsVisible;
        bool _locationMapLocationEnabled;
        MapStyle _mapStyle;
        CameraPosition _locationMapCameraPosition;
        FormattedString _selectInstallationLabelText;
        bool _installationCellActionCommandIsVisible;
        bool _userCellCompleteLayoutIsVisible;
        bool _userCellIsSelectable;
        ObservableCollection<User> _users;
        int _usersListHeight;
        string _administrationUsersLabelText;
        ICommand _configurationNewThermostatCommand;
        ICommand _selectedThermostatCommand;
        ICommand _selectedInstallationCommand;
        Installation _selectedInstallation;
        ICommand _locationSearchEntryTextChangedCommand;
        ICommand _selectedPlaceCommand;
        ICommand _addInstallationCommand;
        ICommand _selectedUserCommand;
        /// <summary>
        /// Receives the device position when page 3 scrolls in with location permission, and a
        /// chosen place's coordinates after its details resolve.
        /// </summary>
        System.Reactive.Subjects.Subject<Plugin.Geolocator.Abstractions.Position> CurrentLocationPositionSubject;
        /// <summary>
        /// Emits false once a searched place's details have been fetched.
        /// </summary>
        System.Reactive.Subjects.Subject<bool> ShowPlacesSearchLayoutSubject;
        #endregion

        #region Properties
        /// <summary>
        /// Filtered copy of DataService.ThermostatsAdd. FilterThermostats replaces it with a new
        /// list instead of mutating it, so the PropertyChanged raised here is what refreshes the
        /// bound list.
        /// </summary>
        public List<Thermostat> ThermostatsAdd
        {
            get => this._thermostatsAdd;

            set
            {
                this._thermostatsAdd = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAdd));
            }
        }

        public List<Thermostat> ThermostatsAlreadyAssociated
        {
            get => this._thermostatsAlreadyAssociated;

            set
            {
                this._thermostatsAlreadyAssociated = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAlreadyAssociated));
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification. It is assigned
        /// once in Init, and its count is read by UpdateUI and by the duplicate-name check in
        /// AssociateThermostatToNewInstallation.
        /// </summary>
        public ObservableCollection<Installation> Installations
        {
            get => this._installations;

            set => this._installations = value;
        }

        public int ThermostatsAddListHeight
        {
            get => this._thermostatsAddAddListHeight;

            set
            {
                this._thermostatsAddAddListHeight = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAddListHeight));
            }
        }

        public bool ThermostatsAddNotFoundViewIsVisible
        {
            get => this._thermostatsAddNotFoundViewIsVisible;

            set
            {
                this._thermostatsAddNotFoundViewIsVisible = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAddNotFoundViewIsVisible));
            }
        }

        public int ThermostatsAlreadyAssociatedListHeight
        {
            get => this._thermostatsAlreadyAssociatedListHeight;

            set
            {
                this._thermostatsAlreadyAssociatedListHeight = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAlreadyAssociatedListHeight));
            }
        }

        public bool ThermostatsAlreadyAssociatedNotFoundViewIsVisible
        {
            get => this._thermostatsAlreadyAssociatedNotFoundViewIsVisible;

            set
            {
                this._thermostatsAlreadyAssociatedNotFoundViewIsVisible = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAlreadyAssociatedNotFoundViewIsVisible));
            }
        }

        public bool ThermostatsAlreadyAssociatedStyle
        {
            get => this._thermostatsAlreadyAssociatedStyle;

            set
            {
                this._thermostatsAlreadyAssociatedStyle = value;
                this.RaisePropertyChanged(nameof(this.ThermostatsAlreadyAssociatedStyle));
            }
        }

        public int InstallationsListHeight
        {
            get => this._installationsListHeight;

            set
            {
                this._installationsListHeight = value;
                this.RaisePropertyChanged(nameof(this.InstallationsListHeight));
            }
        }

        public string NotAllowedLabelText
        {
            get => this._notAllowedLabelText;

            set
            {
                this._notAllowedLabelText = value;
                this.RaisePropertyChanged(nameof(this.NotAllowedLabelText));
            }
        }

        public bool ThermostatInInstallationsLabelIsVisible
        {
            get => this._thermostatInInstallationsLabelIsVisible;

            set
            {
                this._thermostatInInstallationsLabelIsVisible = value;
                this.RaisePropertyChanged(nameof(this.ThermostatInInstallationsLabelIsVisible));
            }
        }

        /// <summary>
        /// Each keystroke triggers a refilter, so the thermostat list tracks the search box without
        /// a separate command.
        /// </summary>
        public string SearchEntryText
        {
            get => this._searchEntryText;

            set
            {
                this._searchEntryText = value;
                this.RaisePropertyChanged(nameof(this.SearchEntryText));
                this.FilterThermostats();
            }
        }

        /// <summary>
        /// Quotes are stripped before storing, and Done is enabled only while the stripped name is
        /// non-empty. For example, PreviousPageButtonCommand setting it to string.Empty on page 1
        /// disables Done.
        /// </summary>
        public string ThermostatNameEntryText
        {
            get => this._thermostatNameEntryText;

            set
            {
                this._thermostatNameEntryText = StringExtensions.RemoveQuotes(value);
                this.DonePageButtonIsEnabled = !string.IsNullOrEmpty(this._thermostatNameEntryText);
                this.RaisePropertyChanged(nameof(this.ThermostatNameEntryText));
            }
        }

        /// <summary>
        /// Writes the same DonePageButtonIsEnabled flag as ThermostatNameEntryText, so on the map
        /// page the installation name alone decides whether Done is enabled.
        /// </summary>
        public string InstallationNameEntryText
        {
            get => this._installationNameEntryText;

            set
            {
                this._installationNameEntryText = StringExtensions.RemoveQuotes(value);
                this.DonePageButtonIsEnabled = !string.IsNullOrEmpty(this._installationNameEntryText);
                this.RaisePropertyChanged(nameof(this.InstallationNameEntryText));
            }
        }

        public List<Prediction> PlacesItemsList
        {
            get => this._placesItemsList;

            set
            {
                this._placesItemsList = value;
                this.RaisePropertyChanged(nameof(this.PlacesItemsList));
            }
        }

        public float PlacesListHeight
        {
            get => this._placesListHeight;

            set
            {
                this._placesListHeight = value;
                this.RaisePropertyChanged(nameof(this.PlacesListHeight));
            }
        }

        public bool PlacesListIsVisible
        {
            get => this._placesListIsVisible;

            set
            {
                this._placesListIsVisible = value;
                this.RaisePropertyChanged(nameof(this.PlacesListIsVisible));
            }
        }

        public bool NoResultCellIsVisible
        {
            get => this._noResultCellIsVisible;

            set
            {
                this._noResultCellIsVisible = value;
                this.RaisePropertyChanged(nameof(this.NoResultCellIsVisible));
            }
        }

        public bool LocationMapLocationEnabled
        {
            get => this._locationMapLocationEnabled;

            set
            {
                this._locationMapLocationEnabled = value;
                this.RaisePropertyChanged(nameof(this.LocationMapLocationEnabled));
            }
        }

        public MapStyle MapStyle
        {
            get => this._mapStyle;

            set
            {
                this._mapStyle = value;
                this.RaisePropertyChanged(nameof(this.MapStyle));
            }
        }

        public CameraPosition LocationMapCameraPosition
        {
            get => this._locationMapCameraPosition;

            set
            {
                this._locationMapCameraPosition = value;
                this.RaisePropertyChanged(nameof(this.LocationMapCameraPosition));
            }
        }

        public FormattedString SelectInstallationLabelText
        {
            get => this._selectInstallationLabelText;

            set
            {
                this._selectInstallationLabelText = value;
                this.RaisePropertyChanged(nameof(this.SelectInstallationLabelText));
            }
        }

        public bool InstallationCellActionCommandIsVisible
        {
            get => this._installationCellActionCommandIsVisible;

            set
            {
                this._installationCellActionCommandIsVisible = value;
                this.RaisePropertyChanged(nameof(this.InstallationCellActionCommandIsVisible));
            }
        }

        public bool UserCellCompleteLayoutIsVisible
        {
            get => this._userCellCompleteLayoutIsVisible;

            set
            {
                this._userCellCompleteLayoutIsVisible = value;
                this.RaisePropertyChanged(nameof(this.UserCellCompleteLayoutIsVisible));
            }
        }

        public bool UserCellIsSelectable
        {
            get => this._userCellIsSelectable;

            set
            {
                this._userCellIsSelectable = value;
                this.RaisePropertyChanged(nameof(this.UserCellIsSelectable));
            }
        }

        /// <summary>
        /// Stores only the Base-role users returned by FilterUsers, which also updates
        /// AdministrationUsersLabelText. Roles are computed against SelectedInstallation, so that
        /// property must be set before this one.
        /// </summary>
        public ObservableCollection<User> Users
        {
            get => this._users;

            set
            {
                this._users = this.FilterUsers(value);
                this.RaisePropertyChanged(nameof(this.Users));
            }
        }

        public int UsersListHeight
        {
            get => this._usersListHeight;

            set
            {
                this._usersListHeight = value;
                this.RaisePropertyChanged(nameof(this.UsersListHeight));
            }
        }

        public string AdministrationUsersLabelText
        {
            get => this._administrationUsersLabelText;

            set
            {
                this._administrationUsersLabelText = value;
                this.RaisePropertyChanged(nameof(this.AdministrationUsersLabelText));
            }
        }

        public ICommand ConfigurationNewThermostatCommand
        {
            get => this._configurationNewThermostatCommand;

            set
            {
                this._configurationNewThermostatCommand = value;
                this.RaisePropertyChanged(nameof(this.ConfigurationNewThermostatCommand));
            }
        }

        public ICommand SelectedThermostatCommand
        {
            get => this._selectedThermostatCommand;

            set
            {
                this._selectedThermostatCommand = value;
                this.RaisePropertyChanged(nameof(this.SelectedThermostatCommand));
            }
        }

        public ICommand SelectedInstallationCommand
        {
            get => this._selectedInstallationCommand;

            set
            {
                this._selectedInstallationCommand = value;
                this.RaisePropertyChanged(nameof(this.SelectedInstallationCommand));
            }
        }

        /// <summary>
        /// A null value means "create a new installation" for Done on pages 3 and 4. It is cleared
        /// whenever the carousel scrolls to page 2.
        /// </summary>
        public Installation SelectedInstallation
        {
            get => this._selectedInstallation;

            set
            {
                this._selectedInstallation = value;
                this.RaisePropertyChanged(nameof(this.SelectedInstallation));
            }
        }

        public ICommand LocationSearchEntryTextChangedCommand
        {
            get => this._locationSearchEntryTextChangedCommand;

            set
            {
                this._locationSearchEntryTextChangedCommand = value;
                this.RaisePropertyChanged(nameof(this.LocationSearchEntryTextChangedCommand));
            }
        }

        public ICommand SelectedPlaceCommand
        {
            get => this._selectedPlaceCommand;

            set
            {
                this._selectedPlaceCommand = value;
                this.RaisePropertyChanged(nameof(this.SelectedPlaceCommand));
            }
        }

        public ICommand AddInstallationCommand
        {
            get => this._addInstallationCommand;

            set
            {
                this._addInstallationCommand = value;
                this.RaisePropertyChanged(nameof(this.AddInstallationCommand));
            }
        }

        public ICommand SelectedUserCommand
        {
            get => this._selectedUserCommand;

            set
            {
                this._selectedUserCommand = value;
                this.RaisePropertyChanged(nameof(this.SelectedUserCommand));
            }
        }

        #endregion

        #region Init
        /// <summary>
        /// Initializes a new instance of the <see cref="JalnoVel.PageModels.DiscoveryPageModels.DiscoveryPageModel"/> class.
        /// </summary>
        public DiscoveryPageModel(IContainer container) : base(container)
        {
            // Starting with empty lists lets UpdateUI and the count checks run before any
            // thermostat is discovered.
            ThermostatsAdd = new List<Thermostat>();
            ThermostatsAlreadyAssociated = new List<Thermostat>();

            // Resets the shared collection that discovery results are merged into and that
            // FilterThermostats reads from.
            DataService.ThermostatsAdd = new ObservableCollection<Thermostat>();
            _dictionarySelectedUsers = new Dictionary<User, UserRole>();

            CurrentLocationPositionSubject = new System.Reactive.Subjects.Subject<Plugin.Geolocator.Abstractions.Position>();
            ShowPlacesSearchLayoutSubject = new System.Reactive.Subjects.Subject<bool>();

            // Closes this modal first and only then pushes the configuration picker popup.
            ConfigurationNewThermostatCommand = new TKCommand(async () =>
            {
                await CoreMethods.PopPageModel(animate: true, modal: true);

                var configurationPicker = CreateConfigurationThermostatPicker();
                await PopupNavigation.Instance.PushAsync(configurationPicker);
            });

            // Remembers the tapped thermostat and prefills the name entry with its current name.
            // The page advances whether or not the parameter is a Thermostat.
            SelectedThermostatCommand = new TKCommand(parameter =>
            {
                if (parameter is Thermostat thermostat)
                {
                    this._selectedThermostat = thermostat;
                    this.ThermostatNameEntryText = thermostat.Name;
                }
                CarouselPosition += 1;
            });

            // Picks an existing installation. When it has more than one administrator, each
            // administrator other than the current user (matched by email) is preselected with the
            // Administrator role. For example, with administrators A (current user), B and C, only
            // B and C are added; with a single administrator nothing is added.
            SelectedInstallationCommand = new TKCommand(async parameter =>
            {
                if (parameter is Installation installation)
                {
                    SelectedInstallation = installation;
                    _dictionarySelectedUsers.Clear();

                    if (SelectedInstallation.Users != null && SelectedInstallation.Users.Count > 0 && SelectedInstallation.Users.Count(item => item.RoleForInstallation(SelectedInstallation).Equals(UserRole.Administrator)) > 1)
                    {
                        SelectedInstallation.Users.ForEach(user =>
                        {
                            if (user.Email != DataService.User.Email && user.RoleForInstallation(SelectedInstallation) == UserRole.Administrator)
                            {
                                _dictionarySelectedUsers.Add(user, UserRole.Administrator);
                            }
                        });
                    }

                    // If any Base-role user exists, the flow jumps to page 4 so the user can
                    // choose which of them to include. Otherwise the thermostat is associated
                    // immediately, without a user page.
                    if (SelectedInstallation.Users != null && SelectedInstallation.Users.Count > 0 && SelectedInstallation.Users.ToList().Exists(item => item.RoleForInstallation(SelectedInstallation).Equals(UserRole.Base)))
                    {
                        CarouselPosition = 4;
                    }
                    else
                    {
                        await this.AssociateThermostatToExistsInstallation(SelectedInstallation);
                    }
                }
            });

            // Advances one page, used to leave the installation list for the new-installation
            // page.
            AddInstallationCommand = new TKCommand(() =>
            {
                CarouselPosition += 1;
            });

            // Shows the places list only for a non-empty query, and an empty query also hides the
            // no-result cell. Non-string parameters are ignored, and GetPlaces is async void, so
            // the lookup runs without being awaited.
            LocationSearchEntryTextChangedCommand = new TKCommand(parameter =>
            {
                if (parameter is string queryString)
                {
                    PlacesListIsVisible = !string.IsNullOrEmpty(queryString);

                    if (!string.IsNullOrEmpty(queryString))
                    {
                        GetPlaces(queryString);
                    }
                    else
                    {
                        NoResultCellIsVisible = false;
                    }
                }
            });

            // Non-Prediction parameters are ignored. A valid place resolves asynchronously through
            // GetPlaceDetails.
            SelectedPlaceCommand = new TKCommand(parameter =>
            {
                if (parameter is Prediction place)
                {
                    GetPlaceDetails(place);
                }
            });

            // Toggles a user in or out of the selection, recording the user's role in
            // SelectedInstallation when adding.
            SelectedUserCommand = new Command(parameter =>
            {
                if (parameter is User user)
                {
                    if (_dictionarySelectedUsers.ContainsKey(user))
                    {
                        this._dictionarySelectedUsers.Remove(user);
                    }
                    else
                    {
                        this._dictionarySelectedUsers.Add(user, user.RoleForInstallation(SelectedInstallation));
                    }
                }
            });

            // Page 1 clears the thermostat name before going back. Page 3 clears the installation
            // name and returns to 2, or to 1 when DataService.Installations is empty. Page 4
            // clears the selected users and jumps back two pages to the installation list,
            // skipping the new-installation page.
            PreviousPageButtonCommand = new TKCommand(() =>
            {
                switch (CarouselPosition)
                {
                    case 0:
                    case 2:
                        CarouselPosition -= 1;
                        break;

                    case 1:
                        ThermostatNameEntryText = string.Empty;
                        CarouselPosition -= 1;
                        break;

                    case 3:
                        InstallationNameEntryText = string.Empty;
                        CarouselPosition = DataService.Installations.Count == 0 ? 1 : 2;
                        break;

                    case 4:
                        _dictionarySelectedUsers.Clear();
                        CarouselPosition -= 2;
                        break;
                }
            });

            ClosePageButtonCommand = new TKCommand(async () => { await CoreMethods.PopPageModel(animate: true, modal: true); });

            // Done on page 1: if the thermostat reports an installation name that matches an
            // installation in DataService.Installations the user administers, it is associated
            // there directly and the modal closes. Otherwise the flow goes to page 3 when the user
            // has no installations, or to page 2 to choose one.
            DonePageButtonCommand = new TKCommand(async () =>
            {
                switch (CarouselPosition)
                {
                    case 1:
                        Installation thermostatInstallation = null;

                        if (this._selectedThermostat.Installation != null && !string.IsNullOrEmpty(this._selectedThermostat.Installation.Name))
                        {
                            thermostatInstallation = DataService.Installations.FirstOrDefault(item => item.Name.Equals(this._selectedThermostat.Installation.Name));
                        }

                        if (this._selectedThermostat.Installation != null && !string.IsNullOrEmpty(this._selectedThermostat.Installation.Name) && (thermostatInstallation?.CurrentUserIsAdministrator ?? false))
                        {
                            SelectedInstallation = thermostatInstallation;
                            // This path uses the association overload without the selected-users
                            // dictionary and keeps the thermostat's existing name locally.
                            await AssociateHiddenThermostatToExistsInstallation(SelectedInstallation);
                            await CoreMethods.PopPageModel(animate: true, modal: true);
                        }
                        else if (DataService.User.Installations.Count == 0)
                        {
                            CarouselPosition = 3;
                        }
                        else
                        {
                            CarouselPosition += 1;
                        }
                        break;

                    // On pages 3 and 4, a non-null SelectedInstallation means an existing
                    // installation was chosen on page 2. Because it is cleared on scrolling to
                    // page 2, reaching page 3 normally ends in the new-installation branch.
                    case 3:
                    case 4:
                        if (SelectedInstallation != null)
                        {
                            await AssociateThermostatToExistsInstallation(SelectedInstallation);
                            await CoreMethods.PopPageModel(animate: true, modal: true);
                        }
                        else
                        {
                            await AssociateThermostatToNewInstallation();
                            await CoreMethods.PopPageModel(animate: true, modal: true);
                        }
                        break;

                    // Pages 0 and 2 simply advance.
                    default:
                        CarouselPosition += 1;
                        break;
                }
            });

            // The hardware back button closes the whole modal, whatever the current page.
            this.OnBackPressedSubject.Subscribe(async value =>
            {
                await CoreMethods.PopPageModel(animate: true, modal: true);
            });
        }

        /// <summary>
        /// Only installations where the current user is administrator are offered, and the same set
        /// is used for the new-installation name check.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            // Installations
            Installations = new ObservableCollection<Installation>(DataService.Installations.Where(installation => installation.CurrentUserIsAdministrator));
        }
        #endregion

        #region Subject Observable exposure
        public IObservable<Plugin.Geolocator.Abstractions.Position> GetCurrentLocationPositionSubject()
        {
            return CurrentLocationPositionSubject.AsObservable();
        }

        public IObservable<bool> GetShowPlacesSearchLayoutSubject()
        {
            return ShowPlacesSearchLayoutSubject.AsObservable();
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Each appearance resets the wizard to page 0. The app background and foreground messages
        /// stop and restart discovery while the page is shown.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            CarouselPosition = 0;

            MessagingCenter.Subscribe<App>(this, AppWentInBackground, sub => { StopDiscoveryProcess(); });
            MessagingCenter.Subscribe<App>(this, AppReturnsInForeground, sub => { StartDiscoveryProcess(); });
        }

        /// <summary>
        /// Unsubscribing here pairs with the subscriptions in ViewIsAppearing, so repeated
        /// appearances do not stack message handlers.
        /// </summary>
        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            StopDiscoveryProcess();

            MessagingCenter.Unsubscribe<App>(this, AppWentInBackground);
            MessagingCenter.Unsubscribe<App>(this, AppReturnsInForeground);
        }

        /// <summary>
        /// Discovery is stopped on every position change before possibly restarting it. This
        /// detaches the CollectionChanged handler first, so returning to page 0 does not attach it
        /// twice and process each discovery twice.
        /// </summary>
        protected async override void OnCarouselPositionChanged(int position)
        {
            base.OnCarouselPositionChanged(position);

            StopDiscoveryProcess();

            switch (position)
            {
                case 0:
                    StartDiscoveryProcess();

                    // In demo mode discovery stops by itself after 10 seconds. The method is async
                    // void, so this delay does not block the caller.
                    if (App.IsDemo)
                    {
                        await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(10));
                        StopDiscoveryProcess();
                    }


                    break;

                case 3:
                    MapStyle = SetupStyleMap();
                    break;

                case 4:
                    // Users must be assigned before UpdateUsersList, which reads _users for the
                    // height. Done is enabled because choosing users is optional.
                    Users = this._selectedInstallation.Users;
                    this.DonePageButtonIsEnabled = true;
                    UpdateUsersList();
                    break;
            }
        }

        /// <summary>
        /// Scrolling to page 2 discards any previous installation choice. Scrolling to page 3 asks
        /// for location permission and, if it is granted, enables the map's location layer and
        /// pushes the device position.
        /// </summary>
        protected async override void OnCarouselScrolled(int position)
        {
            base.OnCarouselScrolled(position);

            switch (position)
            {
                case 2:
                    SelectedInstallation = null;
                    break;

                case 3:
                    if (await IsLocationPermissionGranted(requestMessage: AppLocalizations.discovery_page_request_location_permission_popup_message))
                    {
                        LocationMapLocationEnabled = true;
                        this.CurrentLocationPositionSubject.OnNext(await this.LocationService.RequestCurrentPosition());
                    }
                    break;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds the visible list from DataService.ThermostatsAdd. A blank or whitespace search
        /// keeps every entry; otherwise entries are kept by case-insensitive substring match on
        /// Name, skipping null entries. For example, "liv" keeps "Living Room". The list is then
        /// recomputed along with its height and labels.
        /// </summary>
        private void FilterThermostats()
        {
            var filteredThermostatsAddList = new List<Thermostat>();

            if (string.IsNullOrWhiteSpace(SearchEntryText))
            {
                DataService.ThermostatsAdd.ForEach(filteredThermostatsAddList.Add);
            }
            else
            {
                var list = DataService.ThermostatsAdd.Where(thermostat => thermostat != null && thermostat.Name.ToLower().Contains(this.SearchEntryText.ToLower())).ToList();
                list.ForEach(filteredThermostatsAddList.Add);
            }

            this.ThermostatsAdd = filteredThermostatsAddList;
            this.UpdateUI();
        }

        /// <summary>
        /// Returns an empty collection for null input. Otherwise it counts administrators for
        /// SelectedInstallation: 2 selects the single-administrator text, and 3 or more formats the
        /// multiple text with the count (for example 3). Because the offered installations are ones
        /// the current user administers, a count of 2 corresponds to one other administrator. Only
        /// Base-role users are returned.
        /// </summary>
        private ObservableCollection<User> FilterUsers(IEnumerable<User> usersFullList)
        {
            if (usersFullList != null)
            {
                TKLog.Log($"Selected installation: {SelectedInstallation}");

                var filteredUsersList = usersFullList.ToList();
                var administratorCounter = filteredUsersList.Where(item => item.RoleForInstallation(SelectedInstallation).Equals(UserRole.Administrator)).ToList();

                if (administratorCounter.Count == 2)
                {
                    this.AdministrationUsersLabelText = AppLocalizations.discovery_page_users_selection_admin_single;
                }
                else if (administratorCounter.Count > 2)
                {
                    this.AdministrationUsersLabelText = string.Format(AppLocalizations.discovery_page_users_selection_admin_multiple, administratorCounter.Count);
                }

                return new ObservableCollection<User>(filteredUsersList.Where(item => item.RoleForInstallation(SelectedInstallation).Equals(UserRole.Base)));
            }
            else return new ObservableCollection<User>();
        }

        /// <summary>
        /// Heights are item count × DefaultItemListCellHeight, so 3 addable thermostats give a list
        /// three cells tall. Zero items show the not-found view instead.
        /// </summary>
        private void UpdateUI()
        {
            ThermostatsAddListHeight = this._thermostatsAdd.Count * DefaultItemListCellHeight;
            ThermostatsAddNotFoundViewIsVisible = this._thermostatsAdd.Count == 0;
            InstallationsListHeight = this._installations.Count * DefaultItemListCellHeight;

            UpdateThermostatsAlreadyAssociated();
            UpdateThermostatNotAllowed();
        }

        private void UpdateThermostatsAlreadyAssociated()
        {
            ThermostatInInstallationsLabelIsVisible = ThermostatsAlreadyAssociated.Count > 0;
            ThermostatsAlreadyAssociatedListHeight = this._thermostatsAlreadyAssociated.Count * DefaultItemListCellHeight;
            ThermostatsAlreadyAssociatedNotFoundViewIsVisible = this._thermostatsAlreadyAssociated.Count == 0;
        }

        /// <summary>
        /// 0 MAC addresses clear the label, 1 uses the single text, and more format the multiple
        /// text with the count (for example 4).
        /// </summary>
        private void UpdateThermostatNotAllowed()
        {
            if (this._thermostatsNotAllowedList.Count == 1)
            {
                NotAllowedLabelText = AppLocalizations.discovery_page_thermostats_not_allowed_single;
            }
            else if (this._thermostatsNotAllowedList.Count > 1)
            {
                NotAllowedLabelText = string.Format(AppLocalizations.discovery_page_thermostats_not_allowed_multiple, this._thermostatsNotAllowedList.Count);
            }
            else
            {
                NotAllowedLabelText = string.Empty;
            }
        }

        private void UpdateUsersList()
        {
            UsersListHeight = this._users.Count * DefaultItemListCellHeight;
        }

        /// <summary>
        /// Matches by MAC address, so a rediscovered thermostat replaces its earlier entry.
        /// SingleOrDefault throws if two entries share a MAC. The handler below removes any match
        /// before adding, which keeps each MAC at most once per list.
        /// </summary>
        private void RemoveThermostatFromList(List<Thermostat> list, Thermostat thermostat)
        {
            Thermostat thermostatToBeRemoved = list.SingleOrDefault(t => t.MacAddress == thermostat.MacAddress);
            if (thermostatToBeRemoved != null)
            {
                list.Remove(thermostatToBeRemoved);
            }
        }

        #region Eventhandlers
        /// <summary>
        /// Only Add notifications rebuild the lists; every notification ends with a refilter. Each
        /// new thermostat is sorted as follows. With no installation name it is addable. If it
        /// names one of the user's installations that already holds it by DeviceIdentifier, it is
        /// already associated. If it names such an installation without holding it, it is addable
        /// when the user administers that installation and not allowed otherwise. If it names no
        /// installation of the user's, it is not allowed.
        /// </summary>
        private void DiscoveredThermostatsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            if (eventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                // The list is seeded from DataService.ThermostatsAdd, and, despite its name, it
                // collects the thermostats that can be added.
                var alreadyAssociatedThermostatsList = new List<Thermostat>(DataService.ThermostatsAdd);
                var alreadyAssociatedThermostatsToInstallationList = new List<Thermostat>(this.ThermostatsAlreadyAssociated);

                foreach (Thermostat newThermostat in eventArgs.NewItems)
                {
                    // Iterate new thermostats

                    this.RemoveThermostatFromList(alreadyAssociatedThermostatsList, newThermostat);
                    // Removing from both lists first lets a rediscovered thermostat change
                    // category without leaving a stale copy behind.
                    this.RemoveThermostatFromList(alreadyAssociatedThermostatsToInstallationList, newThermostat);

                    TKLog.Log($"Thermostat {newThermostat.Name} - installation: {newThermostat.Installation?.Name ?? "nope"}");

                    if (string.IsNullOrEmpty(newThermostat.Installation?.Name))
                    {
                        // New thermostat
                        alreadyAssociatedThermostatsList.Add(newThermostat);
                    }
                    else
                    {
                        // Thermostat already associated
                        Installation userInstallation = DataService.User.Installations.FirstOrDefault(item => item.Name.Equals(newThermostat.Installation.Name));

                        // Get current user status for this thermostat
                        if (userInstallation != null)
                        {
                            // Example: a thermostat reporting installation "Home", where the
                            // user's "Home" lacks its DeviceIdentifier, is addable if the user
                            // administers Home; otherwise its MAC address is counted as not
                            // allowed.
                            if (userInstallation.Thermostats.ToList().Exists(item => item.DeviceIdentifier.Equals(newThermostat.DeviceIdentifier)))
                            {
                                alreadyAssociatedThermostatsToInstallationList.Add(newThermostat);
                            }
                            else
                            {
                                if (userInstallation.CurrentUserIsAdministrator)
                                {
                                    alreadyAssociatedThermostatsList.Add(newThermostat);
                                }
                                else
                                {
                                    if (!_thermostatsNotAllowedList.Contains(newThermostat.MacAddress))
                                    {
                                        _thermostatsNotAllowedList.Add(newThermostat.MacAddress);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The user is not associated to this thermostat
                            if (!_thermostatsNotAllowedList.Contains(item: newThermostat.MacAddress))
                            {
                                _thermostatsNotAllowedList.Add(newThermostat.MacAddress);
                            }
                        }
                    }                    
                }

                // DataService.ThermostatsAdd is replaced with a new collection rather than
                // mutated. The already-associated list is assigned, which raises its change
                // notification.
                DataService.ThermostatsAdd = new ObservableCollection<Thermostat>(alreadyAssociatedThermostatsList);
                this.ThermostatsAlreadyAssociated = alreadyAssociatedThermostatsToInstallationList;
            }

            FilterThermostats();
        }
        #endregion

        /// <summary>
        /// Clears every result set, including the not-allowed MAC addresses, and refreshes the UI
        /// to empty. The handler is attached before discovery starts, so no early result is missed.
        /// </summary>
        private void StartDiscoveryProcess()
        {
            DataService.ThermostatsAdd = new ObservableCollection<Thermostat>();
            ThermostatsAdd = new List<Thermostat>();
            ThermostatsAlreadyAssociated = new List<Thermostat>();
            _thermostatsNotAllowedList = new List<string>();

            UpdateUI();

            DiscoveryService.DiscoveredThermostats.CollectionChanged += DiscoveredThermostatsOnCollectionChanged;
            DiscoveryService.StartDiscovery();
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect, so the repeated calls from
        /// OnCarouselPositionChanged and the lifecycle methods do not fail.
        /// </summary>
        private void StopDiscoveryProcess()
        {
            DiscoveryService.StopDiscovery();
            DiscoveryService.DiscoveredThermostats.CollectionChanged -= DiscoveredThermostatsOnCollectionChanged;
        }

        /// <summary>
        /// Thermostat action command to an installation.
        /// </summary>
        /// <param name="installation">Installation to associate</param>
        private async Task AssociateThermostatToExistsInstallation(Installation installation)
        {
            // Shows a progress indicator, then rejects a name already used in the installation by
            // exact, case-sensitive comparison: "Kitchen" collides with "Kitchen", but "kitchen"
            // does not. Otherwise it associates through the REST service with the selected users.
            // Local state is updated only after that call succeeds: the rename, the installation
            // link and the append to the installation's thermostats. It then shows a success popup
            // whose callback closes the modal.
            await Hud.Instance.ShowProgress(message: AppLocalizations.generic_operation_in_progress, true);

            if (installation.Thermostats.Count(thermostat => thermostat.Name == ThermostatNameEntryText) > 0)
            {
                ShowPopup(message: AppLocalizations.discovery_page_thermostat_already_used_name_error_message);
            }
            else
            {
                try
                {
                    await RestServices.AssociateThermostat(this._selectedThermostat, installation, this._dictionarySelectedUsers, ThermostatNameEntryText);
                    this._selectedThermostat.Name = ThermostatNameEntryText;
                    this._selectedThermostat.Installation = installation;

                    installation.Thermostats.Add(this._selectedThermostat);

                    await Hud.Instance.Dismiss();
                    await ShowPopup(message: string.Format(AppLocalizations.discovery_page_thermostat_create_message, ThermostatNameEntryText, installation.Name), action: async (result) =>
                    {
                        await CoreMethods.PopPageModel(animate: true, modal: true);
                    });
                }
                catch (Services.RestService.RestServices.RestServicesException restServicesException)
                {
                    // REST failures and multiple-call failures go to their own handlers, and local
                    // state is left untouched.
                    await HandleApiError(restServicesException);
                }
                catch (Services.RestService.RestServices.MultipleCallsException multipleCallsException)
                {
                    await HandleMultipleCallsApiError(multipleCallsException);
                }
            }
        }

        /// <summary>
        /// Thermostat action command to an installation.
        /// </summary>
        /// <param name="installation">Installation to associate</param>
        private async Task AssociateHiddenThermostatToExistsInstallation(Installation installation)
        {
            // Used from page 1 when the thermostat already reports an installation the user
            // administers. It calls the overload without selected users, performs no
            // duplicate-name check, keeps the local name unchanged, and catches only
            // RestServicesException.
            await Hud.Instance.ShowProgress(message: AppLocalizations.generic_operation_in_progress, true);

            try
            {
                await RestServices.AssociateThermostat(this._selectedThermostat, installation, ThermostatNameEntryText);

                this._selectedThermostat.Installation = installation;

                installation.Thermostats.Add(this._selectedThermostat);

                await Hud.Instance.Dismiss();
                await ShowPopup(message: string.Format(AppLocalizations.discovery_page_thermostat_create_message, ThermostatNameEntryText, installation.Name), action: async (result) =>
                {
                    await CoreMethods.PopPageModel(animate: true, modal: true);
                });
            }
            catch (Services.RestService.RestServices.RestServicesException restServicesException)
            {
                await HandleApiError(restServicesException);
            }
        }

        /// <summary>
        /// Thermostat action command to a new installation.
        /// </summary>
        private async Task AssociateThermostatToNewInstallation()
        {
            // Rejects an installation name equal, by exact comparison, to one of the administered
            // Installations, dismissing the progress indicator before the error popup and
            // returning early.
            await Hud.Instance.ShowProgress(message: AppLocalizations.generic_operation_in_progress, true);

            foreach (var installation in Installations)
            {
                if (installation.Name == InstallationNameEntryText)
                {
                    await Hud.Instance.Dismiss();
                    await ShowErrorPopup(message: AppLocalizations.discovery_page_add_new_installation_same_name);
                    return;
                }
            }

            try
            {
                // The installation is placed at the map camera's centre when Done is pressed, and
                // its time zone is looked up for those coordinates. Failures of this lookup fall
                // through to the outer catch.
                string timezone = await RestServices.GetTimeZoneForCoordinates(LocationMapCameraPosition.Target.Latitude, LocationMapCameraPosition.Target.Longitude);

                // Built locally with radius 1 and the current user as administrator. It is added
                // to DataService only after the REST association succeeds.
                Installation newInstallation = new Installation
                {
                    Name = InstallationNameEntryText,
                    Latitude = LocationMapCameraPosition.Target.Latitude,
                    Longitude = LocationMapCameraPosition.Target.Longitude,
                    Radius = 1,
                    Timezone = timezone,
                    CurrentUserIsAdministrator = true
                };

                try
                {
                    // Unlike the existing-installation path, the thermostat is renamed before the
                    // REST call, so a failed call still leaves it renamed locally.
                    this._selectedThermostat.Name = ThermostatNameEntryText;
                    await RestServices.AssociateThermostat(this._selectedThermostat, newInstallation, this._dictionarySelectedUsers, ThermostatNameEntryText);

                    await Hud.Instance.Dismiss();

                    this._selectedThermostat.Installation = newInstallation;
                    newInstallation.Thermostats.Add(this._selectedThermostat);
                    DataService.Installations.Add(newInstallation);
                    DataService.User.Installations.Add(newInstallation);

                    await ShowPopup(message: string.Format(AppLocalizations.discovery_page_installation_and_thermostat_create_message, InstallationNameEntryText, ThermostatNameEntryText), action: async (result) =>
                    {
                        await CoreMethods.PopPageModel(animate: true, modal: true);
                    });
                }
                catch (Services.RestService.RestServices.RestServicesException restServicesException)
                {
                    await HandleApiError(restServicesException);
                }
                catch (Services.RestService.RestServices.MultipleCallsException multipleCallsException)
                {
                    await HandleMultipleCallsApiError(multipleCallsException);
                }
            }
            catch (Exception exception)
            {
                // Any other exception, including a failed time-zone lookup, shows the generic
                // error text followed by the exception message.
                await Hud.Instance.Dismiss();
                ShowPopup(message:AppLocalizations.popup_generic_error + " - " + exception.Message);
            }

        }

        /// <summary>
        /// Queries place predictions near the current map centre. A null result leaves the list
        /// unchanged. Otherwise the height is count × DefaultItemListCellHeight, for example 5
        /// predictions give five cells, while 0 shows the no-result cell and collapses the list.
        /// </summary>
        private async void GetPlaces(string keyString)
        {
            List<Prediction> result = await GetPlaces(LocationMapCameraPosition.Target, keyString);

            if (result != null)
            {
                var resultCount = result.Count;

                if (resultCount > 0)
                {
                    NoResultCellIsVisible = false;
                    PlacesListHeight = (float)(DefaultItemListCellHeight * resultCount);
                }
                else
                {
                    NoResultCellIsVisible = true;
                    PlacesListHeight = 0;
                }

                PlacesItemsList = result;
            }
        }

        private async void GetPlaceDetails(Prediction place)
        {
            // A null details result is ignored. On success the search layout is hidden first, then
            // the place's coordinates are emitted as a map position.
            DetailsResult result = await GetDetails(place.PlaceId);

            if (result != null)
            {
                var placeLocation = result.Geometry.Location;

                this.ShowPlacesSearchLayoutSubject.OnNext(false);
                this.CurrentLocationPositionSubject.OnNext(new Plugin.Geolocator.Abstractions.Position(latitude: placeLocation.Latitude, longitude: placeLocation.Longitude));
            }
        }
        #endregion
    }
}
