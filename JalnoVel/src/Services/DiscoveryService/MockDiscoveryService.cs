/*
 * Stands in for UDP discovery by producing fake thermostats on a timer. StartDiscovery first
 * copies the data service's current thermostats into the list, then adds one randomly built
 * thermostat two seconds later and another every second after that. Each fake thermostat gets
 * random readings and one of three installation and MAC combinations. StopDiscovery disposes the
 * timer but leaves the list as it is.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Services.DataService;
using Xamarin.Forms.Internals;

namespace JalnoVel.Services.DiscoveryService
{
    public class MockDiscoveryService : IDiscoveryService
    {
        protected readonly IDataService DataService;
        public ObservableCollection<Thermostat> DiscoveredThermostats { get; }

        public MockDiscoveryService(IDataService dataService = null)
        {
            DataService = dataService;
            DiscoveredThermostats = new ObservableCollection<Thermostat>();
        }

        /// <summary>
        /// System.Threading.Timer runs its callback on a thread-pool thread, so additions to
        /// DiscoveredThermostats happen off the calling thread.
        /// </summary>
        Timer _discoveryTimer;
        public void StartDiscovery()
        {
            TimeSpan dueTime = TimeSpan.FromSeconds(2);
            TimeSpan period = TimeSpan.FromSeconds(1);

            // Seeds the list with the thermostats already known to the data service. This is
            // skipped when either the service or its CurrentThermostats is null.
            DataService?.CurrentThermostats?.ForEach(DiscoveredThermostats.Add);

            _discoveryTimer = new Timer(e =>
            {
                // The temperature is a whole number from the random range plus 0.5, so values
                // always end in .5. The setpoint works the same way.
                var temperature = Faker.RandomNumber.Next(10, 40) + 0.5f;
                var setpoint = Faker.RandomNumber.Next(15, 25) + 0.5f;

                var mockDiscovery = new Thermostat()
                {
                    DeviceIdentifier = Guid.NewGuid().ToString(),
                    Name = Faker.Name.First(),
                    TemperatureSensorWiFiSensorChannel = new Zenbeto.HappyHome20.ObjModel.TemperatureSensorWiFiSensorChannel()
                    {
                        Temperature = { Feedback = temperature }
                    },
                    HumiditySensorWiFiSensorChannel = new Zenbeto.HappyHome20.ObjModel.HumiditySensorWiFiSensorChannel()
                    {
                        Humidity = { Feedback = Faker.RandomNumber.Next(1, 99) }
                    },
                    ThermoIceWiFiActuatorChannel = new Zenbeto.HappyHome20.ObjModel.ThermoICEWiFiActuatorChannel()
                    {
                        Setpoint = { Feedback = setpoint },
                        HvacCurrentMode = { Feedback = (Zenbeto.HappyHome20.ObjModel.HvacMode)Faker.RandomNumber.Next(1, 4) },
                        SetpointMode = { Feedback = (Zenbeto.HappyHome20.ObjModel.SetpointMode)Faker.RandomNumber.Next(1, 2) },
                        CurrentHeatCool = { Feedback = ((temperature <= setpoint) ? Zenbeto.HappyHome20.ObjModel.CoolHeatMode.Heat : Zenbeto.HappyHome20.ObjModel.CoolHeatMode.Cool) }
                    }
                };
                // The switch handles the values 0, 1 and 2. Case 0 gives a newly named
                // installation and leaves MacAddress null. Case 1 attaches the user's first
                // installation, when there is one, plus a MAC address. Case 2 sets only a MAC
                // address.
                switch (Faker.RandomNumber.Next(0, 3))
                {
                    case 0:
                        mockDiscovery.Installation = new Installation() { Name = Faker.Name.First() };
                        break;
                    case 1:
                        if (DataService?.Installations?.Count > 0)
                        {
                            mockDiscovery.Installation = DataService.Installations[0];
                            // The address is checked only against the user's installations, not
                            // against earlier fake discoveries. Successive ticks therefore get the
                            // same address until the installations change.
                            mockDiscovery.MacAddress = GetMacAddressOfThermostatNotInUserInstallation();
                        }
                        else
                        {
                            mockDiscovery.MacAddress = GetMacAddressOfThermostatNotInUserInstallation();
                        }
                        break;
                    case 2:
                        mockDiscovery.MacAddress = GetMacAddressOfThermostatNotInUserInstallation();
                        break;
                }
                DiscoveredThermostats.Add(mockDiscovery);
            }, null, dueTime, period);
        }

        public void StopDiscovery()
        {
            try
            {
                _discoveryTimer?.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Logs the exception to the console, then rethrows it unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// Walks AvailableMacAddress in list order and returns the first entry not used by any
        /// thermostat in the user's installations. Returns null once every entry is taken.
        /// </summary>
        private string GetMacAddressOfThermostatNotInUserInstallation()
        {
            foreach (var availableMAc in AvailableMacAddress)
            {
                if (!UserInstallationsContainsMacAddress(availableMAc))
                {
                    return availableMAc;
                }
            }
            return null;
        }

        private bool UserInstallationsContainsMacAddress(string macAddress)
        {
            // With no data service, or no installations, no address counts as taken.
            if (DataService?.Installations != null)
            {
                foreach (var installation in DataService.Installations)
                {
                    foreach (var thermostatInInstallation in installation.Thermostats)
                    {
                        if (thermostatInInstallation.MacAddress == macAddress)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Candidate addresses for fake thermostats, tried in the order listed.
        /// </summary>
        private static readonly List<string> AvailableMacAddress = new List<string>{
            "01-00-00-00-00-00-00-00-00-00-00-01",
            "01-00-00-00-00-00-00-00-00-00-00-02",
            "01-00-00-00-00-00-00-00-00-00-00-03",
            "01-00-00-00-00-00-00-00-00-00-00-04",
            "01-00-00-00-00-00-00-00-00-00-00-05",
            "01-00-00-00-00-00-00-00-00-00-00-07",
            "01-00-00-00-00-00-00-00-00-00-00-08",
            "01-00-00-00-00-00-00-00-00-00-00-09",
            "01-00-00-00-00-00-00-00-00-00-00-0a",
            "01-00-00-00-00-00-00-00-00-00-00-0b",
            "01-00-00-00-00-00-00-00-00-00-00-0c",
            "01-00-00-00-00-00-00-00-00-00-00-0d",
            "01-00-00-00-00-00-00-00-00-00-00-0e",
            "01-00-00-00-00-00-00-00-00-00-00-0f",
            "01-00-00-00-00-00-00-00-00-00-00-06"
        };

    }
}
