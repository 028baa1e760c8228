/*
 * Display facts from the device's display metrics: the scale factor is the density (pixels per
 * device-independent unit), and a display is small when it is narrower than 360 units.
 */
using Android.App;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.DisplayHelper))]
namespace Evdelia.Droid.Helpers
{
    public class DisplayHelper : IDisplayHelper
    {
        private const int SmallDisplayWidth = 360;

        public float GetScaleFactor()
        {
            return Application.Context.Resources.DisplayMetrics.Density;
        }

        public bool IsSmallDisplay()
        {
            var metrics = Application.Context.Resources.DisplayMetrics;
            // For example, 720 pixels at density 2 are 360 units wide, which is not small.
            return metrics.WidthPixels / metrics.Density < SmallDisplayWidth;
        }
    }
}
