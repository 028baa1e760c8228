/*
 * Android application entry point that, on process start, listens to activity lifecycle events so
 * the current-activity plugin holds the latest activity, then sets up push notifications and
 * starts the geofence listener. Each incoming push is serialized to JSON and read back into a
 * PushNotificationDroid. Geofencing notices get a generated id, a tag, a title and a body, and are
 * then either silenced, which also cancels earlier notices for the same device, or recorded in the
 * cache so they can be cancelled later. Services come from FreshIOC and are registered first when
 * the Forms app does not exist yet, so the handlers also run when a push starts the process with
 * no UI.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Runtime;
using Newtonsoft.Json;
using JalnoVel.Droid.Model;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Helpers;
using JalnoVel.Listeners;
using JalnoVel.Models;
using static JalnoVel.Models.PushNotification;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.GeofenceService;
using JalnoVel.Services.PushNotificationService;
using Plugin.CurrentActivity;
using Plugin.Geofence;
using Plugin.PushNotification;
using FreshMvvm;

namespace JalnoVel.Droid
{
    //You can specify additional application information in this attribute
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Every geofence notice is added and cancelled under this tag, so a notice is identified
        /// by this tag together with its integer id.
        /// </summary>
        private const string GeofencePushNotificationTag = "thermoice.geofencepushnotification_tag";

        /// <summary>
        /// Set in OnCreate and null before it runs.
        /// </summary>
        public static MainApplication Current { get; set; }
        public static Android.Content.Context AppContext { get; set; }

        public MainApplication(IntPtr handle, JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Registering in the application's OnCreate means lifecycle events are seen from the
            // first activity on.
            RegisterActivityLifecycleCallbacks(this);
            Current = this;
            AppContext = ApplicationContext;

            InitializePushNotification();
            InitializeGeofenceService();

        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        //needed for CurrentActivity Plugin
        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            // Created, started and resumed all set the activity, so the plugin follows the one
            // most recently brought forward, while paused, stopped and destroyed leave it
            // unchanged.
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        private void InitializePushNotification()
        {
            //Notification channel for Android 8+
            if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
            {
                PushNotificationManager.DefaultNotificationChannelId = "FirebasePushNotificationChannel";
                PushNotificationManager.DefaultNotificationChannelName = "General";
                PushNotificationManager.NotificationContentTextKey = "message";
                PushNotificationManager.IconResource = Resource.Drawable.fcm_push_icon;
            }
            // The GEOFENCING category offers two actions whose ids are the ActionType names Execute
            // and Cancel, with labels read from string resources.
            PushNotificationManager.Initialize(this, new NotificationUserCategory[] {
                new NotificationUserCategory("GEOFENCING",
                    new List<NotificationUserAction>
                    {
                        new NotificationUserAction(ActionType.Execute.ToString(), Application.Context.Resources.GetString(Resource.String.NotificationActionOpen)),
                        new NotificationUserAction(ActionType.Cancel.ToString(), Application.Context.Resources.GetString(Resource.String.NotificationActionSilence))
                    }
                )
            }, false, true, true);

            CrossPushNotification.Current.OnNotificationReceived += (source, p) =>
            {
                IPushNotificationService pushNotificationService = GetPushNotificationService();

                // The loose payload dictionary is turned into a typed object by writing it to JSON
                // and parsing it back.
                string json = JsonConvert.SerializeObject(p.Data);

                PushNotificationDroid pn = JsonConvert.DeserializeObject<PushNotificationDroid>(json);
                // SendTime is converted to local time before any handler sees it.
                pn.SendTime = pn.SendTime.ToLocalTime();

                // A push that carries an action goes only to the action handler and skips
                // everything below. The Cancel fallback never applies here, because ActionToDo is
                // already known to be non-null.
                if (pn.ActionToDo != null)
                {
                    pushNotificationService.OnGeofenceNotificationAction(pn, pn.ActionToDo ?? ActionType.Cancel);
                    return;
                }

                if (pn.Category.Equals(CategoryType.GEOFENCING))
                {
                    // The id is the hash of a new Guid, so it is an arbitrary int that may be
                    // negative.
                    int id = Guid.NewGuid().GetHashCode();

                    p.Data.Add("id", id);
                    p.Data.Add("tag", GeofencePushNotificationTag);
                    // The title template gets the installation name and then the device name. The
                    // body template is chosen by Direction, day-to-night or night-to-day, and gets
                    // NewCommand.
                    p.Data.Add("title", string.Format(Application.Context.Resources.GetString(Resource.String.PushNotificationGenericTitle), pn.InstallationName, pn.ThermoIceName));
                    p.Data.Add("body", string.Format(Application.Context.Resources.GetString(pn.Direction.Equals(DirectionType.EXIT) ? Resource.String.PushNotificationBodyDayNight : Resource.String.PushNotificationBodyNightDay), pn.NewCommand));

                    // A HIDE notice is marked silent and cancels every earlier notice stored
                    // for the same device. Any other notice has its id recorded so a later silence
                    // can cancel it.
                    if (pn.Ui.Equals(UiType.HIDE))
                    {
                        p.Data.Add("silent", "true");
                        ClearGeofencePushNotification(pn.ThermoIceId);
                    }
                    else
                    {
                        AddGeofencePushNotificationId(pn.ThermoIceId, id);
                    }
                }

                // Ping pushes are always marked silent, but they still reach OnGeofencingPing
                // below.
                if (pn.Category.Equals(CategoryType.GEOFENCING_PING))
                {
                    p.Data.Add("silent", "true");
                }

                // The service handlers run only when the Forms app exists. Without it, only the
                // payload changes and cache updates above take effect.
                if (App.CurrentApp != null)
                {
                    switch (pn.Category)
                    {
                        case CategoryType.NORMAL:
                            pushNotificationService.OnReceive(pn);
                            break;

                        case CategoryType.GEOFENCING:
                            pushNotificationService.OnGeofenceReceive(pn);
                            break;

                        case CategoryType.GEOFENCING_PING:
                            pushNotificationService.OnGeofencingPing(pn);
                            break;
                    }
                }
            };
            CrossPushNotification.Current.OnNotificationOpened += (source, args) =>
            {
                // Opening any notification clears the badge through the platform helper from the
                // Forms DependencyService.
                Xamarin.Forms.DependencyService.Get<IPushNotificationHelper>().ClearPushNotificationBadge();
            };
            CrossPushNotification.Current.OnTokenRefresh += (source, args) =>
            {
                GetPushNotificationService().OnRefreshToken(args.Token);
            };
        }

        private void InitializeGeofenceService()
        {
            // The listener type is registered first, then OnAppStarted is called on the listener
            // instance the plugin created.
            CrossGeofence.Initialize<CrossGeofenceListener>();
            CrossGeofence.GeofenceListener.OnAppStarted();
        }

        private void AddGeofencePushNotificationId(string thermoIceId, int pushNotificationId)
        {
            ICacheService cacheService = GetCacheService();
            // The list is cloned, extended and assigned as a new list, so the cache property
            // setter runs instead of the stored list being changed in place. For example, [(A,5)]
            // plus (A,9) stores [(A,5),(A,9)].
            List<GeofencePushNotificationPair> copyOfPairs = cacheService.GeofencePushNotificationPairs.Clone();
            copyOfPairs.Add(new GeofencePushNotificationPair
            {
                ThermoICEId = thermoIceId,
                PushNotificationId = pushNotificationId
            });
            cacheService.GeofencePushNotificationPairs = new List<GeofencePushNotificationPair>(copyOfPairs);
        }

        private void ClearGeofencePushNotification(string thermoIceId)
        {
            ICacheService cacheService = GetCacheService();
            NotificationManager notificationManager = Application.Context.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;
            // Every stored notice for the device is cancelled, then its pairs are removed from the
            // list in place. For example, clearing A from (A,5),(B,7),(A,9) cancels 5 and 9 and
            // leaves (B,7).
            cacheService.GeofencePushNotificationPairs.ForEach(pnPair =>
            {
                if (pnPair.ThermoICEId.Equals(thermoIceId))
                {
                    notificationManager?.Cancel(GeofencePushNotificationTag, pnPair.PushNotificationId);
                }
            });
            cacheService.GeofencePushNotificationPairs.RemoveAll(pnPair => pnPair.ThermoICEId.Equals(thermoIceId));
        }

        private ICacheService GetCacheService()
        {
            // Without the Forms app, the cache is registered as a singleton before resolving, so
            // repeated calls get one shared instance.
            if (App.CurrentApp == null)
            {
                FreshIOC.Container.Register<ICacheService, CacheService>().AsSingleton();
            }
            return FreshIOC.Container.Resolve<ICacheService>();
        }

        private IPushNotificationService GetPushNotificationService()
        {
            if (App.CurrentApp == null)
            {
                // The push service registration has no AsSingleton call, unlike the cache
                // registration.
                FreshIOC.Container.Register<IPushNotificationService, PushNotificationService>();
            }
            return FreshIOC.Container.Resolve<IPushNotificationService>();
        }
    }
}
