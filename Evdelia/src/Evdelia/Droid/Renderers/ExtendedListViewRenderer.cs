/*
 * Android renderer for the extended list view. After the base renderer creates the native list, it
 * paints a rounded background, switches off over-scroll and the scroll bar, and turns scrolling on
 * or off from the element's ScrollingEnabled value. Changes to that property re-run the same
 * styling. Each element change also overrides the activity's font scale with the app's fixed
 * value.
 */
using System.ComponentModel;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using JalnoVel.Pages;
using Evdelia.Droid.Renderers;
using Evdelia.Renderers;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Evdelia.Renderers.ExtendedListView), typeof(Evdelia.Droid.Renderers.ExtendedListViewRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedListViewRenderer : ListViewRenderer
    {
        public ExtendedListViewRenderer(Android.Content.Context context) : base(context)
        {
            AutoPackage = false;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            // Without a native control there is nothing to style yet, so the method waits for a
            // later element change.
            if (Control == null)
                return;
            if (Element != null)
            {
                // This lets the list take part in nested scrolling with an enclosing scrolling
                // parent.
                Control.NestedScrollingEnabled = true;
                UpdateExtendedProperties(Element as ExtendedListView, ViewGroup);
            }

            var ctx = Context as Activity;
            if (ctx != null)
            {
                initFontScale(ctx);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null)
                return;

            if (e.PropertyName == ExtendedListView.ScrollingEnabledProperty.PropertyName)
            {
                UpdateExtendedProperties(Element as ExtendedListView, ViewGroup);
            }
        }

        private void UpdateExtendedProperties(ExtendedListView listView, AView view)
        {
            var gradientDrawable = new GradientDrawable();
            gradientDrawable.SetColor(listView.BackgroundColor.ToAndroid());
            // The Forms corner radius is multiplied by 3 to get the drawable's radius, so a
            // CornerRadius of 10 becomes 30.
            gradientDrawable.SetCornerRadius((float)listView.CornerRadius * 3);
            view.SetBackground(gradientDrawable);

            Control.OverScrollMode = OverScrollMode.Never;
            // Disabling the native list is how ScrollingEnabled = false stops scrolling.
            Control.Enabled = listView.ScrollingEnabled;
			Control.VerticalScrollBarEnabled = false;

            if (listView.ScrollingEnabled)
            {
                // A zero-distance smooth scroll is issued only when scrolling is enabled; it moves
                // nothing.
                Control.SmoothScrollBy(0, 0);
            }
        }

        private void initFontScale(Activity activity)
        {
            var configuration = this.Resources.Configuration;
            // This replaces the user's system font scale with the app constant for the whole
            // activity.
            configuration.FontScale = (float)UIConstants.AndroidFontScale;
            var metrics = new Android.Util.DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            // Scaled density is recomputed from the new scale, for example a font scale of 1.0 on
            // a density of 2.0 gives 2.0 pixels per sp.
            metrics.ScaledDensity = configuration.FontScale * metrics.Density;
            activity.Resources.UpdateConfiguration(configuration, metrics);
        }
    }
}
