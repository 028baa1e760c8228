/*
 * Puts a thermostat on Wi-Fi in one of two ways: ESPTouch smart config, or a direct configuration
 * whose progress arrives as an observable stream of statuses.
 */
using System;
using System.Threading.Tasks;
using EspTouchMultiPlatformLIbrary;
using JalnoVel.Models;
using JalnoVel.Models.Enum;

namespace JalnoVel.Services.ConfigurationService
{
    public interface IConfigurationService
    {
        string ThermoICEIpAddress { get; }
        int ThermoICEPort { get; }

        Task<ISmartConfigResult> ESPTouchConfiguration(string passphrase);

        Task<ISmartConfigResult> ESPTouchConfiguration(WiFiNetwork wiFiNetwork, string passphrase);

        IObservable<ConfigurationServiceWiFiStatus> WiFiConfiguration(WiFiNetwork wiFiNetwork, string thermostatName);
    }
}
