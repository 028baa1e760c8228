/*
 * Closes the app by finishing its current activity, the only one the app has.
 */
using JalnoVel.Helpers;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.CloseApplication))]
namespace Evdelia.Droid.Helpers
{
    public class CloseApplication : ICloseApplication
    {
        public void closeApplication()
        {
            CrossCurrentActivity.Current.Activity.Finish();
        }
    }
}
