/*
 * Finds thermostats between StartDiscovery and StopDiscovery and exposes them in an observable
 * collection.
 */
using System.Collections.ObjectModel;
using JalnoVel.Models;

namespace JalnoVel.Services.DiscoveryService
{
    public interface IDiscoveryService
    {
        void StartDiscovery();
        void StopDiscovery();
        ObservableCollection<Thermostat> DiscoveredThermostats { get; }
    }
}
