/*
 * Single access point to the app's nine services. Each one is a get-only property, so callers can
 * obtain services through the container but cannot replace them.
 */
using JalnoVel.Services.CacheService;
using JalnoVel.Services.ConfigurationService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using JalnoVel.Services.LocationService;
using JalnoVel.Services.NetworkService;
using JalnoVel.Services.PushNotificationService;
using JalnoVel.Services.RestService;
using JalnoVel.Services.WebSocketService;

namespace JalnoVel.Services
{
    public interface IContainer
    {
        /// <summary>
        /// Any code holding an IContainer can reach every service, from REST and cache to data and
        /// WebSocket, through one reference.
        /// </summary>
        ICacheService CacheService { get; }
        IDataService DataService { get; }
        IDiscoveryService DiscoveryService { get; }
        IConfigurationService ConfigurationService { get; }
        INetworkService NetworkService { get; }
        IRestServices RestService { get; }
        ILocationService LocationService { get; }
        IPushNotificationService PushNotificationService { get; }
        IWebSocketService WebSocketService { get; }
    }
}
