/*
 * Android renderer for the custom map that keeps touch gestures inside the map. Before each touch
 * event is dispatched, it asks the parent view not to intercept it, so an enclosing scrolling
 * container does not take drags meant for panning.
 */
using System;
using Android.Content;
using Evdelia.Droid;
using Evdelia.Renderers;
using Xamarin.Forms.GoogleMaps.Android;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Map = Xamarin.Forms.GoogleMaps.Map;
using Android.Locations;
using Android.Views;

[assembly: Xamarin.Forms.ExportRenderer(typeof(JalnoVel.CustomViews.CustomMap), typeof(Evdelia.Droid.Renderers.CustomMapRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class CustomMapRenderer : MapRenderer
    {
        public CustomMapRenderer(Context context) : base(context)
        {
            Console.WriteLine("CustomMapRenderer");
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
        }

        public override bool DispatchTouchEvent(MotionEvent e)
		{
            // This is requested on every event because it only lasts for the current gesture. The
            // null-conditional skips it while the view has no parent.
            Parent?.RequestDisallowInterceptTouchEvent(true);
            return base.DispatchTouchEvent(e);
		}
    }
}
