/*
 * Runs a carousel of settings pages for one installation: its users, a base user's thermostat
 * selection, adding a user by email, renaming, and the geofence centre and radius. Init picks the
 * installation and ViewIsAppearing resets to the associated-thermostats page and loads the users.
 * Each page's edits are committed by DonePageButtonCommand, which switches on CarouselPosition and
 * calls RestServices while a progress HUD is shown. Local Installation and UserList data change
 * only after the server call returns, or are set first and restored when it throws
 * RestServicesException or MultipleCallsException. Map positions and the showing or hiding of the
 * place search reach other views through two Rx subjects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.PageModels.Profile;
using static JalnoVel.Services.RestService.RestServices;
using GoogleApi.Entities.Places.Common;
using Plugin.Geofence;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Picker = JalnoVel.Pages.Popups.Picker;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace JalnoVel.PageModels.InstallationSettingsPageModels
{
    /// <summary>
    /// CarouselPosition, DonePageButtonIsEnabled and the previous, close and done page commands are
    /// not declared here, so they come from ModalBasePageModel. This class fills those commands in
    /// its constructor and reacts to carousel moves through the two overrides.
    /// </summary>
    public class InstallationSettingsPageModel : ModalBasePageModel
    {
        /// <summary>
        /// Full name of the base user whose thermostat list is open. It is set when that page is
        /// opened from the user picker and is used only in the two confirm messages of the Users
        /// branch of the done command.
        /// </summary>
        private string _userName;

        #region Properties

        private Installation _installation;

        /// <summary>
        /// The setter reads value.Name, so a null installation throws here. Assigning also replaces
        /// the subheader text with the installation name.
        /// </summary>
        public Installation Installation
        {
            get => _installation;
            set
            {
                _installation = value;
                SubheaderLabelText = _installation.Name;
                RaisePropertyChanged(nameof(Installation));
            }
        }

        string _subheaderLabelText;

        public string SubheaderLabelText
        {
            get => _subheaderLabelText;
            set
            {
                _subheaderLabelText = value;
                RaisePropertyChanged(nameof(SubheaderLabelText));
            }
        }

        private string _userListLabel;

        public string UserListLabel
        {
            get => _userListLabel;
            set
            {
                _userListLabel = value;
                RaisePropertyChanged(nameof(UserListLabel));
            }
        }

        private int _userListHeight;

        public int UserListHeight
        {
            get => _userListHeight;
            set
            {
                _userListHeight = value;
                RaisePropertyChanged(nameof(UserListHeight));
            }
        }

        /// <summary>
        /// The instance is created once in the constructor and never replaced, so the bound list
        /// only sees Clear and Add calls from RefreshUserList, UpdateInstallationUsers and
        /// DeleteUser.
        /// </summary>
        public ObservableCollection<User> UserList { get; private set; }

        private string _userThermostatsListLabel;

        public string UserThermostatsListLabel
        {
            get => _userThermostatsListLabel;
            set
            {
                _userThermostatsListLabel = value;
                RaisePropertyChanged(nameof(UserThermostatsListLabel));
            }
        }

        private int _allThermostatsListHeight;

        public int AllThermostatsListHeight
        {
            get => _allThermostatsListHeight;
            set
            {
                _allThermostatsListHeight = value;
                RaisePropertyChanged(nameof(AllThermostatsListHeight));
            }
        }

        ObservableCollection<Thermostat> _allThermostatsList;

        public ObservableCollection<Thermostat> AllThermostatsList
        {
            get => _allThermostatsList;
            set
            {
                _allThermostatsList = value;
                RaisePropertyChanged(nameof(AllThermostatsList));
            }
        }

        /// <summary>
        /// Working selection of thermostats for the user being edited or added. The commands add
        /// and remove items in place, and a plain List raises no change events, so each edit is
        /// followed by UpdateThermostatsListHeader or CheckAddUserData to refresh what depends on
        /// it.
        /// </summary>
        List<Thermostat> _userInstallationSelectedThermostats;

        public List<Thermostat> UserInstallationSelectedThermostats
        {
            get => _userInstallationSelectedThermostats;
            set
            {
                _userInstallationSelectedThermostats = value;
                RaisePropertyChanged(nameof(UserInstallationSelectedThermostats));
            }
        }

        private User _userSelected;

        public User UserSelected
        {
            get => _userSelected;
            set
            {
                _userSelected = value;
                RaisePropertyChanged(nameof(UserSelected));
            }
        }

        string _newUserEmailEntryText;

        /// <summary>
        /// Every change re-runs CheckAddUserData so the done button follows the email's validity.
        /// Regex.IsMatch rejects null, so this text must be non-null whenever the check runs.
        /// </summary>
        public string NewUserEmailEntryText
        {
            get => _newUserEmailEntryText;
            set
            {
                _newUserEmailEntryText = value;
                CheckAddUserData();
                RaisePropertyChanged(nameof(NewUserEmailEntryText));
            }
        }

        bool _isUserBaseRoleSelected;

        public bool IsUserBaseRoleSelected
        {
            get => _isUserBaseRoleSelected;
            set
            {
                _isUserBaseRoleSelected = value;
                RaisePropertyChanged(nameof(IsUserBaseRoleSelected));
            }
        }

        int _newUserRoleSelected;

        /// <summary>
        /// Index 0 stands for the base role and any other index for administrator.
        /// IsUserBaseRoleSelected is updated before CheckAddUserData runs, because the check reads
        /// it.
        /// </summary>
        public int NewUserRoleSelected
        {
            get => _newUserRoleSelected;
            set
            {
                _newUserRoleSelected = value;
                IsUserBaseRoleSelected = value == 0;
                CheckAddUserData();
                RaisePropertyChanged(nameof(NewUserRoleSelected));
            }
        }

        string _installationNameEntryText;

        /// <summary>
        /// The entered name passes through RemoveQuotes before it is stored. The done button is
        /// enabled only when that result is non-empty, so a name made only of removed characters
        /// cannot be confirmed.
        /// </summary>
        public string InstallationNameEntryText
        {
            get => _installationNameEntryText;
            set
            {
                _installationNameEntryText = value.RemoveQuotes();
                DonePageButtonIsEnabled = !string.IsNullOrEmpty(_installationNameEntryText);
                RaisePropertyChanged(nameof(InstallationNameEntryText));
            }
        }

        MapStyle _mapStyle;

        public MapStyle MapStyle
        {
            get => _mapStyle;
            set
            {
                _mapStyle = value;
                RaisePropertyChanged(nameof(MapStyle));
            }
        }

        bool _locationMapLocationEnabled;

        public bool LocationMapLocationEnabled
        {
            get => _locationMapLocationEnabled;
            set
            {
                _locationMapLocationEnabled = value;
                RaisePropertyChanged(nameof(LocationMapLocationEnabled));
            }
        }

        CameraPosition _locationMapCameraPosition;

        public CameraPosition LocationMapCameraPosition
        {
            get => _locationMapCameraPosition;
            set
            {
                _locationMapCameraPosition = value;
                RaisePropertyChanged(nameof(LocationMapCameraPosition));
            }
        }

        int _geofencingRadius;

        /// <summary>
        /// Radius bound to the geofencing page. OnCarouselScrolled seeds it from the installation,
        /// and the Geofencing branch of the done command writes it back to Installation.Radius.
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

        private List<Prediction> _placesItemsList;

        public List<Prediction> PlacesItemsList
        {
            get => _placesItemsList;
            set
            {
                _placesItemsList = value;
                RaisePropertyChanged(nameof(PlacesItemsList));
            }
        }

        private float _placesListHeight;

        /// <summary>
        /// Set to the result count times the standard cell height, or 0 when a search returns
        /// nothing.
        /// </summary>
        public float PlacesListHeight
        {
            get => _placesListHeight;
            set
            {
                _placesListHeight = value;
                RaisePropertyChanged(nameof(PlacesListHeight));
            }
        }

        private bool _placesListIsVisible;

        public bool PlacesListIsVisible
        {
            get => _placesListIsVisible;
            set
            {
                _placesListIsVisible = value;
                RaisePropertyChanged(nameof(PlacesListIsVisible));
            }
        }

        private bool _noResultCellIsVisible;

        public bool NoResultCellIsVisible
        {
            get => _noResultCellIsVisible;
            set
            {
                _noResultCellIsVisible = value;
                RaisePropertyChanged(nameof(NoResultCellIsVisible));
            }
        }

        #endregion

        #region Commands

        private System.Windows.Input.ICommand _userCellTapCommand;

        public System.Windows.Input.ICommand UserCellTapCommand
        {
            get => _userCellTapCommand;
            set
            {
                _userCellTapCommand = value;
                RaisePropertyChanged(nameof(UserCellTapCommand));
            }
        }

        private System.Windows.Input.ICommand _removeAllThermostatButtonCommand;

        public System.Windows.Input.ICommand RemoveAllThermostatButtonCommand
        {
            get => _removeAllThermostatButtonCommand;
            set
            {
                _removeAllThermostatButtonCommand = value;
                RaisePropertyChanged(nameof(RemoveAllThermostatButtonCommand));
            }
        }

        private System.Windows.Input.ICommand _selectAllThermostatButtonCommand;

        public System.Windows.Input.ICommand SelectAllThermostatButtonCommand
        {
            get => _selectAllThermostatButtonCommand;
            set
            {
                _selectAllThermostatButtonCommand = value;
                RaisePropertyChanged(nameof(SelectAllThermostatButtonCommand));
            }
        }

        private System.Windows.Input.ICommand _addUserThermostatCellTapCommand;

        public System.Windows.Input.ICommand AddUserThermostatCellTapCommand
        {
            get => _addUserThermostatCellTapCommand;
            set
            {
                _addUserThermostatCellTapCommand = value;
                RaisePropertyChanged(nameof(AddUserThermostatCellTapCommand));
            }
        }

        private System.Windows.Input.ICommand _addUserButtonCommand;

        public System.Windows.Input.ICommand AddUserButtonCommand
        {
            get => _addUserButtonCommand;
            set
            {
                _addUserButtonCommand = value;
                RaisePropertyChanged(nameof(AddUserButtonCommand));
            }
        }

        private System.Windows.Input.ICommand _geofencingCommand;

        public System.Windows.Input.ICommand GeofencingCommand
        {
            get => _geofencingCommand;
            set
            {
                _geofencingCommand = value;
                RaisePropertyChanged(nameof(GeofencingCommand));
            }
        }

        private System.Windows.Input.ICommand _selectedPlaceCommand;

        public System.Windows.Input.ICommand SelectedPlaceCommand
        {
            get => _selectedPlaceCommand;
            set
            {
                _selectedPlaceCommand = value;
                RaisePropertyChanged(nameof(SelectedPlaceCommand));
            }
        }

        private System.Windows.Input.ICommand _editInstallationNameCommand;

        public System.Windows.Input.ICommand EditInstallationNameCommand
        {
            get => _editInstallationNameCommand;
            set
            {
                _editInstallationNameCommand = value;
                RaisePropertyChanged(nameof(EditInstallationNameCommand));
            }
        }

        private System.Windows.Input.ICommand _userThermostatSelectedCommand;

        public System.Windows.Input.ICommand UserThermostatSelectedCommand
        {
            get => _userThermostatSelectedCommand;
            set
            {
                _userThermostatSelectedCommand = value;
                RaisePropertyChanged(nameof(UserThermostatSelectedCommand));
            }
        }

        private System.Windows.Input.ICommand _removeInstallationCommand;

        public System.Windows.Input.ICommand RemoveInstallationCommand
        {
            get => _removeInstallationCommand;
            set
            {
                _removeInstallationCommand = value;
                RaisePropertyChanged(nameof(RemoveInstallationCommand));
            }
        }

        private System.Windows.Input.ICommand _locationSearchEntryTextChangedCommand;

        public System.Windows.Input.ICommand LocationSearchEntryTextChangedCommand
        {
            get => _locationSearchEntryTextChangedCommand;
            set
            {
                _locationSearchEntryTextChangedCommand = value;
                RaisePropertyChanged(nameof(LocationSearchEntryTextChangedCommand));
            }
        }

        #endregion

        #region Subjects

        /* For sharing position data between the Container Live Data, and the pager live data in Geofencing */
        private Subject<Position> CurrentLocationPositionSubject = new Subject<Position>();

        /// <summary>
        /// AsObservable hides the Subject, so subscribers can only listen. Values are pushed only
        /// by OnCarouselScrolled and GetPlaceDetails.
        /// </summary>
        public IObservable<Position> GetCurrentLocationPositionSubject()
        {
            return CurrentLocationPositionSubject.AsObservable();
        }

        /* For sharing places search layout presentation and hiding events between Geofencing and Geofencing pager live data */
        private Subject<bool> ShowPlacesSearchLayoutSubject = new Subject<bool>();

        public IObservable<bool> GetShowPlacesSearchLayoutSubject()
        {
            return ShowPlacesSearchLayoutSubject.AsObservable();
        }

        #endregion

        /// <summary>
        /// Builds the collections first, because several commands and helpers read them without
        /// null checks. It then wires every command; the done command holds the commit logic for
        /// each carousel page.
        /// </summary>
        public InstallationSettingsPageModel(IContainer container) : base(container)
        {
            UserList = new ObservableCollection<User>();
            AllThermostatsList = new ObservableCollection<Thermostat>();
            UserInstallationSelectedThermostats = new List<Thermostat>();

            // Only moves the carousel to position 1. OnCarouselPositionChanged and
            // OnCarouselScrolled then prepare the map for that page.
            GeofencingCommand = new TKCommand(() =>
            {
                CarouselPosition = 1;
            });

            UserCellTapCommand = new TKCommand(OnUserCellTapCommand);

            // Passing true for checkIfAnotherSuperuserIsPresent hands that check to the inherited
            // RemoveInstallation.
            RemoveInstallationCommand = new TKCommand(async () =>
            {
                await RemoveInstallation(Installation, checkIfAnotherSuperuserIsPresent: true);
            });

            // A fresh empty list replaces the selection instead of clearing it in place, then the
            // "selected of total" header is refreshed.
            RemoveAllThermostatButtonCommand = new TKCommand(() =>
            {
                UserInstallationSelectedThermostats = new List<Thermostat>();
                UpdateThermostatsListHeader();
            });

            // ToList copies the installation's thermostats, so later Add or Remove calls on the
            // selection leave Installation.Thermostats unchanged.
            SelectAllThermostatButtonCommand = new TKCommand(() =>
            {
                UserInstallationSelectedThermostats = Installation.Thermostats.ToList();
                UpdateThermostatsListHeader();
            });

            UserThermostatSelectedCommand = new Command(param =>
            {
                if (param is Thermostat thermostat)
                {
                    // Membership is tested by MacAddress on a copy of the list. Removal then goes
                    // through List.Remove, which matches items with Thermostat's Equals.
                    if (UserInstallationSelectedThermostats.ToList().Exists(item => item.MacAddress.Equals(thermostat.MacAddress)))
                    {
                        UserInstallationSelectedThermostats.Remove(thermostat);
                    }
                    else
                    {
                        UserInstallationSelectedThermostats.Add(thermostat);
                    }
                    UpdateThermostatsListHeader();
                }
            });

            // Prepares the add-user page. The empty email keeps Regex.IsMatch in CheckAddUserData
            // off null, the base role is preselected, and the selection starts empty. The full
            // thermostat list is shown, sized at one cell per thermostat.
            AddUserButtonCommand = new TKCommand(() =>
            {
                CarouselPosition = 3;
                NewUserEmailEntryText = String.Empty;
                IsUserBaseRoleSelected = true;
                UserInstallationSelectedThermostats = new List<Thermostat>();
                AllThermostatsList = Installation.Thermostats;
                // For example, 4 thermostats give a list 4 cell heights tall.
                AllThermostatsListHeight = _allThermostatsList.Count * UIConstants.DefaultItemListCellHeight;
            });

            // The entry is filled with the current name before the page is shown, so its setter
            // enables the done button when that name is non-empty.
            EditInstallationNameCommand = new TKCommand(() =>
            {
                InstallationNameEntryText = Installation.Name;
                CarouselPosition = 4;
            });

            // Unlike UserThermostatSelectedCommand, this toggles by List.Contains. It then re-runs
            // CheckAddUserData, because a base user needs at least one thermostat before the done
            // button is enabled.
            AddUserThermostatCellTapCommand = new Command(param =>
            {
                if (param is Thermostat thermostat)
                {
                    if (UserInstallationSelectedThermostats.Contains(thermostat))
                    {
                        UserInstallationSelectedThermostats.Remove(thermostat);
                    }
                    else
                    {
                        UserInstallationSelectedThermostats.Add(thermostat);
                    }
                    CheckAddUserData();
                }
            });

            // A non-empty string shows the places list and starts an asynchronous search. Emptying
            // the field hides the list and the no-result cell. A parameter that is not a string is
            // ignored.
            LocationSearchEntryTextChangedCommand = new TKCommand(parameter =>
            {
                if (parameter is string searchString)
                {
                    PlacesListIsVisible = !string.IsNullOrEmpty(searchString);
                    if (!string.IsNullOrEmpty(searchString))
                    {
                        GetPlaces(searchString);
                    }
                    else
                    {
                        NoResultCellIsVisible = false;
                    }
                }
            });

            // GetPlaceDetails is async void, so this returns before the details arrive; the map
            // moves later through the position subject.
            SelectedPlaceCommand = new TKCommand(parameter =>
            {
                if (parameter is Prediction selectedPlace)
                {
                    GetPlaceDetails(selectedPlace);
                }
            });

            // The selection is cleared first on every back press. The Users and AddUser pages also
            // restore the subheader, which UpdateThermostatsListData changes to the user's name.
            // Any other position changes nothing except that clear.
            PreviousPageButtonCommand = new TKCommand(() =>
            {
                UserInstallationSelectedThermostats.Clear();
                switch (CarouselPosition)
                {
                    case InstallationSetupPosition.Users:
                    case InstallationSetupPosition.AddUser:
                        CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                        SubheaderLabelText = Installation.Name;
                        break;
                    case InstallationSetupPosition.Geofencing:
                    case InstallationSetupPosition.EditInstallationName:
                        CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                        break;
                }
            });

            // Pops this page model; the true argument is passed to CoreMethods.PopPageModel
            // unchanged.
            ClosePageButtonCommand = new TKCommand(async () =>
            {
                await CoreMethods.PopPageModel(true);
            });

            // Commits whatever the current carousel page edits. Each branch either changes the
            // server and local models under the HUD or first asks for confirmation through
            // ShowConfirmPopup.
            DonePageButtonCommand = new TKCommand(async () =>
            {
                switch (CarouselPosition)
                {
                    // The installation is updated before saving because SaveInstallationSettings
                    // sends the Installation object itself. The old latitude, longitude and radius
                    // are kept so either caught exception can restore them.
                    case InstallationSetupPosition.Geofencing:
                        /* Update Modified Installation */
                        var previousLatitude = Installation.Latitude;
                        var previousLongitude = Installation.Longitude;
                        var previousRadius = Installation.Radius;
                        // The new centre is whatever the map camera is aimed at, not a separately
                        // picked point.
                        Installation.Latitude = LocationMapCameraPosition.Target.Latitude;
                        Installation.Longitude = LocationMapCameraPosition.Target.Longitude;
                        Installation.Radius = GeofencingRadius;

                        try
                        {
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                            /* Save Modified Installation on Server */
                            await RestServices.SaveInstallationSettings(Installation);

                            /* Update Geofence Regions on Device */
                            await UpdateGeofenceRegions();

                            await Hud.Instance.Dismiss();
                            CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                        }
                        catch (RestServicesException responseException)
                        {
                            // Put back the old values, so the local installation again matches
                            // what the server still holds.
                            Installation.Latitude = previousLatitude;
                            Installation.Longitude = previousLongitude;
                            Installation.Radius = previousRadius;

                            await HandleApiError(responseException);
                        }
                        catch (MultipleCallsException responseException)
                        {
                            Installation.Latitude = previousLatitude;
                            Installation.Longitude = previousLongitude;
                            Installation.Radius = previousRadius;

                            await HandleMultipleCallsApiError(responseException);
                        }
                        break;
                    // The selection was loaded from the user's thermostats in
                    // CreateUserBasePicker. An empty selection is treated as removing the user
                    // from the installation.
                    case InstallationSetupPosition.Users:
                        if (UserInstallationSelectedThermostats.Count == 0)
                        {
                            // The delete popup is already a confirmation, so DeleteUser is called
                            // with false to avoid asking a second time.
                            await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_thermostat_list_remove_all_popup_message, _userName), async (confirm) =>
                            {
                                if (confirm)
                                {
                                    await DeleteUser(UserSelected, false);
                                }
                            }, AppLocalizations.generic_delete, AppLocalizations.generic_cancel, UIConstants.FailureTextColor);
                        }
                        else
                        {
                            // With a non-empty selection the user is re-associated as a base user
                            // with exactly the selected thermostats; ToList sends a copy.
                            await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_thermostat_list_join_popup_message, _userName), async (confirm) =>
                            {
                                if (confirm)
                                {
                                    try
                                    {
                                        await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                                        /* Associate User By Mail on Server */
                                        await RestServices.AssociateThermostat(UserInstallationSelectedThermostats.ToList(), Installation, UserSelected, UserRole.Base);

                                        /* Update Installation User Thermostat List */
                                        var installation = UserSelected.Installations.FirstOrDefault(item => Installation.Equals(item));
                                        // The user's own entry for this installation, found by
                                        // Installation.Equals, gets a new collection built from
                                        // the selection. When no entry matches, only the server
                                        // was updated.
                                        if (installation != null)
                                        {
                                            installation.Thermostats = new ObservableCollection<Thermostat>(UserInstallationSelectedThermostats);
                                        }

                                        // The user list is rebuilt and its height and label
                                        // refreshed before returning to the associated-thermostats
                                        // page.
                                        RefreshUserList();
                                        UpdateInstallationData();
                                        CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                                        await Hud.Instance.Dismiss();
                                    }
                                    catch (RestServicesException responseException)
                                    {
                                        await HandleApiError(responseException);
                                    }
                                    catch (MultipleCallsException responseException)
                                    {
                                        await HandleMultipleCallsApiError(responseException);
                                    }
                                }
                            });
                        }
                        break;
                    // Role comes from IsUserBaseRoleSelected. An administrator is stored locally
                    // with every installation thermostat, while a base user gets only the selected
                    // ones.
                    case InstallationSetupPosition.AddUser:

                        await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_add_user_confirm_popup_message, NewUserEmailEntryText), async (confirm) =>
                        {
                            if (confirm)
                            {
                                try
                                {
                                    await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                                    /* Associate User By Mail on Server */
                                    var userRole = IsUserBaseRoleSelected ? UserRole.Base : UserRole.Administrator;
                                    // The server only sees an email, through a new User that
                                    // carries nothing but Email.
                                    await RestServices.AssociateThermostat(UserInstallationSelectedThermostats, Installation, new User { Email = NewUserEmailEntryText }, userRole);

                                    /* Add Local Model Object to the installation */
                                    Installation.Users.Add(new User(NewUserEmailEntryText, userRole, Installation, userRole == UserRole.Administrator ? Installation.Thermostats.ToList() : UserInstallationSelectedThermostats));

                                    // The new local user appears only after the server call
                                    // succeeded; RefreshUserList sorts it in by role, and
                                    // UpdateInstallationData updates the count label.
                                    RefreshUserList();
                                    UpdateInstallationData();

                                    await Hud.Instance.Dismiss();

                                    CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                                }
                                catch (RestServicesException responseException)
                                {
                                    await HandleApiError(responseException);
                                }
                                catch (MultipleCallsException responseException)
                                {
                                    await HandleMultipleCallsApiError(responseException);
                                }
                            }
                        });

                        break;
                    case InstallationSetupPosition.EditInstallationName:
                        // Confirmation shows the name as entered, after RemoveQuotes.
                        await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_edit_intallation_confirm_popup_message, InstallationNameEntryText), async (confirm) =>
                        {
                            if (confirm)
                            {
                                // Kept before the change so both catch blocks can roll back.
                                var previousName = Installation.Name;
                                try
                                {
                                    await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                                    // Set before saving because SaveInstallationSettings sends the
                                    // whole Installation object.
                                    Installation.Name = InstallationNameEntryText;
                                    await RestServices.SaveInstallationSettings(Installation);

                                    await Hud.Instance.Dismiss();

                                    CarouselPosition = InstallationSetupPosition.AssociatedThermostats;
                                }
                                catch (RestServicesException responseException)
                                {
                                    /* Go Back to Previous Installation Name because Name was not Saved on the server. */
                                    Installation.Name = previousName;

                                    await HandleApiError(responseException);
                                }
                                catch (MultipleCallsException responseException)
                                {
                                    /* Go Back to Previous Installation Name because Name was not Saved on the server. */
                                    Installation.Name = previousName;

                                    await HandleMultipleCallsApiError(responseException);
                                }
                            }
                        });
                        break;
                }
            });

            // A hardware back press always closes the whole page, whatever carousel page is
            // showing, rather than stepping back like PreviousPageButtonCommand.
            OnBackPressedSubject.Subscribe(async _ =>
            {
                await CoreMethods.PopPageModel(true);
            });
        }

        /// <summary>
        /// An int payload is an index into only those installations that have at least one
        /// thermostat. With installations A (2 thermostats), B (0) and C (1), index 1 selects C. An
        /// index past the filtered count throws ArgumentOutOfRangeException, and any other payload
        /// leaves Installation unset.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is int installationPosition)
            {
                Installation = new List<Installation>(DataService.Installations.Where(installation => installation.Thermostats.Count > 0))[installationPosition];
            }
        }

        /// <summary>
        /// async void, so the base page does not wait for the user load. The carousel is reset
        /// first so each appearance starts on the associated-thermostats page.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            CarouselPosition = InstallationSetupPosition.AssociatedThermostats;

            /* Update Installation User List */
            await UpdateInstallationUsers();
        }

        /// <summary>
        /// Only the geofencing position does extra work here: the map style is set each time that
        /// page becomes current.
        /// </summary>
        protected override void OnCarouselPositionChanged(int position)
        {
            base.OnCarouselPositionChanged(position);
            switch (position)
            {
                case InstallationSetupPosition.Geofencing:
                    MapStyle = SetupStyleMap();

                    /* This is set to avoid OnCarousel Scrolling animation that disables the button. */
                    DonePageButtonIsEnabled = true;

                    break;
            }
        }

        /// <summary>
        /// Runs the geofencing setup when scrolling reaches that page. It seeds the radius, checks
        /// location permission, and pushes the starting map position into
        /// CurrentLocationPositionSubject.
        /// </summary>
        protected override async void OnCarouselScrolled(int position)
        {
            base.OnCarouselScrolled(position);
            if (position == InstallationSetupPosition.Geofencing)
            {
                // A null radius or one below GeofencingMinRadius becomes the minimum; any other
                // radius is used unchanged. If the minimum were 100, a stored 50 or null gives
                // 100, while 250 stays 250.
                GeofencingRadius = (Installation.Radius ?? UIConstants.GeofencingMinRadius) < UIConstants.GeofencingMinRadius ? UIConstants.GeofencingMinRadius : Installation.Radius ?? UIConstants.GeofencingMinRadius;

                /* Check Location Services Permissions */
                if (await IsLocationPermissionGranted(AppLocalizations.discovery_page_request_location_permission_popup_message))
                {
                    // With permission granted, the map may show the device location.
                    LocationMapLocationEnabled = true;

                    /* If Installation Position is null, use device location */
                    if (Installation.Position == null)
                    {
                        // With no stored position, the device's current position becomes the start
                        // point.
                        CurrentLocationPositionSubject.OnNext(await LocationService.RequestCurrentPosition());
                    }
                    else
                    {
                        CurrentLocationPositionSubject.OnNext(Installation.Position);
                    }
                }
                else
                {
                    /* Cannot Show My Location Button */
                    LocationMapLocationEnabled = false;
                }
            }
        }

        /// <summary>
        /// List height is one standard cell per user, and the label is formatted with the user
        /// count. Callers run this after any change to UserList's size.
        /// </summary>
        void UpdateInstallationData()
        {
            UserListHeight = UIConstants.DefaultItemListCellHeight * UserList.Count;
            UserListLabel = string.Format(AppLocalizations.installation_settings_page_settings_user_list, UserList.Count);
        }

        /// <summary>
        /// _allThermostatsList must already be set, because its count sizes the list and feeds the
        /// header.
        /// </summary>
        void UpdateThermostatsListData(User user)
        {
            /* Change Header */
            SubheaderLabelText = user.FullName;

            /* Update Associated Thermostat List Height */
            AllThermostatsListHeight = UIConstants.DefaultItemListCellHeight * _allThermostatsList.Count;

            /* Update User Thermostat List Header */
            UpdateThermostatsListHeader();
        }

        /// <summary>
        /// Shows how many thermostats are selected out of the installation's total, for example 2
        /// of 5. Both counts are read at call time, so this must run after every selection change.
        /// </summary>
        void UpdateThermostatsListHeader()
        {
            UserThermostatsListLabel = string.Format(AppLocalizations.installation_settings_page_thermostat_list_header, UserInstallationSelectedThermostats.Count, _allThermostatsList.Count);
        }

        /// <summary>
        /// The picker's options depend on the user's role in this installation. A role that is
        /// neither administrator nor base pushes the default, empty Picker.
        /// </summary>
        async void OnUserCellTapCommand(object param)
        {
            if (param is User user)
            {
                Picker picker = new Picker();
                switch (user.RoleForInstallation(Installation))
                {
                    case UserRole.Administrator:
                        picker = CreateAdminPicker(user);
                        break;
                    case UserRole.Base:
                        picker = CreateUserBasePicker(user);
                        break;
                }

                // The picker's OnDismiss callback does the work later, after the user chooses.
                await PopupNavigation.Instance.PushAsync(picker);

            }
        }

        /// <summary>
        /// Index 0 revokes administrator rights and index 1 deletes the user. RedLowerOptions is a
        /// flag array parallel to LowerOptions, set only for the delete entry.
        /// </summary>
        Picker CreateAdminPicker(User user)
        {
            return new Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string> { AppLocalizations.installation_settings_page_settings_menu_revoke_admin, string.Format(AppLocalizations.installation_settings_page_settings_menu_delete_user, user.FullName) },
                RedLowerOptions = new bool[] { false, true },
                OnDismiss = async (confirm, index, value) =>
                {
                    // confirm is false when the picker is cancelled, and then nothing happens.
                    if (confirm)
                    {
                        switch (index)
                        {
                            // Revoking is done by re-associating the user with every installation
                            // thermostat under the base role, so a demoted user keeps access to
                            // all of them.
                            case 0:
                                /* Revoke Admin */
                                await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_settings_menu_revoke_admin_message, user.FullName), async (bool confirmRevoke) =>
                                {
                                    if (confirmRevoke)
                                    {
                                        try
                                        {
                                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                                            /* Revoke User By Mail on Server */
                                            await RestServices.AssociateThermostat(Installation.Thermostats.ToList(), Installation, user, UserRole.Base);

                                            /* Update Local Model Object */
                                            var userModel = Installation.Users.FirstOrDefault(item => Equals(item, user));
                                            // The null-conditional call skips the local update
                                            // when the user is missing from Installation.Users,
                                            // which leaves only the server changed.
                                            userModel?.RevokeAdminForInstallation(Installation);

                                            // Only the order changes, because the list is sorted
                                            // by role. The user count is unchanged, so
                                            // UpdateInstallationData is not needed.
                                            RefreshUserList();

                                            await Hud.Instance.Dismiss();
                                        }
                                        catch (RestServicesException responseException)
                                        {
                                            await HandleApiError(responseException);
                                        }
                                        catch (MultipleCallsException responseException)
                                        {
                                            await HandleMultipleCallsApiError(responseException);
                                        }
                                    }
                                }, AppLocalizations.yes, AppLocalizations.no, UIConstants.FailureTextColor);
                                break;
                            case 1:
                                // true makes DeleteUser ask for its own confirmation, because
                                // choosing the picker option is not a confirmation.
                                await DeleteUser(user, true);
                                break;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Index 0 promotes to administrator, index 1 opens the thermostat selection page, and
        /// index 2 deletes the user. The red flag is set only for delete.
        /// </summary>
        Picker CreateUserBasePicker(User user)
        {
            return new Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string> { AppLocalizations.installation_settings_page_settings_menu_grant_admin, AppLocalizations.installation_settings_page_settings_menu_thermostat_list, string.Format(AppLocalizations.installation_settings_page_settings_menu_delete_user, user.FullName) },
                RedLowerOptions = new bool[] { false, false, true },
                OnDismiss = async (confirm, index, value) =>
                {
                    if (confirm)
                    {
                        switch (index)
                        {
                            // Promotion associates the user with every installation thermostat
                            // under the administrator role, so an administrator is never limited
                            // to a subset.
                            case 0:
                                /* Promote Administrator */
                                await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_settings_menu_grant_admin_message, user.FullName), async (bool confirmPromote) =>
                                {
                                    if (confirmPromote)
                                    {
                                        try
                                        {
                                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);

                                            /* Assign User By Mail on Server */
                                            await RestServices.AssociateThermostat(Installation.Thermostats.ToList(), Installation, user, UserRole.Administrator);

                                            /* Update Local Model Object */
                                            var userModel = Installation.Users.FirstOrDefault(item => item.Equals(user));
                                            userModel?.PromoteToAdminForInstallation(Installation);

                                            // The user moves within the list, which is sorted by
                                            // role; the count is unchanged.
                                            RefreshUserList();

                                            await Hud.Instance.Dismiss();
                                        }
                                        catch (RestServicesException responseException)
                                        {
                                            await HandleApiError(responseException);
                                        }
                                        catch (MultipleCallsException responseException)
                                        {
                                            await HandleMultipleCallsApiError(responseException);
                                        }
                                    }
                                });
                                break;
                            // Order matters: AllThermostatsList must be set before
                            // UpdateThermostatsListData, which reads its count.
                            case 1:

                                /* Configure Thermostat List For User */
                                AllThermostatsList = Installation.Thermostats;
                                var selectedThermostats = user.ThermostatsForInstallation(Installation);
                                // A new list is made from the user's thermostats, so toggling on
                                // this page does not alter the user's own collection until the
                                // done command writes it back.
                                UserInstallationSelectedThermostats = new List<Thermostat>(selectedThermostats);
                                // Kept for the confirm messages of the Users branch of the done
                                // command.
                                _userName = user.FullName;

                                UserSelected = user;
                                UpdateThermostatsListData(user);
                                // Carousel position 2 is the page the done command handles under
                                // InstallationSetupPosition.Users.
                                CarouselPosition = 2;
                                // Enabled even with an empty selection, because done with nothing
                                // selected is how a base user is removed.
                                DonePageButtonIsEnabled = true;

                                break;
                            case 2:
                                await DeleteUser(user, true);
                                break;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// The done button is enabled only when the email matches UIConstants.EmailRegEx and the
        /// user either has at least one thermostat selected or is being added as administrator. A
        /// valid email with the base role and no thermostats stays disabled, and the same email
        /// with the administrator role is enabled.
        /// </summary>
        void CheckAddUserData()
        {
            // A new Regex is built on every call, that is on each keystroke in the email field and
            // each role or thermostat change.
            var regex = new Regex(UIConstants.EmailRegEx);

            DonePageButtonIsEnabled = regex.IsMatch(NewUserEmailEntryText) && (UserInstallationSelectedThermostats.Count > 0 || !IsUserBaseRoleSelected);
        }

        /// <summary>
        /// The HUD is dismissed in both outcomes. The list and its labels are rebuilt only when
        /// UpdateInstallationUsersIfNeeded reports success, otherwise the previous list stays.
        /// </summary>
        async Task UpdateInstallationUsers()
        {
            await Hud.Instance.ShowProgress(AppLocalizations.loading);

            var success = await UpdateInstallationUsersIfNeeded(Installation, false);

            if (success)
            {
                UserList.Clear();
                // Users are ordered by descending UserRole value, as in RefreshUserList.
                Installation.Users.OrderByDescending(item => item.RoleForInstallation(Installation)).ForEach(UserList.Add);

                UpdateInstallationData();
            }

            await Hud.Instance.Dismiss();
        }

        /// <summary>
        /// With requestConfirmation the deletion runs only after the user confirms the popup;
        /// without it the deletion runs at once.
        /// </summary>
        async Task DeleteUser(User user, bool requestConfirmation)
        {
            if (requestConfirmation)
            {
                await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_settings_menu_delete_user_message, user.FullName), async (bool confirmDelete) =>
                {
                    if (confirmDelete)
                    {
                        await DeleteUser(user);
                    }
                }, AppLocalizations.generic_delete, AppLocalizations.generic_cancel, UIConstants.FailureTextColor);
            }
            else
            {
                await DeleteUser(user);
            }
        }

        /// <summary>
        /// The user is disassociated on the server from only this installation's thermostats. After
        /// success it is removed from both Installation.Users and UserList, the labels are updated
        /// and the carousel returns to the associated-thermostats page.
        /// </summary>
        async Task DeleteUser(User user)
        {
            // The HUD is shown before the try, so the success path dismisses it itself; the catch
            // blocks pass control to the error handlers.
            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress);
            try
            {
                /* Disassociate User On the Server */
                var thermostats = user.ThermostatsForInstallation(Installation);
                await RestServices.DisassociateThermostats(thermostats, user);

                /* Delete Associated User for Installation */
                Installation.Users.Remove(user);
                // Removed from UserList separately, because UserList holds its own copy of the
                // references rather than a view of Installation.Users.
                UserList.Remove(user);

                UpdateInstallationData();

                /* Go Back to AssociatedThermostats */
                CarouselPosition = InstallationSetupPosition.AssociatedThermostats;

                await Hud.Instance.Dismiss();
            }
            catch (RestServicesException responseException)
            {
                await HandleApiError(responseException);
            }
            catch (MultipleCallsException responseException)
            {
                await HandleMultipleCallsApiError(responseException);
            }
        }

        /// <summary>
        /// Rebuilds the bound list from Installation.Users, sorted by descending UserRole value.
        /// Counts and height are left to UpdateInstallationData.
        /// </summary>
        void RefreshUserList()
        {
            UserList.Clear();
            Installation.Users.OrderByDescending(item => item.RoleForInstallation(Installation)).ForEach(UserList.Add);
        }

        /// <summary>
        /// async void, so overlapping searches can finish out of order and the last to finish sets
        /// the list. The search is biased to the current map camera target.
        /// </summary>
        async void GetPlaces(string keyString)
        {
            var result = await GetPlaces(LocationMapCameraPosition.Target, keyString);

            // The type test also fails for a null result, so a failed lookup leaves the previous
            // results shown.
            if (result is List<Prediction>)
            {
                int resultCount = result.Count;
                // For example, 3 predictions give a list 3 cell heights tall. No predictions show
                // the no-result cell and collapse the list to 0.
                if (resultCount > 0)
                {
                    NoResultCellIsVisible = false;
                    PlacesListHeight = UIConstants.DefaultItemListCellHeight * resultCount;
                }
                else
                {
                    NoResultCellIsVisible = true;
                    PlacesListHeight = 0;
                }
                PlacesItemsList = result;
            }
        }

        /// <summary>
        /// Only the place's geometry location is used. A null details result leaves the map and the
        /// search layout as they were.
        /// </summary>
        async void GetPlaceDetails(Prediction place)
        {
            var result = await GetDetails(place.PlaceId);
            if (result != null)
            {
                var placeLocation = result.Geometry.Location;

                // The search layout is hidden before the new position is published, so the map
                // move is not covered by the results list.
                ShowPlacesSearchLayoutSubject.OnNext(false);
                CurrentLocationPositionSubject.OnNext(new Position(placeLocation.Latitude, placeLocation.Longitude));
            }
        }

        /// <summary>
        /// For each thermostat, it looks for a device region keyed by its MacAddress whose centre
        /// or radius no longer matches the installation, and resets monitoring for that thermostat.
        /// </summary>
        async Task UpdateGeofenceRegions()
        {
            foreach (var thermostat in Installation.Thermostats)
            {
                // The regions are copied into a new dictionary on every thermostat pass. Changes
                // to CrossGeofence.Current.Regions during an awaited reset then cannot affect the
                // loop.
                var geofenceRegions = new Dictionary<string, GeofenceCircularRegion>();

                CrossGeofence.Current.Regions.ForEach(pair =>
                {
                    geofenceRegions.Add(pair.Key, pair.Value);
                });

                foreach (var pair in geofenceRegions)
                {
                    var region = pair.Value;
                    var regionId = pair.Key;

                    // Coordinates are compared after rounding to 5 decimals, about a metre, while
                    // the radius must match exactly. For example, 45.123456 and 45.123459 both
                    // round to 45.12346 and count as equal. A null latitude or longitude compares
                    // as 0.
                    if (Math.Round(region.Longitude, 5) != Math.Round(Installation.Longitude.GetValueOrDefault(), 5) || Math.Round(region.Latitude, 5) != Math.Round(Installation.Latitude.GetValueOrDefault(), 5) || region.Radius != Convert.ToDouble(Installation.Radius))
                    {
                        // Only the region keyed by this thermostat's MacAddress triggers a reset,
                        // so changed regions for other keys are left alone.
                        if (regionId.Equals(thermostat.MacAddress))
                        {
                            await ResetGeofenceMonitoring(thermostat);
                        }
                    }
                }
            }
        }
    }
}
