/*
 * Backs a modal user-profile screen whose carousel has three positions: 0 shows the profile, 1 the
 * password form and 2 the data form. The constructor builds all the commands. The edit commands
 * copy the current User into bindable form properties and move the carousel. The done command
 * reads the carousel position and either sends a password change or saves an edited clone of
 * DataService.User. The selection setters cascade: a country fills and preselects provinces, and a
 * job fills and preselects specializations. Logout and account deletion call the REST services,
 * clear cached and in-memory user data, and make the login container the root navigation.
 */
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Libraries;
using JalnoVel.Models;
using static JalnoVel.Models.CountryProvince;
using JalnoVel.Models.Enum;
using static JalnoVel.Models.UserProfileValues;
using Gender = JalnoVel.Models.Enum.Gender;
using JalnoVel.Pages;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.PageModels.Profile;
using JalnoVel.Services.RestService;
using static JalnoVel.Services.RestService.RestServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalnoVel.PageModels.UserProfilePageModels
{
    /// <summary>
    /// Uses inherited members for navigation and state: CoreMethods, ShowConfirmPopup, the two API
    /// error handlers, OnBackPressedSubject, CarouselPosition and the OnCarouselScrolled hook.
    /// </summary>
    public class UserProfilePageModel : ModalBasePageModel
    {
        /// <summary>
        /// Every command is created once here by wrapping a lambda in TKCommand. Each is assigned
        /// through a property setter that raises a change notification, so a view already bound to
        /// the property picks up the command.
        /// </summary>
        public UserProfilePageModel(IContainer container) : base(container)
        {
            #region Commands

            EditDataButtonCommand = new TKCommand(() =>
            {
                // Seeds the data form from the displayed User. The null-conditional access lets
                // the form open with empty strings and default selections when no user has been
                // loaded.
                NameEntryText = User?.Name ?? string.Empty;
                SurnameEntryText = User?.Surname ?? string.Empty;
                EmailEntryText = User?.Email ?? string.Empty;
                PhoneNumberEntryText = User?.PhoneNumber ?? string.Empty;
                BirthDatePickerDate = User?.BirthDate;
                // The parenthesised expression is a nullable Gender, so GetValueOrDefault gives
                // the enum's default value when User is null.
                GenderSelected = (User?.Gender).GetValueOrDefault();
                AddressEntryText = User?.AddressName ?? string.Empty;
                ZipCodeEntryText = User?.AddressZipCode ?? string.Empty;
                CityEntryText = User?.AddressCity ?? string.Empty;
                // Setting SelectedCountry fills Provinces and selects its first entry, so
                // SelectedProvince is assigned afterwards to replace that default with the stored
                // province. The same order holds for job and then specialization. Those setters
                // ignore null, so a missing stored value keeps the earlier or preselected choice.
                SelectedCountry = User?.AddressCountry;
                SelectedProvince = User?.AddressStateOrProvince;
                SelectedJob = User?.Job;
                SelectedJobSpecialization = User?.JobSpecialization;

                // Position 2 is the data form. When the carousel scrolls there, OnCarouselScrolled
                // loads Jobs and Countries from CacheService.
                CarouselPosition = 2;
            });

            EditPasswordButtonCommand = new TKCommand(() =>
            {
                // Position 1 is the password form, which DonePageButtonCommand handles in its case
                // 1.
                CarouselPosition = 1;
            });

            DeleteAccountButtonCommand = new TKCommand(async () =>
            {
                // Nothing runs unless the user confirms. Yes and no labels and the failure text
                // colour are passed to the popup for this prompt.
                await ShowConfirmPopup(AppLocalizations.user_profile_page_delete_account_message, async (result) =>
                {
                    if (result)
                    {
                        try
                        {
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress, true);

                            // For every installation, all its thermostats are detached from the
                            // current user. Where that user is the only administrator, they are
                            // first detached from every other member as well.
                            foreach (var installation in DataService.Installations)
                            {
                                // check if the current user is an administrator of the installation
                                if (_user.RoleForInstallation(installation) == UserRole.Administrator)
                                {
                                    // Refreshes the installation's users before the administrators
                                    // are counted, because the count below reads
                                    // installation.Users.
                                    await UpdateInstallationUsersIfNeeded(installation, false, false);

                                    // A count of exactly one means the current user is the sole
                                    // administrator. For example, administrator A plus member B
                                    // with another role gives 1, so all thermostats are detached
                                    // from B. With two administrators the other members keep
                                    // theirs.
                                    if (installation.Users.Count(e => e.RoleForInstallation(installation) == UserRole.Administrator) == 1)
                                    {
                                        // automatically dissociate all thermostats for the other users
                                        var tasks = new List<Task>();
                                        foreach (var user in installation.Users)
                                        {
                                            // Skips the current user, matched by email, because
                                            // the call after this block detaches that user's
                                            // thermostats for every installation.
                                            if (user.Email == DataService.User.Email)
                                            {
                                                continue;
                                            }
                                            // The calls are started without awaiting and
                                            // collected, so they run concurrently and are awaited
                                            // together below.
                                            tasks.Add(RestServices.DisassociateThermostats(installation.Thermostats.ToList(), user));
                                        }
                                        // If any of these calls throws, Task.WhenAll rethrows it.
                                        // Control then jumps to the catch blocks, so the profile
                                        // deletion and the local reset below are skipped.
                                        await Task.WhenAll(tasks);
                                    }
                                }

                                // automatically dissociate all thermostats for the user being deleted
                                await RestServices.DisassociateThermostats(installation.Thermostats.ToList(), null);
                            }

                            // The device notification token is deleted before the profile itself.
                            // A failure in either call stops the sequence before any local data is
                            // reset.
                            await RestServices.DeleteNotificationTokenForCurrentDevice();
                            await RestServices.DeleteCurrentUserProfile();

                            // reset the app data
                            CacheService.ResetUserData();
                            // Local caches and in-memory data are cleared only after every server
                            // call above has succeeded.
                            DataService.Reset();

                            await Hud.Instance.Dismiss();

                            // jump to user login page
                            App.CurrentApp.RefreshLoginNavigationContainer();
                            // The login container is refreshed before it is made the root
                            // navigation, which leaves this modal and the logged-in stack behind.
                            CoreMethods.SwitchOutRootNavigation("LoginContainer");
                        }
                        catch (RestServices.RestServicesException exception)
                        {
                            // API failures go to the inherited handlers. Thermostats detached
                            // earlier in the loop stay detached, because the handlers do not
                            // reverse them.
                            await HandleApiError(exception);
                        }
                        catch (MultipleCallsException exception)
                        {
                            await HandleMultipleCallsApiError(exception);
                        }
                    }
                }, AppLocalizations.yes, AppLocalizations.no, UIConstants.FailureTextColor);
            });

            CountrySelectorCommand = new TKCommand(async () =>
            {
                // With no loaded countries no picker is shown. Countries is filled only when the
                // carousel reaches position 2.
                if (Countries == null || Countries.Count <= 0) return;

                // Builds a popup picker bound to this page model. Its items come from Countries,
                // and its selected item is two-way bound to SelectedCountry, so both that binding
                // and OnDismiss can change the selection. The setter ignores a repeat of the
                // current country.
                var countryPicker = new ModelPicker
                {
                    HeightRequest = UIConstants.DefaultEntryHeight,
                    Title = AppLocalizations.user_profile_page_country,
                    ItemDisplay = nameof(Country.Text),
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;

                        // The dismissed value is applied only when the picker was confirmed, the
                        // index is -2 and a value is present. Any other index leaves the selection
                        // as the binding set it.
                        if (index == -2 && value != null)
                        {
                            SelectedCountry = (Country)value;
                        }
                    }
                };

                // set the country list
                countryPicker.SetBinding(ModelPicker.PickerItemsSourceProperty, new Binding(nameof(Countries), source: this));

                // set the selected country
                countryPicker.SetBinding(ModelPicker.SelectedItemProperty, new Binding(nameof(SelectedCountry), BindingMode.TwoWay, source: this));

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(countryPicker);
            });

            ProvinceSelectorCommand = new TKCommand(async () =>
            {
                // Provinces is assigned only in the SelectedCountry setter, so this picker opens
                // only after a country with provinces has been chosen.
                if (Provinces == null || Provinces.Count <= 0) return;

                var provincePicker = new ModelPicker
                {
                    HeightRequest = UIConstants.DefaultEntryHeight,
                    Title = AppLocalizations.user_profile_page_address_province,
                    ItemDisplay = nameof(Province.Text),
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;

                        if (index == -2 && value != null)
                        {
                            // Goes through the SelectedProvince setter, which accepts any non-null
                            // province.
                            SelectedProvince = (Province)value;
                        }
                    }
                };

                // set the province list
                provincePicker.SetBinding(ModelPicker.PickerItemsSourceProperty, new Binding(nameof(Provinces), source: this));

                // set the selected province
                provincePicker.SetBinding(ModelPicker.SelectedItemProperty, new Binding(nameof(SelectedProvince), BindingMode.TwoWay, source: this));

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(provincePicker);
            });

            JobSelectorCommand = new TKCommand(async () =>
            {
                // Jobs is copied from CacheService each time the carousel reaches the data form,
                // so this stays empty until then.
                if (Jobs == null || Jobs.Count <= 0) return;

                var jobPicker = new ModelPicker
                {
                    HeightRequest = UIConstants.DefaultEntryHeight,
                    Title = AppLocalizations.user_profile_page_job,
                    ItemDisplay = nameof(UserType.Name),
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;

                        if (index == -2 && value != null)
                        {
                            // Selecting a different job refills JobSpecializations and preselects
                            // its first entry through the SelectedJob setter.
                            SelectedJob = (UserType)value;
                        }
                    }
                };

                // set the job list
                jobPicker.SetBinding(ModelPicker.PickerItemsSourceProperty, new Binding(nameof(Jobs), source: this));

                // set the selected job
                jobPicker.SetBinding(ModelPicker.SelectedItemProperty, new Binding(nameof(SelectedJob), BindingMode.TwoWay, source: this));

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(jobPicker);
            });

            JobSpecializationSelectorCommand = new TKCommand(async () =>
            {
                // JobSpecializations is set only by the SelectedJob setter and is an empty list
                // when the job has no subtypes. In that case the picker is not shown.
                if (JobSpecializations == null || JobSpecializations.Count <= 0) return;

                var jobSpecializationPicker = new ModelPicker
                {
                    HeightRequest = UIConstants.DefaultEntryHeight,
                    Title = AppLocalizations.user_profile_page_job_specialization,
                    ItemDisplay = nameof(UserSubType.Name),
                    OnDismiss = (confirm, index, value) =>
                    {
                        if (!confirm) return;

                        if (index == -2 && value != null)
                        {
                            SelectedJobSpecialization = (UserSubType)value;
                        }
                    }
                };

                // set the job specialization list
                jobSpecializationPicker.SetBinding(ModelPicker.PickerItemsSourceProperty, new Binding(nameof(JobSpecializations), source: this));

                // set the selected job specialization
                jobSpecializationPicker.SetBinding(ModelPicker.SelectedItemProperty, new Binding(nameof(SelectedJobSpecialization), BindingMode.TwoWay, source: this));

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(jobSpecializationPicker);
            });

            LogoutButtonCommand = new TKCommand(async () =>
            {
                // Runs only on confirmation. This prompt uses the popup's default buttons, unlike
                // the delete prompt.
                await ShowConfirmPopup(AppLocalizations.user_profile_page_logout_message, async result =>
                {
                    if (result)
                    {
                        // App-wide haptic feedback is switched off at the start of logout and is
                        // not turned back on in this method.
                        App.HapticFeedbackEnabled = false;

                        // The progress indicator is shown before the try, so only the server calls
                        // and the resets inside it reach the error handlers.
                        await Hud.Instance.ShowProgress(AppLocalizations.loading, true);
                        try
                        {
                            await RestServices.DeleteNotificationTokenForCurrentDevice();
                            // The token is read from CacheService before ResetUserData clears the
                            // cache, so the revoke call still has it.
                            await RestServices.RevokeToken(CacheService.UserJwtToken);

                            CacheService.ResetUserData();
                            DataService.Reset();

                            // Publishes the InstallationsPageOnBack message with this page model
                            // as sender, after the data services have been reset.
                            MessagingCenter.Send(this, UIConstants.InstallationsPageOnBack);

                            ResetServiceNotDemo();

                            await Hud.Instance.Dismiss();

                            App.CurrentApp.RefreshLoginNavigationContainer();

                            CoreMethods.SwitchOutRootNavigation("LoginContainer");
                        }
                        catch (RestServices.RestServicesException exception)
                        {
                            await HandleApiError(exception);
                        }
                        catch (MultipleCallsException exception)
                        {
                            await HandleMultipleCallsApiError(exception);
                        }
                    }
                });
            });

            ClosePageButtonCommand = new TKCommand(async () =>
            {
                // Pops this modal page model with both flags set to true, the same call the
                // back-press subscription below makes.
                await CoreMethods.PopPageModel(true, true);
            });

            // Routes the hardware back press through the same pop as the close button, so both
            // leave the page the same way.
            OnBackPressedSubject.Subscribe(async _ =>
            {
                await CoreMethods.PopPageModel(true, true);
            });

            PreviousPageButtonCommand = new TKCommand(() =>
            {
                // Returns to the profile view without clearing the form or password fields.
                // EditDataButtonCommand reseeds the data fields the next time it runs.
                CarouselPosition = 0;
            });

            DonePageButtonCommand = new TKCommand(async () =>
            {
                // The visible carousel page decides which save runs. At position 0 neither case
                // matches and nothing happens.
                switch (CarouselPosition)
                {
                    // cahnge password case
                    case 1:
                        try
                        {
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress, true);

                            // The password fields are cleared and the carousel returns to 0 only
                            // when this request succeeds. On failure the entered text stays for
                            // another attempt.
                            await RestServices.ChangePassword(CurrentPasswordText, NewPasswordText);

                            CurrentPasswordText = "";
                            NewPasswordText = "";

                            await Hud.Instance.Dismiss();

                            CarouselPosition = 0;
                        }
                        catch (RestServices.RestServicesException exception)
                        {
                            await HandleApiError(exception);
                        }
                        catch (MultipleCallsException exception)
                        {
                            await HandleMultipleCallsApiError(exception);
                        }
                        break;

                    // change data case
                    case 2:
                        // The user object is built outside the try, so an exception from
                        // CreateUserFromData does not reach the handlers below.
                        User user = CreateUserFromData();

                        try
                        {
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_operation_in_progress, true);
                            await RestServices.SaveCurrentUserProfile(user);

                            // The local copies are replaced only after the server has accepted the
                            // profile. User is reassigned so that bindings on the profile view
                            // refresh from the saved data.
                            DataService.User = user;
                            User = DataService.User;

                            await Hud.Instance.Dismiss();

                            CarouselPosition = 0;
                        }
                        catch (RestServices.RestServicesException exception)
                        {
                            await HandleApiError(exception);
                        }
                        catch (MultipleCallsException exception)
                        {
                            await HandleMultipleCallsApiError(exception);
                        }
                        break;
                }
            });
            #endregion
        }

        /// <summary>
        /// Each time the page appears it returns to the profile view and reloads User from
        /// DataService. When DataService.User is null, the previous User and button visibility are
        /// kept.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // set the initial carousel position
            CarouselPosition = 0;

            if (DataService.User != null)
            {
                User = DataService.User;

                // The password edit button is shown only when the loaded user's CanChangePassword
                // is true.
                EditPasswordButtonIsVisible = User.CanChangePassword;
            }
        }

        protected override void OnCarouselScrolled(int position)
        {
            base.OnCarouselScrolled(position);

            // Only position 2 loads data, so the job and country lists are refreshed from
            // CacheService each time the data form is shown.
            switch (position)
            {
                case 2:
                    // Copies into new lists, so the bound properties receive a new reference and
                    // the cached collections are not changed through this page.
                    Jobs = new List<UserType>(CacheService.UserProfileValues.UserTypes);
                    Countries = new List<Country>(CacheService.Countries);
                    break;

                default:
                    break;
            }
        }

        #region Methods
        /// <summary>
        /// Builds the profile to save by cloning DataService.User, so fields not on the form are
        /// carried over, then overwrites the editable fields from the form state.
        /// </summary>
        private User CreateUserFromData()
        {
            // DataService.User must be non-null here, since Clone is called on it directly.
            User user = DataService.User.Clone();

            user.Name = NameEntryText;
            user.Surname = SurnameEntryText;
            user.Email = EmailEntryText;
            user.PhoneNumber = PhoneNumberEntryText;
            // The picker's date is marked as UTC without shifting its clock value. Midnight on a
            // chosen day stays midnight, and only Kind becomes Utc. A cleared picker sends
            // default(DateTime).
            user.BirthDate = BirthDatePickerDate.HasValue ? DateTime.SpecifyKind(BirthDatePickerDate.Value, DateTimeKind.Utc) : default(DateTime);
            user.Gender = GenderSelected;
            user.AddressName = AddressEntryText;
            user.AddressZipCode = ZipCodeEntryText;
            // Null selections are copied as null here, because this assignment bypasses the
            // property setters that ignore null.
            user.AddressStateOrProvince = SelectedProvince;
            user.AddressCity = CityEntryText;
            user.AddressCountry = SelectedCountry;
            user.Job = SelectedJob;
            user.JobSpecialization = SelectedJobSpecialization;

            return user;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The delete command also reads this backing field directly when it checks the user's role
        /// in each installation.
        /// </summary>
        private User _user;
        public User User
        {
            get => _user;
            set { _user = value; RaisePropertyChanged(); }
        }

        private string _currentPasswordText;
        public string CurrentPasswordText
        {
            get => _currentPasswordText;
            set { _currentPasswordText = value; RaisePropertyChanged(); }
        }

        private string _newPasswordText;
        public string NewPasswordText
        {
            get => _newPasswordText;
            set { _newPasswordText = value; RaisePropertyChanged(); }
        }

        private string _nameEntryText;
        public string NameEntryText
        {
            get => _nameEntryText;
            set { _nameEntryText = value; RaisePropertyChanged(); }
        }

        private string _surnameEntryText;
        public string SurnameEntryText
        {
            get => _surnameEntryText;
            set { _surnameEntryText = value; RaisePropertyChanged(); }
        }

        private string _emailEntryText;
        public string EmailEntryText
        {
            get => _emailEntryText;
            set { _emailEntryText = value; RaisePropertyChanged(); }
        }

        private string _phoneNumberEntryText;
        public string PhoneNumberEntryText
        {
            get => _phoneNumberEntryText;
            set { _phoneNumberEntryText = value; RaisePropertyChanged(); }
        }

        private DateTime? _birthDatePickerDate;
        public DateTime? BirthDatePickerDate
        {
            get => _birthDatePickerDate;
            set
            {
                _birthDatePickerDate = value;
                RaisePropertyChanged();
            }
        }

        private Gender _genderSelected;
        public Gender GenderSelected
        {
            get => _genderSelected;
            set
            {
                _genderSelected = value;
                RaisePropertyChanged();
            }
        }

        private string _countryEntryTextEntryText;
        public string CountryEntryText
        {
            get => _countryEntryTextEntryText;
            set { _countryEntryTextEntryText = value; RaisePropertyChanged(); }
        }

        private string _addressEntryText;
        public string AddressEntryText
        {
            get => _addressEntryText;
            set { _addressEntryText = value; RaisePropertyChanged(); }
        }

        private string _zipCodeEntryText;
        public string ZipCodeEntryText
        {
            get => _zipCodeEntryText;
            set { _zipCodeEntryText = value; RaisePropertyChanged(); }
        }

        private List<Country> _countries;
        public List<Country> Countries
        {
            get => _countries;
            set
            {
                _countries = value;
                RaisePropertyChanged();
            }
        }

        private Country _selectedCountry;
        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                // Ignores null and the country already selected, so re-binding the same value does
                // not reset the province choice.
                if (value != null && value != _selectedCountry)
                {
                    _selectedCountry = value;

                    // A country with provinces preselects the first one; with provinces P1 and P2,
                    // SelectedProvince ends at P1. Without provinces the backing field is cleared
                    // directly, because the SelectedProvince setter ignores null.
                    if (_selectedCountry.Provinces?.Count > 0)
                    {
                        // populate the provinces
                        Provinces = _selectedCountry.Provinces;

                        // select the first province
                        SelectedProvince = Provinces[0];
                    }
                    else
                    {
                        _selectedProvince = null;
                        RaisePropertyChanged(nameof(SelectedProvince));
                    }

                    // Raised last, after the province notifications, once the country and its
                    // dependent values are all in place.
                    RaisePropertyChanged();
                }
            }
        }

        private List<Province> _provinces;
        public List<Province> Provinces
        {
            get => _provinces;
            set
            {
                _provinces = value;
                RaisePropertyChanged();
            }
        }

        private Province _selectedProvince;
        public Province SelectedProvince
        {
            get => _selectedProvince;
            set
            {
                // Null is ignored, so a null here keeps the current province. Only the
                // SelectedCountry setter clears it, by writing the backing field.
                if (value != null)
                {
                    _selectedProvince = value;
                    RaisePropertyChanged();
                }
            }
        }

        private string _cityEntryText;
        public string CityEntryText
        {
            get => _cityEntryText;
            set { _cityEntryText = value; RaisePropertyChanged(); }
        }

        private List<UserType> _jobs;
        public List<UserType> Jobs
        {
            get { return _jobs; }
            set
            {
                _jobs = value;
                RaisePropertyChanged();
            }
        }

        private UserType _selectedJob;
        public UserType SelectedJob
        {
            get { return _selectedJob; }
            set
            {
                // Ignores null and the job already selected, so the current specialization is kept
                // when the same job is set again.
                if (value != null && value != _selectedJob)
                {
                    // The ?? below gives an empty list when the job has no SubTypes, so the Count
                    // check never sees null. With subtypes S1 and S2, S1 is preselected.
                    _selectedJob = value;

                    // set the current job specializations list
                    JobSpecializations = _selectedJob?.SubTypes ?? new List<UserSubType>();

                    // select the first specialization
                    if (JobSpecializations.Count > 0)
                    {
                        SelectedJobSpecialization = JobSpecializations[0];
                    }
                    else
                    {
                        // The backing field is written directly because the
                        // SelectedJobSpecialization setter ignores null. The notification is then
                        // raised by name.
                        _selectedJobSpecialization = null;
                        RaisePropertyChanged(nameof(SelectedJobSpecialization));
                    }

                    RaisePropertyChanged();
                }
            }
        }

        private List<UserSubType> _jobSpecializations;
        public List<UserSubType> JobSpecializations
        {
            get { return _jobSpecializations; }
            set
            {
                _jobSpecializations = value;
                RaisePropertyChanged();
            }
        }

        private UserSubType _selectedJobSpecialization;
        public UserSubType SelectedJobSpecialization
        {
            get { return _selectedJobSpecialization; }
            set
            {
                // Null is ignored, so only the SelectedJob setter can clear the specialization.
                if (value != null)
                {
                    _selectedJobSpecialization = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _editPasswordButtonIsVisible;
        /// <summary>
        /// Set in ViewIsAppearing from the loaded user's CanChangePassword.
        /// </summary>
        public bool EditPasswordButtonIsVisible
        {
            get => _editPasswordButtonIsVisible;
            set { _editPasswordButtonIsVisible = value; RaisePropertyChanged(); }
        }
        #endregion

        #region Commands
        private ICommand _countrySelectorCommand;
        /// <summary>
        /// Each command property raises a change notification on set. All of them are assigned
        /// once, in the constructor.
        /// </summary>
        public ICommand CountrySelectorCommand
        {
            get { return _countrySelectorCommand; }
            set
            {
                _countrySelectorCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _provinceSelectorCommand;
        public ICommand ProvinceSelectorCommand
        {
            get { return _provinceSelectorCommand; }
            set
            {
                _provinceSelectorCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _jobSelectorCommand;
        public ICommand JobSelectorCommand
        {
            get { return _jobSelectorCommand; }
            set
            {
                _jobSelectorCommand = value;
                RaisePropertyChanged();
            }
        }
        private ICommand _jobSpecializationSelectorCommand;
        public ICommand JobSpecializationSelectorCommand
        {
            get { return _jobSpecializationSelectorCommand; }
            set
            {
                _jobSpecializationSelectorCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _editDataButtonCommand;
        public ICommand EditDataButtonCommand
        {
            get { return _editDataButtonCommand; }
            set
            {
                _editDataButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _editPasswordButtonCommand;
        public ICommand EditPasswordButtonCommand
        {
            get { return _editPasswordButtonCommand; }
            set
            {
                _editPasswordButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _deleteAccountButtonCommand;
        public ICommand DeleteAccountButtonCommand
        {
            get { return _deleteAccountButtonCommand; }
            set
            {
                _deleteAccountButtonCommand = value;
                RaisePropertyChanged();
            }
        }

        private ICommand _logoutButtonCommand;
        public ICommand LogoutButtonCommand
        {
            get { return _logoutButtonCommand; }
            set
            {
                _logoutButtonCommand = value;
                RaisePropertyChanged();
            }
        }
        #endregion
    }
}
