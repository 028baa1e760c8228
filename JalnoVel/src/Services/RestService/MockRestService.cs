/*
 * Fakes the backend REST client: every call answers locally with generated or fixed data instead
 * of sending requests, and most write operations finish without doing anything. GetUser builds one
 * installation holding three thermostats and three users, and keeps the current user in a field.
 * GetThermostat fills the thermostat it is given with random configuration and weekly timetables,
 * then returns that same object. Several methods read and write the injected cache service
 * (temperature unit, language, token, installation id), so they need a non-null cache. A single
 * boolean field carries the geofencing state between the enable, disable and query calls, and
 * async methods without awaits complete synchronously.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Faker;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Resources;
using JalnoVel.Services.CacheService;
using Plugin.DeviceInfo;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static JalnoVel.Models.Thermostat;

namespace JalnoVel.Services.RestService
{
	/// <summary>
	/// REST service Mock
	/// </summary>
	public class MockRestService : IRestServices
	{
		/// <summary>
		/// server communication timeout
		/// </summary>
		protected const int defaultTimeout = 60;

		/// <summary>
		/// Service Client
		/// </summary>
		protected readonly HttpClient _client;

		/// <summary>
		/// Cache service
		/// </summary>
		protected readonly ICacheService CacheService;


        /// <summary>
        /// Backing field for Environment; the constructor sets it to Production.
        /// </summary>
        private ServerParamsHelper.ServerEnvironment _environment;
        /// <summary>
        /// Plain pass-through property with no validation or change notification. The base URL is
        /// recomputed from it on every read, so switching the environment affects every URL built
        /// afterwards.
        /// </summary>
        public ServerParamsHelper.ServerEnvironment Environment
        {
            get { return _environment; }
            set
            {
                _environment = value;
            }
        }

        /// <summary>
        /// Expression-bodied, so it is evaluated on each access rather than cached. It always
        /// requests the https scheme for the current Environment.
        /// </summary>
        protected string _baseUrl => ServerParamsHelper.BackendBaseUrl(Environment, "https");

		/// <summary>
		/// Current user
		/// </summary>
		private User _user;

		/// <summary>
		/// Initializes a new instance of the <see cref="MockRestService"/> class.
		/// </summary>
		public MockRestService(ICacheService cache = null)
		{
			// May be null because the parameter is optional. GetUser, RevokeToken,
			// GetCurrentLanguageSetting and GetEnabledSmartphonesForGeofencing dereference it and
			// then throw NullReferenceException.
			CacheService = cache;

			// The client timeout is 60 seconds, converted from defaultTimeout through
			// TimeSpan.FromSeconds.
			_client = new HttpClient
			{

				Timeout = TimeSpan.FromSeconds(defaultTimeout)
			};

            // Assigned through the property, so the backing field and the derived base URL start
            // at Production.
            Environment = ServerParamsHelper.ServerEnvironment.Production;
		}

        public string GetLoginWebViewUrl() 
        {
            // The path is appended with no separator, so the URL is well formed only when the base
            // URL ends with a slash.
            return _baseUrl + "api/v1/identity/login?type=thermoice-app";
        }

        public async Task RevokeToken(string jwtToken)
        {
            // Only the cached token is cleared, whatever jwtToken holds; later reads of
            // UserJwtToken return null.
            CacheService.UserJwtToken = null;
        }

        public async Task<bool> AutoLogin()
        {
            // Waits 1500 ms before answering, so callers see a real asynchronous pause before the
            // result arrives.
            await Task.Delay(1500);

            // Always false, whatever the cache holds.
            return false;
        }

		/// <summary>
		/// Get default configuration parameters
		/// </summary>
		/// <returns>Default configuration parameters</returns>
		public async Task<ThermoICEConfigParameters> GetThermoICEConfigParameters()
		{
			// A fresh object is built on each call, and Timetables is its only filled member: a 2
			// by 7 grid of period arrays indexed by season and weekday. Every other member keeps
			// its default value.
			ThermoICEConfigParameters defaultConfigParameters = new ThermoICEConfigParameters();
			defaultConfigParameters.Timetables = new ThermoICECronoPeriod[2, 7][];

            for (int season = 0; season < 2; season++)
            {
                for (int dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
                {
                    // The random count sets the day's layout. The array gets one slot fewer than
                    // this count, and the hours are spaced by 23 divided by it. For example, 5
                    // gives four periods starting at hours 0, 4, 8 and 12.
                    var totalNumberOfCronoPeriod = RandomNumber.Next(2, 10);
                    defaultConfigParameters.Timetables[season, dayOfWeek] = new ThermoICECronoPeriod[totalNumberOfCronoPeriod - 1];

                    // Integer division truncates the step: 23 / 5 is 4, and 23 / 2 is 11.
                    var hoursStep = 23 / totalNumberOfCronoPeriod;

                    for (int numberOfCronoPeriod = 0; numberOfCronoPeriod < totalNumberOfCronoPeriod - 1; numberOfCronoPeriod++)
                    {
                        // Periods start on the hour (M = 0) at multiples of hoursStep. They are
                        // therefore in ascending order, and the last one always begins before hour
                        // 23.
                        var cronoPeriod = new ThermoICECronoPeriod() { H = numberOfCronoPeriod * hoursStep, M = 0 };

                        // A coin flip decides what the period holds. A 0 gives a numeric
                        // temperature; anything else gives an upper-cased ThermoIceMode name, so T
                        // carries either a float or a string.
                        var a = RandomNumber.Next(0, 2);

                        if (a.Equals(0)) cronoPeriod.T = (float)RandomNumber.Next(15, 30);
                        else cronoPeriod.T = ((ThermoIceMode)RandomNumber.Next(1, 5)).ToString().ToUpper();

                        defaultConfigParameters.Timetables[season, dayOfWeek][numberOfCronoPeriod] = cronoPeriod;
                    }
                }
            }

            return defaultConfigParameters;
		}

		/// <summary>
		/// Get a user profile from server
		/// </summary>
		/// <param name="countries"></param>
		/// <param name="userProfileValues"></param>
		/// <returns>User profile</returns>
		public async Task<User> GetUser(List<CountryProvince.Country> countries, UserProfileValues userProfileValues)
		{
			// All three thermostats and all three users share this one installation object by
			// reference. It is also placed in the current user's Installations, so an edit made
			// through any of them is visible through the others.
			var installation = new Installation
			{
				Name = AppLocalizations.mock_hall_installation + " " + Faker.Name.First(),
				CurrentUserIsAdministrator = true
			};

			// There are exactly three names, indexed by the loop counter below, so the loop bound
			// of 3 must match this array's length.
			var thermostatsName = new[] { AppLocalizations.mock_kitchen_thermostat, AppLocalizations.mock_guest_room_thermostat, AppLocalizations.mock_living_room_thermostat };

			var thermostats = new ObservableCollection<Thermostat>();

            for (int i = 0; i < 3; i++)
            {
                // The range comes from UIConstants: Celsius limits when the cached unit is
                // Celsius, Fahrenheit limits otherwise. Half a degree is then added, so a draw of
                // 20 becomes 20.5.
                var temperature = ((float)Faker.RandomNumber.Next(CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit, CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit)) + 0.5f;
                // This range does not depend on the unit; a draw of 18 gives 18.5.
                float setpoint = ((RandomNumber.Next(15, 25)) + 0.5f);

                // Humidity is a fraction, not a percentage: a draw of 45 becomes 0.45. Likewise, a
                // humidity setpoint draw of 60 becomes 0.60, which turns the humidifier on against
                // 0.45 and leaves both devices off when the values are equal.
                float humidity = ((RandomNumber.Next(1, 99))) / 100.0f;
                float humiditySetpoint = ((RandomNumber.Next(50, 70))) / 100.0f;

                // Heating is chosen when the room is at or below the setpoint: 17.5 against 18.5
                // gives Heat, while 20.5 against 18.5 gives Cool. heatOn and coolOn can each be
                // true only for their matching mode, so both are never on together.
                var heatCool = temperature <= setpoint ? CoolHeatMode.Heat : CoolHeatMode.Cool;
                bool heatOn = heatCool == CoolHeatMode.Heat && RandomNumber.Next(0, 1) == 0;
                bool coolOn = heatCool == CoolHeatMode.Cool && RandomNumber.Next(0, 1) == 0;
                // Manual mode is set when the draw exceeds 75, and manual mode keeps
                // IsSetpointForced false further down.
                bool manualMode = RandomNumber.Next(0, 100) > 75;

                // Each thermostat gets a new random DeviceIdentifier. Its MacAddress differs only
                // by the trailing loop index (a0, a1, a2), and the users below refer to
                // thermostats by these strings. The top-level Setpoint is a separate random
                // integer from the channel's Setpoint feedback, so the two can disagree. Nested
                // initializers such as Temperature = { Feedback = temperature } set Feedback on an
                // object the channel must already hold; they do not create that object.
                var thermostat = new Thermostat
                {
                    DeviceIdentifier = Guid.NewGuid().ToString(),
                    Name = thermostatsName[i],
                    Setpoint = RandomNumber.Next(15, 30),
                    Installation = installation,
                    MacAddress = "f4:0f:24:3a:c3:a" + i,
                    TemperatureSensorWiFiSensorChannel = new TemperatureSensorWiFiSensorChannel
                    {
                        Temperature = { Feedback = temperature },
                    },
                    RemoteValveControllerWiFiActuatorChannel = new RemoteValveControllerWiFiActuatorChannel
                    {
                        HeatOnOff = { Feedback = heatOn },
                        HeatAperture = { Feedback = heatOn ? RandomNumber.Next(0, 100) : 0 },
                        CoolOnOff = { Feedback = coolOn },
                        CoolAperture = { Feedback = coolOn ? RandomNumber.Next(0, 100) : 0 }
                    },
                    HumiditySensorWiFiSensorChannel = new HumiditySensorWiFiSensorChannel
                    {
                        Humidity = { Feedback = humidity }
                    },
                    RemoteHumidityControllerWiFiActuatorChannel = new RemoteHumidityControllerWiFiActuatorChannel
                    {
                        HumidifierOnOff = { Feedback = humiditySetpoint > humidity },
                        DehumidifierOnOff = { Feedback = humiditySetpoint < humidity }
                    },
                    ThermoIceWiFiActuatorChannel = new ThermoICEWiFiActuatorChannel
                    {
                        Setpoint = { Feedback = setpoint },
                        CurrentSetpoint = { Feedback = setpoint },
                        HvacCurrentMode = { Feedback = (HvacMode)RandomNumber.Next(1, 4) },
                        SetpointMode = { Feedback = (SetpointMode)RandomNumber.Next(1, 2) },
                        CurrentHeatCool = { Feedback = heatCool },
                        IsThermostatInManualMode = { Feedback = manualMode },
                        IsSetpointForced = { Feedback = !manualMode && RandomNumber.Next(0, 1) == 0 },
                        ThermalComfortReached = { Feedback = RandomNumber.Next(0, 1) == 0 }
                    },
                    CurrentStateInfo = new StateInfo
                    {
                        Name = thermostatsName[i],
                        DeviceName = thermostatsName[i],
                        OnlineSince = DateTime.Now.AddDays(-20),
                        Uptime = DateTime.Now.AddDays(-2).Millisecond,
                        IsConnected = true,
                        LastConnectionState = "connected",

                        DesiredAllVersion = "1.0",
                        ReportedAllVersion = "1.0",
                        WLanIp = "192.168.1.24",
                        PublicIp = "10.543.555.111",
                        SwComponents = new SwComponentList
                        {
                            Firmware = new SwComponentItem
                            {
                                Version = "1.0"
                            },
                            WiFiModuleFirmware = new SwComponentItem
                            {
                                Version = "1.0"
                            },
                            DisplayModuleFirmware = new SwComponentItem
                            {
                                Version = "1.0"
                            }
                        }
                    }
                };

                // The add order fixes the indexes used below: thermostats[0], [1] and [2] match
                // the three names in thermostatsName.
                thermostats.Add(thermostat);
            }



            // Attached only after all three thermostats are added, so the installation receives
            // the complete collection.
            installation.Thermostats = thermostats;

            // Stored in the field as well as returned, so each call builds a new installation and
            // replaces the previous user.
            _user = new User
            {
                Id = RandomNumber.Next(),
                Name = Faker.Name.First(),
                Surname = Faker.Name.Last(),
                Email = Faker.Internet.Email(),
                PhoneNumber = Faker.Phone.Number(),
                BirthDate = DateTime.Now,
                Gender = Gender.Male,
                AddressName = Faker.Address.StreetAddress(),
                AddressZipCode = Faker.Address.ZipCode(),
                AddressCity = Faker.Address.City(),
                CanChangePassword = RandomNumber.Next(0, 2) == 0,
            };

            // Base users are built from an AssociatedUser plus the shared installation. The object
            // initializer sets Id after that constructor has run.
            var firstBaseUser = new User(new User.AssociatedUser
            {
                UserName = Faker.Internet.UserName(),
                Name = Faker.Name.First(),
                Surname = Faker.Name.Last(),
                ThermoIces = new List<Thermostat.AssociatedThermostat> {
                    new Thermostat.AssociatedThermostat {
                        // The association is by MAC address string, copied from the thermostats
                        // built above, so each base user is linked to all three thermostats with
                        // the Base role.
                        MacAddress = thermostats[0].MacAddress,
                        Role = UserRole.Base,
            },
                    new Thermostat.AssociatedThermostat {
                        MacAddress = thermostats[1].MacAddress,
                        Role = UserRole.Base
                    },
                    new Thermostat.AssociatedThermostat {
                        MacAddress = thermostats[2].MacAddress,
                        Role = UserRole.Base
                    }
                }
            }, installation)
            {
                Id = RandomNumber.Next()
            };

            // Same shape as the first base user, but with its own fake names and Id.
            var secondBaseUser = new User(new User.AssociatedUser
            {
                UserName = Faker.Internet.UserName(),
                Name = Faker.Name.First(),
                Surname = Faker.Name.Last(),
                ThermoIces = new List<Thermostat.AssociatedThermostat> {
                    new Thermostat.AssociatedThermostat {
                        MacAddress = thermostats[0].MacAddress,
                        Role = UserRole.Base
                    },
                    new Thermostat.AssociatedThermostat {
                        MacAddress = thermostats[1].MacAddress,
                        Role = UserRole.Base
                    },
                    new Thermostat.AssociatedThermostat {
                        MacAddress = thermostats[2].MacAddress,
                        Role = UserRole.Base
                    }
                }
            }, installation)
            {
                Id = RandomNumber.Next()
            };

            // The current user comes first, followed by the two base users;
            // GetUsersForInstallation later copies this collection.
            installation.Users = new ObservableCollection<User>() {
            _user,
            firstBaseUser,
            secondBaseUser
    };

            // Closes the link from user back to installation, so code holding the returned user
            // can reach the installation, its thermostats and the other users.
            _user.Installations = new List<Installation>()
            {
                installation
            };

            return _user;
        }

		/// <summary>
		/// Save the current use profile to server
		/// </summary>
		/// <param name="user">The user to save</param>
		public async Task<User> SaveCurrentUserProfile(User user)
		{
            // Returns the same instance it was given, unchanged.
            return user;
		}

		/// <summary>
		/// Change the password of the current user
		/// </summary>
		public async Task ChangePassword(string actualPassword, string newPassword)
		{
		}

		/// <summary>
		/// Delete the profile
		/// </summary>
		public async Task DeleteCurrentUserProfile()
		{
		}

		/// <summary>
		/// Get the current user language Settings
		/// </summary>
		public async Task<string> GetCurrentLanguageSetting()
		{
            // Reads the cached language and converts it with ToString. SetCurrentLanguageSetting
            // below stores nothing, so the result reflects only what the cache holds.
            return CacheService.Language.ToString();
		}

		/// <summary>
		/// Save the current UI language Settings
		/// </summary>
		public async Task SetCurrentLanguageSetting(string languageIdentifier)
		{
			
		}

		/// <summary>
		/// Save the installation settings
		/// </summary>
		/// <param name="installation">The installation to save it settings</param>
		public async Task SaveInstallationSettings(Installation installation)
		{
		}

		/// <summary>
		/// Get users for a installation from server
		/// </summary>
		/// <param name="installation"></param>
		/// <returns>List of users</returns>
		public async Task<List<User>> GetUsersForInstallation(Installation installation)
		{
			// ToList copies into a new list, so adding to or removing from the result leaves
			// installation.Users untouched. A null Users collection makes ToList throw
			// ArgumentNullException.
			return installation.Users.ToList();
		}

        /// <summary>
        /// Return a thermostat with his parameters
        /// </summary>
        /// <param name="thermostat">The thermostat to get the parameters</param>
        /// <param name="getThermostatInfos">Which params need to be get</param>
        /// <returns></returns>
        public async Task<Thermostat> GetThermostat(Thermostat thermostat, GetThermostatInfos getThermostatInfos)
        {
            // This is the same reference, not a copy: every change below is made to the caller's
            // thermostat, which is also the object returned.
            var newThermostat = thermostat;

            var configParameters = new ThermoICEConfigParameters();
            // Produces multiples of 5: a draw of 4 gives 20, and a hysteresis draw of 1 gives 5.
            configParameters.HumidityThreshold = RandomNumber.Next(4, 17) * 5;
            configParameters.HumidityThresholdHysteresis = RandomNumber.Next(1, 5) * 5;
            configParameters.LockSettings = (LockSettingsValue)RandomNumber.Next(0, 3);
            configParameters.HotelMode = RandomNumber.Next(0, 2) == 0;
            // Tenths are produced by scaling integers: 5 becomes 0.5 for the delta, and -50
            // becomes -5.0 for the temperature adjustment.
            configParameters.HotelSetpointMaxDelta = ((float)RandomNumber.Next(5, 51)) * 0.1f;
            configParameters.TemperatureAdjustValue = ((float)RandomNumber.Next(-50, 51)) * 0.1f;
            configParameters.Thermoregulation = (ThermoregulationAlgorithm)RandomNumber.Next(0, 4);
            // Heat and Cool receive independent draws. Bandwidth moves in half steps (a draw of 2
            // gives 1.0), and OnOffHysteresis in tenths (1 gives 0.1).
            configParameters.AlgoParams = new AlgoParamsData
            {
                Heat = new AlgoParams
                {
                    Algo = (ControlAlgoritm)RandomNumber.Next(0, 2),
                    OnOffHysteresis = ((float)RandomNumber.Next(1, 21)) * 0.1f,
                    Bandwidth = ((float)RandomNumber.Next(2, 21)) * 0.5f,
                    IntegrationTime = RandomNumber.Next(0, 251),
                    CycleTime = RandomNumber.Next(0, 251)
                },
                Cool = new AlgoParams
                {
                    Algo = (ControlAlgoritm)RandomNumber.Next(0, 2),
                    OnOffHysteresis = ((float)RandomNumber.Next(1, 21)) * 0.1f,
                    Bandwidth = ((float)RandomNumber.Next(2, 21)) * 0.5f,
                    IntegrationTime = RandomNumber.Next(0, 251),
                    CycleTime = RandomNumber.Next(0, 251)
                }
            };
            configParameters.EnablePreactivation = RandomNumber.Next(0, 2) == 0;
            configParameters.HumidityAdjustValue = RandomNumber.Next(-10, 10);
            configParameters.HumidityRegulation = (HumidityRegulationMode)RandomNumber.Next(0, 3);
            // The unit letter is drawn independently of the cached temperature unit used in
            // GetUser, so the two can differ.
            configParameters.TemperatureUnit = RandomNumber.Next(0, 2) == 0 ? "C" : "F";
            // Tens only: a draw of 3 gives 30. The auxiliary sensor weight below uses the same
            // scaling.
            configParameters.Backlight = RandomNumber.Next(3, 11) * 10;
            configParameters.DisplayOffInStandby = RandomNumber.Next(0, 2) == 0;
            configParameters.AlternateDisplay = RandomNumber.Next(0, 2) == 0;
            configParameters.Buzzer = RandomNumber.Next(0, 2) == 0;
            configParameters.Proximity = RandomNumber.Next(0, 2) == 0;
            configParameters.AuxTemperatureSensor = (AuxTemperatureSensorFunction)RandomNumber.Next(0, 4);
            configParameters.AuxTemperatureSensorWeigth = RandomNumber.Next(1, 11) * 10;
            configParameters.FloorTemperatureAlarmValue = RandomNumber.Next(15, 101);
            // Only the outer 2 by 7 grid is created here; each cell stays null until the loop
            // below fills it.
            configParameters.Timetables = new ThermoICECronoPeriod[2, 7][];
            // Must run before the loop, which writes through thermostat.ConfigParameters. Because
            // thermostat and newThermostat are the same object, that path leads to the grid just
            // created.
            newThermostat.ConfigParameters = configParameters;

            // Season, Weekday, Period
            for (int season = 0; season < 2; season++)
            {
                for (int dayOfWeek = 0; dayOfWeek < 7; dayOfWeek++)
                {
                    // Same layout as in GetThermoICEConfigParameters, with a narrower count range.
                    // A draw of 3 yields two periods, at hours 0 and 7 (23 / 3 = 7).
                    var totalNumberOfCronoPeriod = RandomNumber.Next(2, 6);
                    thermostat.ConfigParameters.Timetables[season, dayOfWeek] = new ThermoICECronoPeriod[totalNumberOfCronoPeriod - 1];

                    var hoursStep = 23 / totalNumberOfCronoPeriod;

                    for (int numberOfCronoPeriod = 0; numberOfCronoPeriod < totalNumberOfCronoPeriod - 1; numberOfCronoPeriod++)
                    {
                        var cronoPeriod = new ThermoICECronoPeriod() { H = numberOfCronoPeriod * hoursStep, M = 0 };

                        // A 0 gives a numeric temperature; anything else gives an upper-cased
                        // ThermoIceMode name, as in the default parameters.
                        var a = RandomNumber.Next(0, 2);

                        if (a.Equals(0)) cronoPeriod.T = (float)RandomNumber.Next(15, 30);
                        else cronoPeriod.T = ((ThermoIceMode)RandomNumber.Next(1, 5)).ToString().ToUpper();

                        thermostat.ConfigParameters.Timetables[season, dayOfWeek][numberOfCronoPeriod] = cronoPeriod;
                    }
                }
            }

            // One draw either sets both season dates or leaves both null, so a configuration never
            // has only one of them.
            bool isAutomaticSeasonChangeEnabled = RandomNumber.Next(0, 2) == 0;
            thermostat.ServerConfigs = new ThermoICEServerConfig()
            {
                SummerStartDate = isAutomaticSeasonChangeEnabled ? "14-04" : null,
                WinterStartDate = isAutomaticSeasonChangeEnabled ? "14-10" : null
            };

            // Marked connected on every call before the same input object is returned.
            thermostat.IsConnected = true;

            return thermostat;
        }


        /// <summary>
        /// Save thermostat configuration parameters
        /// </summary>
        /// <param name="thermostat">thermostat to save</param>
        /// <param name="configParameters">configuration parameters to save</param>

        public async Task SaveThermoStatConfigParameters(Thermostat thermostat, ThermoICEConfigParameters configParameters)
        {
        }

        public async Task SaveThermostatServerConfig(Thermostat thermostat, ThermoICEServerConfig serverConfig)
        {
		}

        public async Task SetTimeParamsToThermostat(Thermostat thermostat, TimeParams timeParams)
        {
        }

        /// <summary>
        /// Completes at once and leaves the thermostat untouched, even when a new name is passed;
        /// only the overload taking usersAndRoles applies the name.
        /// </summary>
        public async Task AssociateThermostat(Thermostat thermostat, Installation installation, string newNameOfThermostat = null)
        {
        }

        public async Task AssociateThermostat(Thermostat thermostat, Installation installation, Dictionary<User, UserRole> usersAndRoles, string newNameOfThermostat = null)
        {
            // The rename runs inside a thread-pool task and is awaited, so the new name is set by
            // the time the call completes. A null or empty name keeps the current one.
            await Task.Run(() => 
            { 
                if (!string.IsNullOrEmpty(newNameOfThermostat))
                    thermostat.Name = newNameOfThermostat;
            });
        }

        public async Task AssociateThermostat(List<Thermostat> thermostat, Installation installation, User user, UserRole userRole)
        {
        }

        /// <summary>
        /// The disassociation and deletion methods below complete at once without changing any
        /// thermostat, user or installation.
        /// </summary>
        public async Task DisassociateThermostat(Thermostat thermostat)
        {
        }

        public async Task DisassociateThermostat(Thermostat thermostat, User user)
        {
        }

        public async Task DisassociateThermostats(List<Thermostat> thermostats, User user = null)
        {
        }

        public async Task DeleteThermostatFromInstallation(Thermostat thermostat, User currentUser)
        {
        }

        public async Task DeleteThermostatsFromInstallation(List<Thermostat> thermostats, User currentUser)
        {
        }

        public async Task DeleteInstallationForCurrentUser(Installation installation)
        {
        }

        public async Task DeleteUserFromInstallation(Installation installation, User user)
        {
        }

        public async Task ChangeThermostatName(Thermostat thermostat, string name)
        {
        }

        public async Task CallThermostatCommand(Thermostat thermostat, ThermoIceChannel channel, string command, params object[] values) 
        { 
        }

        public async Task CallThermostatsCommand(List<Thermostat> thermostats, ThermoIceChannel channel, string command, params object[] values)
        {
        }

        public async Task ChangeThermostatProperty(Thermostat thermostat, ThermoIceChannel channel, string property, object value)
        {
        }

        public async Task ChangeThermostatsProperty(List<Thermostat> thermostats, ThermoIceChannel channel, string property, object value)
        {
        }

        public async Task SaveNotificationTokenForCurrentDevice(string token, User user)
        {
        }

        public async Task DeleteNotificationTokenForCurrentDevice()
        {
        }

        public async Task<List<CountryProvince.Country>> GetCountryAndProvince()
        {
            // A fixed list is built anew on each call: two countries, the first with three
            // provinces and the second with a single placeholder province.
            return
            new List<CountryProvince.Country>()
            {
                new CountryProvince.Country()
                {
                    Value = "100000002",
                    DataCountry ="IT",
                    Text = "ITALIA",
                    Provinces = new List<CountryProvince.Province>() {
                        new CountryProvince.Province {DataProvince = "AG", Text = "Agrigento" , Value = "100000704"},
                        new CountryProvince.Province {DataProvince = "AL", Text= "Alessandria", Value = "100000705"},
                        new CountryProvince.Province {DataProvince = "AN", Text = "Ancona", Value = "100000706"}
                    }
                },
                new CountryProvince.Country()
                {
                    Value = "100000011",
                    DataCountry ="KZ",
                    Text = "KAZAKISTAN",
                    Provinces = new List<CountryProvince.Province>() {
                        new CountryProvince.Province {DataProvince = ".", Text = "." , Value = "100002238"}
                    }
                }
              };
        }

        public async Task<UserProfileValues> GetUserProfileValues()
        {
            // Static lookup values in which each sub-type's Type holds the Id of its parent user
            // type. For example, the sub-type with Id 425960006 belongs to type 425960001.
            var profileValues = new UserProfileValues()
            {
                UserTypes = new List<UserProfileValues.UserType>()
                {
                    new UserProfileValues.UserType()
                    {
                        Id = 425960000,
                        Name = "Punto vendita"
                    },
                    new UserProfileValues.UserType()
                    {
                        Id = 425960001,
                        Name = "Installatore"
                    }
                },
                UserSubTypes = new List<UserProfileValues.UserSubType>()
                {
                    new UserProfileValues.UserSubType()
                    {
                        Id = 425960000,
                        Name = "Punto vendita",
                        Type = 425960000
                    },
                    new UserProfileValues.UserSubType()
                    {
                        Id = 425960001,
                        Name = "Rivenditore",
                        Type = 425960000
                    },
                    new UserProfileValues.UserSubType()
                    {
                        Id = 425960006,
                        Name = "Installatore",
                        Type = 425960001
                    },
                },
                Genders = new List<UserProfileValues.Gender>()
                {
                    new UserProfileValues.Gender()
                    {
                        Id = 543210000,
                        Name = "Male"
                    },
                    new UserProfileValues.Gender()
                    {
                        Id = 543210001,
                        Name = "Female"
                    },
                },
                CompanyRoles = new List<UserProfileValues.CompanyRole>()
                {
                    new UserProfileValues.CompanyRole()
                    {
                        Id = 425960003,
                        Name = "Purchaser"
                    },
                    new UserProfileValues.CompanyRole()
                    {
                        Id = 425960022,
                        Name = "Agent"
                    },
                }

            };

            // Called after all the lists are filled, so it sees the complete set of user types and
            // sub-types.
            profileValues.PrepareUserTypesAndSubTypes();

            return profileValues;
        }

        public async Task<List<TelemetryValue>> GetTelemetryValues(Thermostat thermostat, TelemetryTerm term, TelemetryAggregationType aggregationType, DateTime referenceDateTime)
        {
            var data = new List<TelemetryValue>();

            // One value is produced per timestamp that TelemetryUtils.GetDateTimeList returns for
            // the aggregation type, so the result matches it in count and order.
            var dateTimes = Helpers.TelemetryUtils.GetDateTimeList(aggregationType);

            dateTimes.ForEach(timestamp => {
                float value = 0;
                // Only the three listed terms get a random value; any other term leaves value at 0
                // for every timestamp.
                switch (term) 
                {
                    case TelemetryTerm.Temperature:
                        // Integer draws are stored as floats, so every value is a whole number.
                        value = Faker.RandomNumber.Next(10, 40);
                        break;
                    case TelemetryTerm.Humidity:
                        value = Faker.RandomNumber.Next(50, 80);
                        break;
                    case TelemetryTerm.Ignitions:
                        value = Faker.RandomNumber.Next(5, 20);
                        break;
                }

                var t = new TelemetryValue
                {
                    Timestamp = timestamp,
                    Value = value
                };
                data.Add(t);
            });
            
            return data;
        }

        /// <summary>
        /// Returns a fixed IANA zone name for any coordinates.
        /// </summary>
        public async Task<string> GetTimeZoneForCoordinates(double latitude, double longitude) =>
            "Europe/Rome";

        public async Task RequestFirmwareUpdateForThermostat(Thermostat thermostat) { }

        public async Task RequestFirmwareUpdateForThermostats(List<Thermostat> thermostats) { }

        /// <summary>
        /// Creates a new status object per call, always reported as completed at 100 percent, with
        /// today's date at midnight.
        /// </summary>
        public async Task<FirmwareUpdateStatus> GetFirmwareUpdateStatusForThermostat(Thermostat thermostat) =>
            new FirmwareUpdateStatus()
            {
                Message = "",
                LastUpdate = DateTime.Today,
                Status = FirmwareUpdateStatusType.Completed,
                Percent = 100
            };


        public async Task<Dictionary<Thermostat, FirmwareUpdateStatus>> GetFirmwareUpdateStatusForThermostats(List<Thermostat> thermostats)
        {
            // A single instance is shared as the value for every thermostat, so changing the
            // status read for one thermostat changes it for all of them.
            var fwStatus = new FirmwareUpdateStatus()
            {
                Message = "",
                LastUpdate = DateTime.Today,
                Status = FirmwareUpdateStatusType.Completed,
                Percent = 100
            };

            var result = new Dictionary<Thermostat, FirmwareUpdateStatus>();
            // Dictionary.Add throws ArgumentException if the list holds the same thermostat twice
            // under Thermostat's equality, and a null list throws when enumerated.
            foreach (var thermostat in thermostats) {
                result.Add(thermostat, fwStatus);
            }

            return result;
        }

        /// <summary>
        /// A single flag shared by all the geofencing methods. It starts true, so the first query
        /// reports the current device as enabled.
        /// </summary>
        bool _currentDeviceIsEnabledForGeofencing = true;

        public async Task<List<LocalizedSmartphone>> GetEnabledSmartphonesForGeofencing(Thermostat thermostat)
        {
            var result = new List<LocalizedSmartphone>();
            // Creates an installation id on first use and stores it in the cache, so later calls
            // and other readers of the cache reuse the same value.
            if (string.IsNullOrEmpty(CacheService.InstallationUuid))
            {
                string guidString = System.Guid.NewGuid().ToString();
                CacheService.InstallationUuid = guidString;
            }

			// When the flag is cleared the result is empty. Otherwise it holds exactly one entry
			// for this device, named from its manufacturer and model and placed in the IN_HOME
			// state.
			if (_currentDeviceIsEnabledForGeofencing)
            {
                result.Add(new LocalizedSmartphone(CacheService.InstallationUuid, CrossDeviceInfo.Current.Manufacturer + " " + CrossDeviceInfo.Current.Model, GeofencingState.IN_HOME, true));
			}

            return result;
        }

        public async Task EnableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone)
        {
            // Any smartphone argument re-enables the current device, because the flag has no
            // per-phone entries.
            _currentDeviceIsEnabledForGeofencing = true;
        }

        public async Task DisableSmartphoneForGeofence(Thermostat thermostat, LocalizedSmartphone localizedSmartphone)
        {
            // Every disable variant clears the same flag, so GetEnabledSmartphonesForGeofencing
            // then returns an empty list until a later enable.
            _currentDeviceIsEnabledForGeofencing = false;
        }

        public async Task DisableCurrentSmartphoneForGeofence(Thermostat thermostat)
        {
            _currentDeviceIsEnabledForGeofencing = false;
        }

        public async Task DisableAllSmartphoneForGeofence(Thermostat thermostat, List<LocalizedSmartphone> smartphones)
        {
            _currentDeviceIsEnabledForGeofencing = false;
        }

        public async Task GeofencingChangeState(string thermostatId, GeofencingState geofencingState)
		{
		}

		public async Task ExecuteGeofenceAction(string thermostatId, bool suppressAction, GeofencingState geofencingState)
		{
		}
	}
}
