/*
 * Handles push notification events: token refresh, general notifications, geofence prompts and
 * actions, and geofencing pings. Services come from FreshIOC. When the app is not running they are
 * registered first, so the handlers also work before the app exists. Notifications that need UI go
 * to the page model of the current navigation page on the main thread. Geofence work is forwarded
 * to the REST service, and pings are throttled by send time and by the last update time for each
 * installation, both kept in the cache.
 */
using System;
using JalnoVel.Helpers;
using JalnoVel.PageModels;
using JalnoVel.Models;
using JalnoVel.Pages;
using FreshMvvm;
using Xamarin.Forms;
using JalnoVel.Models.Enum;
using System.Collections.Generic;
using JalnoVel.Services.RestService;
using JalnoVel.Services.DataService;

namespace JalnoVel.Services.PushNotificationService
{
    public class PushNotificationService : IPushNotificationService
    {
        private IDataService _dataService;
        private CacheService.ICacheService _cacheService;
        private IRestServices _restService;

        public PushNotificationService()
        {
            _dataService = GetDataService();
            _cacheService = GetCacheService();
            _restService = GetRestServices();
        }

        /// <summary>
        /// The token is cached even when no user is signed in. It is sent to the server only when a
        /// user exists, and a failure there is only logged.
        /// </summary>
        public async void OnRefreshToken(string token)
        {
            _cacheService.PushNotificationToken = token;

            try
            {
                if (_dataService.User != null)
                {
                    await _restService.SaveNotificationTokenForCurrentDevice(token, _dataService.User);
                }
            }
            catch (Exception e)
            {
                TKLog.Log("Errore durante l'inizializzazione delle push notification: {0}", e.Message);
            }
        }

        public void OnReceive(PushNotification pushNotification)
        {
            Device.BeginInvokeOnMainThread(async () =>
                {
                    // The current page is read inside the main-thread callback. The notification
                    // goes to whatever page is on top when the callback runs.
                    var currentPage = App.CurrentApp.NavigationPage.CurrentPage as BasePage;
                    var currentPageModel = currentPage.GetModel() as BasePageModel;
                    if (currentPageModel != null)
                    {
                        await currentPageModel.ShowPushNotification(pushNotification);
                    }
                }
            );
        }

