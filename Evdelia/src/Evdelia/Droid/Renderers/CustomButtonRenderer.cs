/*
 * Dims a Forms button while it is disabled. When the renderer gets an element, and whenever
 * IsEnabled changes, the opacity is animated to half when the button is disabled and back to full
 * when it is enabled.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using JalnoVel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(JalnoVel.CustomViews.CustomButton), typeof(Evdelia.Droid.Renderers.CustomButtonRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class CustomButtonRenderer : Xamarin.Forms.Platform.Android.AppCompat.ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // With no element attached, there is nothing to fade.
            if (Element == null)
            {
                return;
            }

            SetEnabledState();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element == null)
            {
                return;
            }

            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                SetEnabledState();
            }
        }

        private void SetEnabledState()
        {
            // FadeTo animates Opacity over its default duration; an enabled button shown for the
            // first time simply stays at full opacity.
            Element.FadeTo(Element.IsEnabled ? 1 : 0.5);
        }
    }
}
