/*
 * Starts the app's single Android activity and wires its platform plugins, then loads the shared
 * Xamarin.Forms application. OnCreate initialises the plugins before LoadApplication so the pages
 * can use them. It adds a fixed logo bar on top of the content and subscribes to messages that
 * flip screen orientation and start or stop the geofencing service. A static flag keeps the
 * geofencing subscriptions to one set per process. The service is started at launch only when
 * location permission is granted, regions are registered and it is not already running.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalnoVel.Droid;
using JalnoVel.Droid.Services;
using JalnoVel.Pages;
using JalnoVel.Services;
using Java.Lang;
using Java.Util;
using LabelHtml.Forms.Plugin.Droid;
using MR.Gestures.Android;
using Plugin.CurrentActivity;
using Plugin.Geofence;
using Plugin.Permissions;
using Rg.Plugins.Popup;
using Evdelia.Droid.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using RelativeLayout = Android.Widget.RelativeLayout;
using CarouselViewRenderer = CarouselView.FormsPlugin.Droid.CarouselViewRenderer;

namespace JalnoVel.Droid
{
    [Activity(Icon = "@mipmap/ic_launcher", Theme = "@style/JalnoVelTheme.Base.SplashPage",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// This is static, so it survives the activity being recreated within the same process.
        /// Later OnCreate calls then skip re-subscribing.
        /// </summary>
        public static bool Initialized { get; private set; }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards the result to the permissions plugin, which completes any pending
            // permission request awaited in shared code.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnBackPressed()
        {
            // The popup plugin closes the topmost popup if one is open. Otherwise it calls the
            // default back handling passed in here.
            Popup.SendBackPressed(base.OnBackPressed);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Popup.Init(this);

            HtmlLabelRenderer.Initialize();

            // Forms and the maps plugin must be initialised before LoadApplication builds the
            // first pages.
            Forms.Init(this, savedInstanceState);
            Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
            
            AddNavigationBar();
            CarouselViewRenderer.Init();
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            
            Settings.LicenseKey = "YOUR-MR-GESTURES-LICENSE-KEY";

            // Both subscription methods run after the app is loaded, so the pages that send these
            // messages already exist.
            LoadApplication(new JalnoVel.App());
            
            SubscribeLandscape();
            // This is not awaited, so OnCreate returns while the permission check is still
            // pending.
            SubscribeGeofence();
        }

        private void AddNavigationBar ()
        {
            // Converts the bar height from device-independent units to pixels. For example, 50 at
            // density 2 gives 100 pixels.
            int actionBarHeightInPixels = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, UIConstants.ActionBarHeight, Resources.DisplayMetrics);
            RelativeLayout mainRl = new RelativeLayout (this)
            {
                Id = Resource.Id.BackButtonBar,
                Background = new ColorDrawable(UIConstants.NavigationBarColor.ToAndroid()),
                LayoutParameters = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, actionBarHeightInPixels)
            };
            // Set Parameters for Image View
            RelativeLayout.LayoutParams imageParams =
                    new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // Centres the logo both horizontally and vertically within the bar.
            imageParams.AddRule (LayoutRules.CenterInParent);

            // Create the ImageView
            ImageView iv = new ImageView (this)
            {
                LayoutParameters = imageParams
            };

            iv.SetImageResource (Resource.Drawable.LogoNav);
            mainRl.AddView (iv);

            // Set your RelativeLayout Main view here
            ViewGroup.LayoutParams rlParams =
                    new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, actionBarHeightInPixels);
            // AddContentView places the bar in addition to the existing content rather than
            // replacing it.
            AddContentView(mainRl, rlParams);
        }

        void SubscribeLandscape()
        {
            // Listening to events to make orientation landscape/portrait
            MessagingCenter.Subscribe<AnalyticsPage>(this, "AllowLandscape", (sender) =>
            {
                // Setting RequestedOrientation overrides the portrait lock from the Activity
                // attribute until the prevent message restores it.
                RequestedOrientation = ScreenOrientation.Landscape;
            });

            MessagingCenter.Subscribe<AnalyticsPage>(this, "PreventLandscape", (sender) =>
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            });
        }

        async Task SubscribeGeofence()
        {
            // Listening to events to start/stop GeofenceService
            if (!Initialized)
            {
                // The empty string is the subscriber object, and no source filter is given, so any
                // string sender can trigger these handlers.
                MessagingCenter.Subscribe<string, string>("", UIConstants.StartGeofencingService, StartGeofencingService);
                MessagingCenter.Subscribe<string, string>("", UIConstants.StopGeofencingService, StopGeofencingService);
                Initialized = true;
            }
                
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
            // Start is sent as a message rather than called directly, so it reaches the
            // StartGeofencingService handler subscribed above.
            if (status.Equals(Plugin.Permissions.Abstractions.PermissionStatus.Granted) && Initialized &&
                CrossGeofence.Current.Regions.Count > 0 && !IsGeofencingServiceRunning())
            {
                MessagingCenter.Send("", UIConstants.StartGeofencingService, "");
            }
        }
        
        private static void StartGeofencingService(object sender, string whatEver)
        {
            GeofencingHelper.StartGeofencingService();
        }
        
        private static void StopGeofencingService(object sender, string whatEver)
        {
            GeofencingHelper.StopGeofencingService();
        }

        private bool IsGeofencingServiceRunning()
        {
            // Compares the fully qualified Java class name of GeofenceService with each running
            // service. It returns false if the system service is not an ActivityManager.
            if (GetSystemService("activity") is ActivityManager manager)
                foreach (var service in manager.GetRunningServices(int.MaxValue))
                {
                    if (Class.FromType(typeof(GeofenceService)).Name.Equals(service.Service.ClassName))
                    {
                        return true;
                    }
                }

            return false;
        }
    }
}
