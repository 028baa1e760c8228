/*
 * Turns off scrollbars and overscroll effects on the native child of a Xamarin.Forms ScrollView.
 * It also lets that child draw into its padding and past its children's bounds.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Java.Lang;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(Evdelia.Droid.Renderers.ExtendedScrollViewRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedScrollViewRenderer : ScrollViewRenderer
    {
        public ExtendedScrollViewRenderer(Context context) : base(context)
        {
        }
        
        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
            
            // Only the first child is changed, and only if it exists when the element is attached.
            if(this.ChildCount > 0) 
            {
                this.GetChildAt(0).HorizontalScrollBarEnabled = false;
                this.GetChildAt(0).VerticalScrollBarEnabled = false;
                this.GetChildAt(0).OverScrollMode = OverScrollMode.Never;
                ((ViewGroup)this.GetChildAt(0)).SetClipToPadding(false);
                ((ViewGroup)this.GetChildAt(0)).SetClipChildren(false);
            }
        }
    }
}
