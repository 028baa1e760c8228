/*
 * Receives the geofence plugin's region events. Each region is a thermostat (its id is the
 * thermostat's MAC address). Entering a region records IN_HOME and leaving it OUT_HOME in the cache's
 * last geofence states, marks the thermostat's installation as just updated, and reports the new
 * state to the cloud with GeofencingChangeState. Services come from FreshIOC and are registered
 * first when the Forms app does not exist yet, as in MainApplication. Events can arrive before
 * Forms is initialised (the listener starts in MainApplication.OnCreate), so it logs with the
 * Android log rather than TKLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using FreshMvvm;
using JalnoVel.Models.Enum;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.RestService;
using Plugin.Geofence;

namespace JalnoVel.Listeners
{
    public class CrossGeofenceListener : IGeofenceListener
    {
        private const string TAG = "CrossGeofenceListener";

        public void OnAppStarted()
        {
            Log.Info(TAG, "Geofence listener started");
        }

        public async void OnRegionStateChanged(GeofenceResult result)
        {
            GeofencingState state = result.Transition == GeofenceTransition.Entered ? GeofencingState.IN_HOME : GeofencingState.OUT_HOME;
            Log.Info(TAG, "Geofence " + result.RegionId + ": " + state);

            // The cache properties are assigned new dictionaries so their setters store them.
            ICacheService cacheService = GetService<ICacheService, CacheService>();
            var lastGeofenceStates = new Dictionary<string, GeofencingState?>(cacheService.LastGeofenceStates);
            lastGeofenceStates[result.RegionId] = state;
            cacheService.LastGeofenceStates = lastGeofenceStates;

            var installation = GetService<IDataService, MemorySingletonDataService>().Installations?
                .FirstOrDefault(i => i.Thermostats != null && i.Thermostats.Any(t => t.MacAddress == result.RegionId));
            if (installation != null)
            {
                var lastUpdates = new Dictionary<string, DateTime>(cacheService.LastGeofenceUpdateForInstallation);
                lastUpdates[installation.InstallationId.ToString()] = DateTime.Now;
                cacheService.LastGeofenceUpdateForInstallation = lastUpdates;
            }

            try
            {
                await GetService<IRestServices, RestServices>().GeofencingChangeState(result.RegionId, state);
            }
            catch (Exception exception)
            {
                Log.Info(TAG, "Exception: " + exception.Message);
            }
        }

        private static TService GetService<TService, TImplementation>() where TService : class where TImplementation : class, TService
        {
            if (App.CurrentApp == null)
            {
                FreshIOC.Container.Register<TService, TImplementation>().AsSingleton();
            }
            return FreshIOC.Container.Resolve<TService>();
        }
    }
}
