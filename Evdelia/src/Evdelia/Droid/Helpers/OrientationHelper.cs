/*
 * Locks the current activity to landscape or to portrait.
 */
using Android.Content.PM;
using JalnoVel.Helpers;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.OrientationHelper))]
namespace Evdelia.Droid.Helpers
{
    public class OrientationHelper : IOrientationHelper
    {
        /// <summary>
        /// Assigning RequestedOrientation on the activity that CrossCurrentActivity reports locks
        /// that activity to landscape until another orientation is assigned, for example by
        /// ForcePortrait.
        /// </summary>
        public void ForceLandscape()
        {
            CrossCurrentActivity.Current.Activity.RequestedOrientation = ScreenOrientation.Landscape;
        }

        public void ForcePortrait()
        {
            CrossCurrentActivity.Current.Activity.RequestedOrientation = ScreenOrientation.Portrait;
        }
    }
}
