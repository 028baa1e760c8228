/*
 * Bundles the app's service instances behind IContainer so a consumer can take one dependency
 * instead of nine. The references are set once in the constructor and exposed read-only. The
 * container therefore keeps the instances it was built with for its whole lifetime.
 */
using JalnoVel.Models;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.ConfigurationService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using JalnoVel.Services.LocationService;
using JalnoVel.Services.NetworkService;
using JalnoVel.Services.PushNotificationService;
using JalnoVel.Services.RestService;
using JalnoVel.Services.WebSocketService;
using Xamarin.Forms;

namespace JalnoVel.Services
{
    public class Container : IContainer
    {
        public ICacheService CacheService { get; }
        public IDataService DataService { get; }
        public IDiscoveryService DiscoveryService { get; }
        public IConfigurationService ConfigurationService { get; }
        public INetworkService NetworkService { get; }
        public IRestServices RestService { get; }
		public ILocationService LocationService { get; }
		public IPushNotificationService PushNotificationService { get; }
        public IWebSocketService WebSocketService { get; }

        /// <summary>
        /// The parameter order (cache, data, rest, discovery, configuration, network, location,
        /// push, web socket) differs from the property order. The App registration passes arguments
        /// by position in this order, so reordering the parameters means changing that call too.
        /// </summary>
        public Container(ICacheService cacheService,
                     IDataService dataService,
                     IRestServices restService,
                     IDiscoveryService discoveryService,
                     IConfigurationService configurationService,
                     INetworkService networkService,
		             ILocationService locationService,
		             IPushNotificationService pushNotificationService,
                         IWebSocketService webSocketService)
        {
            CacheService = cacheService;
            DataService = dataService;
            RestService = restService;
            DiscoveryService = discoveryService;
            ConfigurationService = configurationService;
            NetworkService = networkService;
            LocationService= locationService;
            PushNotificationService = pushNotificationService;
            WebSocketService = webSocketService;
        }
    }
}
