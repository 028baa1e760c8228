/*
 * Fades a Forms button to half opacity when it is disabled and back to full when it is enabled.
 * This is checked once when an element is attached and again on every IsEnabled change.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using JalnoVel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Evdelia.Droid.Renderers.DefaultButtonRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class DefaultButtonRenderer : Xamarin.Forms.Platform.Android.AppCompat.ButtonRenderer
    {
        public DefaultButtonRenderer(Context context) : base(context)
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
            // The fade is animated, so the opacity changes gradually rather than at once.
            Element.FadeTo(Element.IsEnabled ? 1 : 0.5);
        }
    }
}
