/*
 * Android renderer for the extended page. It leaves full-screen mode whenever the page attaches to
 * a window, and applies the toolbar theme unless the page is the splash page. The first property
 * change after creation also forces the app's fixed font scale onto the activity, once per
 * renderer instance.
 */
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using JalnoVel;
using JalnoVel.Droid;
using JalnoVel.Pages;
using Evdelia.Droid.Renderers;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ExtendedPage), typeof(ExtendedPageRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedPageRenderer : PageRenderer
    {
        private Context _context;
        /// <summary>
        /// This flag makes sure the font-scale override runs at most once per renderer, however
        /// many property changes follow.
        /// </summary>
        private bool _fontScaleDone = false;
       
        public ExtendedPageRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var ctx = Context as Activity;
            // A context that is not an Activity has no window manager to read metrics from, so the
            // override is skipped and retried on the next change.
            if (ctx != null && !_fontScaleDone)
            {
                initFontScale(ctx);
                _fontScaleDone = true;
            }
        }

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();

            var activity = (Activity)Context;
            // The full-screen flag is cleared on every attach, so leaving a full-screen page
            // restores the status bar.
            activity.Window.ClearFlags(WindowManagerFlags.Fullscreen);

            // The splash page keeps its own theme, so the toolbar style is not applied to it.
            if (Element is SplashPage) return;

            Resources.Theme theme = _context.Theme;
            // Passing true for force makes the toolbar style's attributes overwrite ones already
            // set in the theme.
            theme.ApplyStyle(Resource.Style.ToolbarTheme, true);
		}

		private void initFontScale(Activity activity)
        {
            var configuration = this.Resources.Configuration;
            configuration.FontScale = (float)UIConstants.AndroidFontScale;
            var metrics = new Android.Util.DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            metrics.ScaledDensity = configuration.FontScale * metrics.Density;
            // The configuration is written through the context kept from the constructor, not
            // through the activity argument.
            _context.Resources.UpdateConfiguration(configuration, metrics);
        }
    }
}