        public void OnGeofenceReceive(PushNotification pushNotification)
        {
            // Unlike OnReceive, the page model is read on the calling thread before dispatching.
            // Only the dialog path is moved to the main thread.
            var currentPage = App.CurrentApp.NavigationPage.CurrentPage as BasePage;
            var currentPageModel = currentPage.GetModel() as BasePageModel;

            if (pushNotification.Ui.Equals(PushNotification.UiType.DIALOG))
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (currentPageModel != null)
                    {
                        await currentPageModel.ShowGeofencePushNotification(pushNotification);
                    }
                });
            }
            else
            {
                // Any UI type other than DIALOG closes the popup that belongs to this thermostat
                // ID.
                currentPageModel?.HideGeofencePushNotificationPopup(pushNotification.ThermoIceId);
            }
        }

        public async void OnGeofenceNotificationAction(PushNotification pushNotification, PushNotification.ActionType action)
        {
            // ENTER maps to IN_HOME and every other direction maps to OUT_HOME. The second
            // argument is true only for the Cancel action.
            var geofencingState = pushNotification.Direction.Equals(PushNotification.DirectionType.ENTER) ? GeofencingState.IN_HOME : GeofencingState.OUT_HOME;

            try
            {
                await _restService.ExecuteGeofenceAction(pushNotification.ThermoIceId, action.Equals(PushNotification.ActionType.Cancel), geofencingState);
            }
            catch (Exception exception)
            {
                TKLog.Log("Exception: {0}", exception.Message);
            }
        }

        public async void OnGeofencingPing(PushNotification pushNotification)
        {
            Console.WriteLine("===>PUSH_NOTIFICATION:OnGeofencingPing:" + pushNotification.SendTime);
            Dictionary<string, GeofencingState?> lastGeofenceStates = _cacheService.LastGeofenceStates;
            // Acts only when the ping was sent less than ten minutes ago and the installation's
            // last update is more than one second old, or missing. Example: a ping sent twelve
            // minutes ago is ignored.
            if ((DateTimeOffset.Now - pushNotification.SendTime) < TimeSpan.FromMinutes(10) &&  LastGeofenceUpdateForInstallationWasTimeAgo(_cacheService.LastGeofenceUpdateForInstallation, pushNotification.InstallationId))
            {
                Console.WriteLine("===>PUSH_NOTIFICATION:OnGeofencingPing:OkTime");
                // A ping re-sends the last cached state for this thermostat, so without a stored,
                // non-null state there is nothing to send.
                if (lastGeofenceStates.ContainsKey(pushNotification.ThermoIceId) && lastGeofenceStates[pushNotification.ThermoIceId].HasValue)
                {
                    Console.WriteLine("===>PUSH_NOTIFICATION:OnGeofencingPing:ContainsKey");
                    // The timestamp is recorded before the server call. A second ping for the same
                    // installation within a second is skipped even if this call fails.
                    UpdateLastGeofenceForInstallation(_cacheService, pushNotification.InstallationId);
                
                    try
                    {
                        Console.WriteLine("===>PUSH_NOTIFICATION:OnGeofencingPing:Call");
                        await _restService.GeofencingChangeState(pushNotification.ThermoIceId, lastGeofenceStates[pushNotification.ThermoIceId].Value);
                    }
                    catch (Exception exception)
                    {
                        TKLog.Log("Exception: {0}", exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Registration happens only when App.CurrentApp is null. Otherwise the existing container
        /// registration is resolved.
        /// </summary>
        private CacheService.ICacheService GetCacheService()
        {
            if (App.CurrentApp == null)
            {
                FreshIOC.Container.Register<CacheService.ICacheService, CacheService.CacheService>().AsSingleton();
            }
            return FreshIOC.Container.Resolve<CacheService.ICacheService>();
        }

        private IDataService GetDataService()
        {
            if (App.CurrentApp == null)
            {
                FreshIOC.Container.Register<IDataService, MemorySingletonDataService>().AsSingleton();
            }
            return FreshIOC.Container.Resolve<IDataService>();
        }

        private IRestServices GetRestServices()
        {
            if (App.CurrentApp == null)
            {
                // Registered per instance, unlike the cache and data services, which are
                // singletons.
                FreshIOC.Container.Register<IRestServices, RestServices>().AsMultiInstance();
            }
            return FreshIOC.Container.Resolve<IRestServices>();
        }

        /// <summary>
        /// Returns true for an installation with no recorded update. Otherwise it returns true only
        /// when more than one second has passed since the recorded update.
        /// </summary>
        private bool LastGeofenceUpdateForInstallationWasTimeAgo(Dictionary<string, DateTime> lastGeofenceUpdateForInstallation, string installationId)
        {
            if (lastGeofenceUpdateForInstallation.ContainsKey(installationId))
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(1);
                return (DateTime.Now - lastGeofenceUpdateForInstallation[installationId]) > timeSpan;
            }
            else
            {
                return true;
            }
        }

        private void UpdateLastGeofenceForInstallation(CacheService.ICacheService cacheService, string installationId)
        {
            // Works on a copy and writes a new dictionary back through the setter, rather than
            // changing the one the cache returned.
            var lastGeofenceUpdateForInstallation = new Dictionary<string, DateTime>(cacheService.LastGeofenceUpdateForInstallation);
            if (lastGeofenceUpdateForInstallation.ContainsKey(installationId))
            {
                lastGeofenceUpdateForInstallation[installationId] = DateTime.Now;
            }
            else
            {
                lastGeofenceUpdateForInstallation.Add(installationId, DateTime.Now);
            }

            cacheService.LastGeofenceUpdateForInstallation = new Dictionary<string, DateTime>(lastGeofenceUpdateForInstallation);
        }
    }
}
