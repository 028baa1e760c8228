namespace JalnoVel.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JalnoVel.Helpers.Extensions;
    using Models.Enum;
    using Newtonsoft.Json;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// User.
    /// </summary>
    public class User
    {
        private const string InstallerRole = "installer";
        private EditProfile _editProfile = new EditProfile();
        private CurrentUser _currentUser = new CurrentUser();
        private List<Installation> _installations;

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get => _currentUser.Id;
            set => _currentUser.Id = value;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get => _editProfile?.FirstName;
            set => _editProfile.FirstName = value;
        }

        /// <summary>
        /// Gets or sets the surname.
        /// </summary>
        /// <value>The surname.</value>
        public string Surname
        {
            get => _editProfile?.LastName;
            set => _editProfile.LastName = value;
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        public string Email
        {
            get => _editProfile?.Email;
            set => _editProfile.Email = value;
        }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>The phone number.</value>
        public string PhoneNumber
        {
            get => _editProfile.Mobile;
            set => _editProfile.Mobile = value;
        }

        /// <summary>
        /// Gets or sets the birth date.
        /// </summary>
        /// <value>The birth date.</value>
        public DateTime? BirthDate
        {
            get => _editProfile.BirthDate;
            set => _editProfile.BirthDate = value;
        }

        /// <summary>
        /// Gets or sets the gender.
        /// </summary>
        /// <value>The gender.</value>
        public Gender? Gender { get; set; }

        /// <summary>
        /// Gets or sets the name of the address.
        /// </summary>
        /// <value>The name of the address.</value>
        public string AddressName
        {
            get => _editProfile.Address;
            set => _editProfile.Address = value;
        }

        /// <summary>
        /// Gets or sets the address zip code.
        /// </summary>
        /// <value>The address zip code.</value>
        public string AddressZipCode
        {
            get => _editProfile.ZipCode;
            set => _editProfile.ZipCode = value;
        }

        /// <summary>
        /// Gets or sets the address city.
        /// </summary>
        /// <value>The address city.</value>
        public string AddressCity
        {
            get => _editProfile.City;
            set => _editProfile.City = value;
        }

        /// <summary>
        /// Gets or sets the address country.
        /// </summary>
        /// <value>The address country.</value>
        public CountryProvince.Country AddressCountry { get; set; }

        /// <summary>
        /// Gets or sets the address state or province.
        /// </summary>
        /// <value>The address state or province.</value>
        public CountryProvince.Province AddressStateOrProvince { get; set; }

        /// <summary>
        /// Gets or sets the job.
        /// </summary>
        /// <value>The job.</value>
        public UserProfileValues.UserType Job { get; set; }

        /// <summary>
        /// Gets the job description.
        /// </summary>
        /// <value>The job description.</value>
        public string JobDescription => Job?.Name ?? "";

        /// <summary>
        /// Gets or sets the job specialization.
        /// </summary>
        /// <value>The job specialization.</value>
        public UserProfileValues.UserSubType JobSpecialization { get; set; }

        /// <summary>
        /// Gets the job specialization description.
        /// </summary>
        /// <value>The job specialization description.</value>
        public string JobSpecializationDescription => JobSpecialization?.Name ?? "";

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="User"/> can change password.
        /// </summary>
        /// <value><c>true</c> if can change password; otherwise, <c>false</c>.</value>
        public bool CanChangePassword
        {
            get => _currentUser.CanChangePassword;
            set => _currentUser.CanChangePassword = value;
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(Surname)) { return Email; }
                return Name + " " + Surname;
            }
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address =>
            AddressName + ", " + AddressZipCode + " - " + AddressCity + " (" + AddressStateOrProvince?.Text + ") " + AddressCountry?.Text;

        /// <summary>
        /// Gets or sets the installations.
        /// </summary>
        /// <value>The installations.</value>
        public List<Installation> Installations
        {
            get => _installations;
            set => _installations = value;
        }

        /// <summary>
        /// Current user
        /// </summary>
        public class CurrentUser : BaseModel
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            [JsonProperty("id")]
            public int Id { get; set; }

            /// <summary>
            /// Gets or sets the username.
            /// </summary>
            /// <value>The username.</value>
            [JsonProperty("username")]
            public string Username { get; set; }

            /// <summary>
            /// Gets or sets the last login.
            /// </summary>
            /// <value>The last login.</value>
            [JsonProperty("lastLogin")]
            public DateTime? LastLogin { get; set; }

            /// <summary>
            /// Gets or sets the roles.
            /// </summary>
            /// <value>The roles.</value>
            [JsonProperty("roles")]
            public Dictionary<string, string> Roles { get; set; }

            /// <summary>
            /// Gets or sets the iot device to installation.
            /// </summary>
            /// <value>The iot device to installation.</value>
            [JsonProperty("iotDeviceToInstallation")]
            public Dictionary<string, string> IotDeviceToInstallation { get; set; }

            /// <summary>
            /// Gets or sets the user privilege level.
            /// </summary>
            /// <value>The user privilege level.</value>
            [JsonProperty("userPrivilegeLevel")]
            public int? UserPrivilegeLevel { get; set; }

            /// <summary>
            /// Gets or sets the name of the user privilege level.
            /// </summary>
            /// <value>The name of the user privilege level.</value>
            [JsonProperty("userPrivilegeLevelName")]
            public string UserPrivilegeLevelName { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="T:JalnoVel.Models.User.CurrentUser"/> can change password.
            /// </summary>
            /// <value><c>true</c> if can change password; otherwise, <c>false</c>.</value>
            [JsonProperty("canChangePassword")]
            public bool CanChangePassword { get; set; }
        }

        /// <summary>
        /// Edit profile.
        /// </summary>
        public class EditProfile : BaseModel
        {
            /// <summary>
            /// Gets or sets the first name.
            /// </summary>
            /// <value>The first name.</value>
            [JsonProperty("firstName", NullValueHandling = NullValueHandling.Ignore)]
            public string FirstName { get; set; }

            /// <summary>
            /// Gets or sets the last name.
            /// </summary>
            /// <value>The last name.</value>
            [JsonProperty("lastName", NullValueHandling = NullValueHandling.Ignore)]
            public string LastName { get; set; }

            /// <summary>
            /// Gets or sets the gender.
            /// </summary>
            /// <value>The gender.</value>
            [JsonProperty("gender", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue Gender { get; set; }

            /// <summary>
            /// Gets or sets the birth date.
            /// </summary>
            /// <value>The birth date.</value>
            [JsonProperty("birthDate", NullValueHandling = NullValueHandling.Ignore)]
            public DateTime? BirthDate { get; set; }

            /// <summary>
            /// Gets or sets the address.
            /// </summary>
            /// <value>The address.</value>
            [JsonProperty("address", NullValueHandling = NullValueHandling.Ignore)]
            public string Address { get; set; }

            /// <summary>
            /// Gets or sets the zip code.
            /// </summary>
            /// <value>The zip code.</value>
            [JsonProperty("zipCode", NullValueHandling = NullValueHandling.Ignore)]
            public string ZipCode { get; set; }

            /// <summary>
            /// Gets or sets the city.
            /// </summary>
            /// <value>The city.</value>
            [JsonProperty("city", NullValueHandling = NullValueHandling.Ignore)]
            public string City { get; set; }

            /// <summary>
            /// Gets or sets the country.
            /// </summary>
            /// <value>The country.</value>
            [JsonProperty("country", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue Country { get; set; }

            /// <summary>
            /// Gets or sets the state or province.
            /// </summary>
            /// <value>The state or province.</value>
            [JsonProperty("stateOrProvince", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue StateOrProvince { get; set; }

            /// <summary>
            /// Gets or sets the email.
            /// </summary>
            /// <value>The email.</value>
            [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
            public string Email { get; set; }

            /// <summary>
            /// Gets or sets the mobile.
            /// </summary>
            /// <value>The mobile.</value>
            [JsonProperty("mobile", NullValueHandling = NullValueHandling.Ignore)]
            public string Mobile { get; set; }

            /// <summary>
            /// Gets or sets the role.
            /// </summary>
            /// <value>The role.</value>
            [JsonProperty("role", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue Role { get; set; }

            /// <summary>
            /// Gets or sets the vat.
            /// </summary>
            /// <value>The vat.</value>
            [JsonProperty("vat", NullValueHandling = NullValueHandling.Ignore)]
            public string Vat { get; set; }

            /// <summary>
            /// Gets or sets the fiscal code.
            /// </summary>
            /// <value>The fiscal code.</value>
            [JsonProperty("fiscalCode", NullValueHandling = NullValueHandling.Ignore)]
            public string FiscalCode { get; set; }

            /// <summary>
            /// Gets or sets the name of the company.
            /// </summary>
            /// <value>The name of the company.</value>
            [JsonProperty("companyName", NullValueHandling = NullValueHandling.Ignore)]
            public string CompanyName { get; set; }

            /// <summary>
            /// Gets or sets the company address.
            /// </summary>
            /// <value>The company address.</value>
            [JsonProperty("companyAddress", NullValueHandling = NullValueHandling.Ignore)]
            public string CompanyAddress { get; set; }

            /// <summary>
            /// Gets or sets the company zip code.
            /// </summary>
            /// <value>The company zip code.</value>
            [JsonProperty("companyZipCode", NullValueHandling = NullValueHandling.Ignore)]
            public string CompanyZipCode { get; set; }

            /// <summary>
            /// Gets or sets the company city.
            /// </summary>
            /// <value>The company city.</value>
            [JsonProperty("companyCity", NullValueHandling = NullValueHandling.Ignore)]
            public string CompanyCity { get; set; }

            /// <summary>
            /// Gets or sets the company country.
            /// </summary>
            /// <value>The company country.</value>
            [JsonProperty("companyCountry", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue CompanyCountry { get; set; }

            /// <summary>
            /// Gets or sets the state or province of the company.
            /// </summary>
            /// <value>The state or province of the company.</value>
            [JsonProperty("companyStateOrProvince", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue CompanyStateOrProvince { get; set; }

            /// <summary>
            /// Gets or sets the company phone number.
            /// </summary>
            /// <value>The company phone number.</value>
            [JsonProperty("companyTelephone", NullValueHandling = NullValueHandling.Ignore)]
            public string CompanyTelephone { get; set; }

            /// <summary>
            /// Gets or sets the type of the user.
            /// </summary>
            /// <value>The type of the user.</value>
            [JsonProperty("userType", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue UserType { get; set; }

            /// <summary>
            /// Gets or sets the type of the user sub.
            /// </summary>
            /// <value>The type of the user sub.</value>
            [JsonProperty("userSubType", NullValueHandling = NullValueHandling.Ignore)]
            public EditProfileInnerValue UserSubType { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="EditProfile"/> news letter.
            /// </summary>
            /// <value><c>true</c> if news letter; otherwise, <c>false</c>.</value>
            [JsonIgnore]
            public bool NewsLetter { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="EditProfile"/> privacy1.
            /// </summary>
            /// <value><c>true</c> if privacy1; otherwise, <c>false</c>.</value>
            [JsonIgnore]
            public bool Privacy1 { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="EditProfile"/> privacy2.
            /// </summary>
            /// <value><c>true</c> if privacy2; otherwise, <c>false</c>.</value>
            [JsonIgnore]
            public bool Privacy2 { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="EditProfile"/> privacy3.
            /// </summary>
            /// <value><c>true</c> if privacy3; otherwise, <c>false</c>.</value>
            [JsonIgnore]
            public bool Privacy3 { get; set; }
        }

        /// <summary>
        /// Edit profile inner value.
        /// </summary>
        public class EditProfileInnerValue : BaseModel
        {
            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            /// <value>The value.</value>
            [JsonProperty("value")]
            public long Value { get; set; }
        }

        /// <summary>
        /// Associated user.
        /// </summary>
        public class AssociatedUser : BaseModel
        {
            [JsonIgnore]
            private List<Thermostat.AssociatedThermostat> _thermoices;

            /// <summary>
            /// Gets or sets the name of the user.
            /// </summary>
            /// <value>The name of the user.</value>
            [JsonProperty("username")]
            public string UserName { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            [JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the surname.
            /// </summary>
            /// <value>The surname.</value>
            [JsonProperty("surname")]
            public string Surname { get; set; }

            /// <summary>
            /// Gets or sets the thermoice user datas.
            /// </summary>
            /// <value>The thermoI ce user datas.</value>
            [JsonProperty("thermoICEs")]
            public Dictionary<string, ThermoICEUserData> ThermoIceUserDatas { get; set; }

            /// <summary>
            /// Gets or sets the thermoices.
            /// </summary>
            /// <value>The thermoices.</value>
            [JsonIgnore]
            public List<Thermostat.AssociatedThermostat> ThermoIces
            {
                get
                {
                    if (_thermoices == null)
                    {
                        _thermoices = new List<Thermostat.AssociatedThermostat>();
                        var thermoICEUserDatas = ThermoIceUserDatas;
                        if (thermoICEUserDatas == null) { return _thermoices; }
                        thermoICEUserDatas.ForEach(item =>
                        {
                            _thermoices.Add(
                                new Thermostat.AssociatedThermostat
                                {
                                    MacAddress = item.Key,
                                    Role = (item.Value.Role != null ? item.Value.Role : "") == JalnoVel.Helpers.Extensions.EnumExtensions<UserRole>.GetEnumValueString(UserRole.Base) ? UserRole.Base : UserRole.Administrator,
                                });
                        });
                    }

                    return _thermoices;
                }

                set => _thermoices = value;
            }

            /// <summary>
            /// Gets the role.
            /// </summary>
            /// <value>The role.</value>
            public UserRole Role
            {
                get
                {
                    var role = UserRole.Administrator;
                    foreach (var thermoIce in ThermoIces)
                    {
                        if (thermoIce.Role == UserRole.Base) { role = UserRole.Base; break; }
                    }

                    return role;
                }
            }
        }

        /// <summary>
        /// Thermostat user data.
        /// </summary>
        public class ThermoICEUserData
        {
            /// <summary>
            /// Gets or sets the role.
            /// </summary>
            /// <value>The role.</value>
            public string Role { get; set; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        public User()
        {
            _editProfile = new EditProfile();
            _currentUser = new CurrentUser();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="currentUser">Current user.</param>
        /// <param name="editProfile">Edit profile.</param>
        /// <param name="installationsWithDevices">Installations.</param>
        /// <param name="countries">Countries.</param>
        /// <param name="userProfileValues">User profile values.</param>
        public User(CurrentUser currentUser, EditProfile editProfile, List<Installation> installationsWithDevices, List<CountryProvince.Country> countries, UserProfileValues userProfileValues)
        {
            if (currentUser == null) { throw new ArgumentException("CurrentUser è null"); }
            if (editProfile == null) { throw new ArgumentException("EditProfile è null"); }
            if (installationsWithDevices == null) { throw new ArgumentException("La lista di impianti è null"); }
            _currentUser = currentUser;
            _editProfile = editProfile;
            installationsWithDevices.Sort((i1, i2) => string.CompareOrdinal(i1.Name, i2.Name));
            Installations = installationsWithDevices;

            foreach (var installation in Installations)
            {
                var isAdmin = false;
                if (installation.Thermostats.Count > 0)
                {
                    foreach (var thermostat in installation.Thermostats)
                    {
                        thermostat.Installation = installation;
                        foreach (var role in currentUser.Roles)
                        {
                            if (role.Key.Equals(thermostat.MacAddress))
                            {
                                isAdmin = EnumExtensions<UserRole>.GetEnumValueString(UserRole.Administrator) == role.Value || role.Value.Equals(InstallerRole);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var role in currentUser.Roles)
                    {
                        currentUser.IotDeviceToInstallation.TryGetValue(role.Key, out var iotDeviceInstallation);
                        if (iotDeviceInstallation != null && iotDeviceInstallation.Equals(installation.Name))
                        {
                            isAdmin = EnumExtensions<UserRole>.GetEnumValueString(UserRole.Administrator) == role.Value || role.Value.Equals(InstallerRole);
                            break;
                        }
                    }
                }

                installation.CurrentUserIsAdministrator = isAdmin;
            }

            UpdateValuesWithEditProfileValues(countries, userProfileValues);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">associatedUser</exception>
        /// <param name="associatedUser">Associated user.</param>
        /// <param name="installation">Installation.</param>
        public User(AssociatedUser associatedUser, Installation installation)
        {
            if (associatedUser == null) { throw new ArgumentNullException("associatedUser"); }

            _editProfile = new EditProfile();
            _currentUser = new CurrentUser();

            Name = associatedUser.Name;
            Surname = associatedUser.Surname;
            Email = associatedUser.UserName;
            var installationClone = installation.Clone();
            installationClone.CurrentUserIsAdministrator = associatedUser.Role == UserRole.Administrator;
            installationClone.Thermostats.Clear();
            associatedUser.ThermoIces.ForEach(simpleThermostat =>
            {
                var thermostat = installation.Thermostats.FirstOrDefault(item => item.MacAddress.Equals(simpleThermostat.MacAddress));
                if (thermostat != null)
                {
                    installationClone.Thermostats.Add(thermostat);
                }
            });

            Installations = new List<Installation> { installationClone };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">
        /// installation
        /// or
        /// thermostats
        /// </exception>
        /// <param name="name">Name.</param>
        /// <param name="role">Role.</param>
        /// <param name="installation">Installation.</param>
        /// <param name="thermostats">Thermostats.</param>
        public User(string name, UserRole role, Installation installation, List<Thermostat> thermostats)
        {
            if (installation == null) { throw new ArgumentNullException("installation"); }
            if (thermostats == null) { throw new ArgumentNullException("thermostats"); }

            _editProfile = new EditProfile();
            _currentUser = new CurrentUser();

            Name = name;
            var installationClone = installation.Clone();
            installationClone.CurrentUserIsAdministrator = role == UserRole.Administrator;
            installationClone.Thermostats.Clear();
            thermostats.ForEach(simpleThermostat =>
            {
                var thermostat = installation.Thermostats.FirstOrDefault(item => item.MacAddress.Equals(simpleThermostat.MacAddress));
                if (thermostat != null)
                {
                    installationClone.Thermostats.Add(thermostat);
                }
            });
            Installations = new List<Installation> { installationClone };
        }

        /// <summary>
        /// Gets the state of the thermostat search.
        /// </summary>
        /// <returns>The thermostat search state.</returns>
        /// <param name="thermostatToFind">Thermostat to find.</param>
        public Thermostat.SearchState GetThermostatSearchState(Thermostat thermostatToFind)
        {
            if (string.IsNullOrEmpty(thermostatToFind.Installation.Name))
            {
                return Thermostat.SearchState.NoInstallation;
            }

            var foundInstallation = Installations.Find(installation =>
                installation.Name.Equals(thermostatToFind.Installation.Name));
            if (foundInstallation == null)
            {
                return Thermostat.SearchState.NotAllowed;
            }

            var thermostatsList = foundInstallation.Thermostats.ToList();
            var foundThermostat =
                thermostatsList.Find(thermostat => thermostat.Name.Equals(thermostatToFind.Name));
            return foundThermostat == null ? Thermostat.SearchState.Hidden : Thermostat.SearchState.AlreadyAssociated;
        }

        /// <summary>
        /// Gets the role for installation.
        /// </summary>
        /// <returns>The role for installation.</returns>
        /// <param name="installation">Installation.</param>
        /// <exception cref="T:System.ArgumentNullException">installation</exception>
        public UserRole RoleForInstallation(Installation installation)
        {
            if (installation == null) { throw new ArgumentNullException("installation"); }

            var userInstallation = Installations.FirstOrDefault(item => item.Equals(installation));
            if (userInstallation != null) { return userInstallation.CurrentUserIsAdministrator ? UserRole.Administrator : UserRole.Base; }
            return UserRole.Base;
        }

        /// <summary>
        /// Gets the thermostats for installation.
        /// </summary>
        /// <returns>The thermostats for installation.</returns>
        /// <param name="installation">Installation.</param>
        /// <exception cref="T:System.ArgumentNullException">installation</exception>
        public List<Thermostat> ThermostatsForInstallation(Installation installation)
        {
            if (installation == null) { throw new ArgumentNullException("installation"); }

            var thermostats = new List<Thermostat>();
            Installations?.ForEach(item =>
            {
                if (item.Equals(installation))
                {
                    item.Thermostats.ForEach(thermostats.Add);
                }
            });

            return thermostats;
        }

        /// <summary>
        /// Promotes to admin for installation.
        /// </summary>
        /// <param name="installation">Installation.</param>
        /// <exception cref="T:System.ArgumentNullException">installation</exception>
        public void PromoteToAdminForInstallation(Installation installation)
        {
            if (installation == null) { throw new ArgumentNullException("installation"); }

            var userInstallation = Installations.FirstOrDefault(item => item.Equals(installation));
            if (userInstallation != null)
            {
                userInstallation.CurrentUserIsAdministrator = true;
                userInstallation.Thermostats = installation.Thermostats;
            }
        }

        /// <summary>
        /// Revokes the admin for installation.
        /// </summary>
        /// <param name="installation">Installation.</param>
        /// <exception cref="T:System.ArgumentNullException">installation</exception>
        public void RevokeAdminForInstallation(Installation installation)
        {
            if (installation == null) { throw new ArgumentNullException("installation"); }

            var userInstallation = Installations.FirstOrDefault(item => item.Equals(installation));
            if (userInstallation != null)
            {
                userInstallation.CurrentUserIsAdministrator = false;
            }
        }

        /// <summary>
        /// Gets the edit profile.
        /// </summary>
        /// <returns>The edit profile.</returns>
        public EditProfile GetEditProfile()
        {
            _editProfile.Gender = new EditProfileInnerValue()
            {
                Value = int.Parse(EnumExtensions<Gender>.GetEnumValueString(Gender.GetValueOrDefault()))
            };

            if (AddressCountry != null)
            {
                _editProfile.Country = new EditProfileInnerValue()
                {
                    Value = int.Parse(AddressCountry?.Value ?? "0")
                };
            }

            _editProfile.StateOrProvince = null;
            if (AddressStateOrProvince != null)
            {
                _editProfile.StateOrProvince = new EditProfileInnerValue()
                {
                    Value = int.Parse(AddressStateOrProvince?.Value ?? "0")
                };
            }

            if (Job != null)
            {
                _editProfile.UserType = new EditProfileInnerValue()
                {
                    Value = Job?.Id ?? 0
                };
            }

            _editProfile.UserSubType = null;
            if (JobSpecialization != null)
            {
                _editProfile.UserSubType = new EditProfileInnerValue()
                {
                    Value = JobSpecialization?.Id ?? 0
                };
            }

            return _editProfile;
        }

        /// <summary>
        /// Sets the edit profile.
        /// </summary>
        /// <param name="editProfile">Edit profile.</param>
        /// <param name="countries">Countries.</param>
        /// <param name="userProfileValues">User profile values.</param>
        public void SetEditProfile(EditProfile editProfile, List<CountryProvince.Country> countries, UserProfileValues userProfileValues)
        {
            _editProfile = editProfile;
            UpdateValuesWithEditProfileValues(countries, userProfileValues);
        }

        /// <summary>
        /// Clones a User
        /// </summary>
        /// <returns>A copy with its own profile values, so editing it leaves this User as it is</returns>
        public User Clone()
        {
            var user = (User)MemberwiseClone();
            user._editProfile = JsonConvert.DeserializeObject<EditProfile>(JsonConvert.SerializeObject(_editProfile));
            return user;
        }

        /// <summary>
        /// Determines whether this instance has only one thermostat.
        /// </summary>
        /// <returns><c>true</c> if this instance has only one thermostat; otherwise, <c>false</c>.</returns>
        public bool HasOnlyOneThermostat()
        {
            var thermoIceInstallations = Installations.Where(installation => installation.Thermostats.Count > 0).ToList();

            return thermoIceInstallations.Count == 1 && thermoIceInstallations[0].Thermostats?.Count == 1;
        }

        /// <summary>
        /// Gets the I thermo ice installations.
        /// </summary>
        /// <returns>The I thermo ice installations.</returns>
        public List<Installation> GetThermoICEInstallations()
        {
            return Installations.Where(installation => installation.IsThermoICEInstallation()).ToList();
        }

        /// <summary>
        /// Updates the values with edit profile values.
        /// </summary>
        /// <param name="countries">Countries.</param>
        /// <param name="userProfileValues">User profile values.</param>
        private void UpdateValuesWithEditProfileValues(List<CountryProvince.Country> countries, UserProfileValues userProfileValues)
        {
            if (_editProfile.Gender != null)
            {
                Gender = _editProfile.Gender.Value == int.Parse(EnumExtensions<Models.Enum.Gender>.GetEnumValueString(Models.Enum.Gender.Male)) ? Models.Enum.Gender.Male : Models.Enum.Gender.Female;
            }

            if (countries != null)
            {
                if (_editProfile.Country != null)
                {
                    foreach (var country in countries)
                    {
                        if (int.Parse(country.Value) == _editProfile.Country.Value)
                        {
                            AddressCountry = country;
                            if (_editProfile.StateOrProvince != null)
                            {
                                foreach (var provincia in country.Provinces)
                                {
                                    if (int.Parse(provincia.Value) == _editProfile.StateOrProvince.Value)
                                    {
                                        AddressStateOrProvince = provincia;
                                        break;
                                    }
                                }
                            }

                            break;
                        }
                    }
                }
            }

            if (userProfileValues != null)
            {
                if (_editProfile.UserType != null)
                {
                    foreach (var userType in userProfileValues.UserTypes)
                    {
                        if (userType.Id == _editProfile.UserType.Value)
                        {
                            Job = userType;
                            break;
                        }
                    }
                }

                if (_editProfile.UserSubType != null)
                {
                    foreach (var userSubType in userProfileValues.UserSubTypes)
                    {
                        if (userSubType.Id == _editProfile.UserSubType.Value)
                        {
                            JobSpecialization = userSubType;
                            break;
                        }
                    }
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is User otherUser)
            {
                return
                    Name == otherUser.Name &&
                    Surname == otherUser.Surname &&
                    Email == otherUser.Email &&
                    PhoneNumber == otherUser.PhoneNumber &&
                    BirthDate == otherUser.BirthDate &&
                    Gender == otherUser.Gender &&
                    Address == otherUser.Address &&
                    Job == otherUser.Job &&
                    JobSpecialization == otherUser.JobSpecialization;
            }

            return false;
        }
    }
}
