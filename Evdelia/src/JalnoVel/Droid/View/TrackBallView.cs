/*
 * Builds a chart trackball overlay. A `LinearLayout` inflates `trackball_layout` into itself, then
 * gives its date, temperature, humidity and ignitions text views a semibold typeface and colors
 * taken from `UIConstants`.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using JalnoVel.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Color = Android.Graphics.Color;

namespace JalnoVel.Droid.View
{
    public class TrackBallView : LinearLayout
    {
        /// <summary>
        /// Assigned only in `SetupUi`. Each one stays null if the inflated layout lacks the
        /// matching id.
        /// </summary>
        private TextView _dateTextView, _temperatureTextView, _humidityTextView, _ignitionsTextView;

        /// <summary>
        /// The `!` only silences the nullable warning, so a null context still reaches the base
        /// constructor and `SetupUi`.
        /// </summary>
        public TrackBallView(Context? context) : base(context!)
        {
            SetupUi(context!);
        }

        private void SetupUi(Context context, IAttributeSet? attrs = null)
        {
            LayoutInflater layoutInflater;
            // The inflater comes from the application context, not from the context passed in.
            layoutInflater = (LayoutInflater)context!.ApplicationContext!.GetSystemService(Context.LayoutInflaterService)!;
            // With `attachToRoot` set to true, the inflated children become direct children of
            // this view, which is what lets the `FindViewById` calls below find them.
            layoutInflater.Inflate(Resource.Layout.trackball_layout, this, true);

            _dateTextView = FindViewById<TextView>(Resource.Id.date_text);
            _temperatureTextView = FindViewById<TextView>(Resource.Id.temperature_text);
            _humidityTextView = FindViewById<TextView>(Resource.Id.humidity_text);
            _ignitionsTextView = FindViewById<TextView>(Resource.Id.ignitions_text);

            // `Context` here is the view's own property. Each call loads the font asset again, and
            // the `Bold` style is requested on top of the semibold face.
            _dateTextView.SetTypeface(Typeface.CreateFromAsset(Context!.Assets, UIConstants.FontSemiBold), TypefaceStyle.Bold);
            _dateTextView.SetTextColor(Color.White);

            _temperatureTextView.SetTypeface(Typeface.CreateFromAsset(Context!.Assets, UIConstants.FontSemiBold), TypefaceStyle.Bold);
            // The Xamarin.Forms colors are converted with `ToAndroid` to fit `SetTextColor`.
            _temperatureTextView.SetTextColor(UIConstants.HeatColor.ToAndroid());

            _humidityTextView.SetTypeface(Typeface.CreateFromAsset(Context!.Assets, UIConstants.FontSemiBold), TypefaceStyle.Bold);
            _humidityTextView.SetTextColor(UIConstants.CoolColor.ToAndroid());

            _ignitionsTextView.SetTypeface(Typeface.CreateFromAsset(Context!.Assets, UIConstants.FontSemiBold), TypefaceStyle.Bold);
            _ignitionsTextView.SetTextColor(UIConstants.IgnitionColor.ToAndroid());
        }
    }
}
