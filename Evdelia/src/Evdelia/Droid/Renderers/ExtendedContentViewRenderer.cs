/*
 * Draws a bordered, rounded background for an ExtendedContentView and can clip its children to a
 * rounded rectangle. Whenever the element is attached, or one of its colour, border, radius or
 * size properties changes, UpdateBackground rebuilds the native background. It also sets native
 * padding to the border plus the element's padding. DispatchDraw then uses that native padding as
 * the edge of the clip path, so the clip always follows the most recent background update.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rectangle = Android.Graphics.Rect;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Evdelia.Renderers.ExtendedContentView), typeof(Evdelia.Droid.Renderers.ExtendedContentViewRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedContentViewRenderer : ViewRenderer
    {
        public ExtendedContentViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
                UpdateBackground(Element as ExtendedContentView, ViewGroup);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Width and Height are included so the drawables are rebuilt after every layout pass
            // as well as after style changes.
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName ||
                e.PropertyName == ExtendedContentView.BorderColorProperty.PropertyName ||
                e.PropertyName == ExtendedContentView.BorderThicknessProperty.PropertyName ||
                e.PropertyName == ExtendedContentView.BorderWidthProperty.PropertyName ||
                e.PropertyName == ExtendedContentView.CornerRadiusProperty.PropertyName ||
                e.PropertyName == VisualElement.WidthProperty.PropertyName ||
                e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                UpdateBackground(Element as ExtendedContentView, ViewGroup);
            }
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            var element = Element as ExtendedContentView;
            if (element.IsClippedToBounds)
            {
                // Saving before the clip and restoring after the children draw keeps the rounded
                // clip from affecting anything drawn later on the same canvas.
                canvas.Save(SaveFlags.Clip);

                SetClipPath(canvas);

                base.DispatchDraw(canvas);

                canvas.Restore();
            }
            else
            {
                base.DispatchDraw(canvas);
            }
        }

        private void UpdateBackground(ExtendedContentView contentView, Android.Views.View view)
        {
            // Update Background Element of the renderer according to the changes
            var thickness = contentView.BorderThickness;
            var context = view.Context;
            GradientDrawable borderDrawable = null;
            // BorderThickness takes priority over BorderWidth. BorderWidth is used only when all
            // four thickness sides add up to zero.
            if (thickness.HorizontalThickness + thickness.VerticalThickness > 0)
            {
                borderDrawable = new GradientDrawable();
                borderDrawable.SetColor(contentView.BackgroundColor.ToAndroid());
                // The stroke is drawn with one width, the thickest side. For example, a thickness
                // of (1,3,2,0) at density 2 gives a 6 pixel stroke on every edge.
                borderDrawable.SetStroke((int)context.ToPixels(ThickestSide(thickness)),
                    contentView.BorderColor.ToAndroid());
                // The corner radius is passed as is, with no conversion from device-independent
                // units to pixels.
                borderDrawable.SetCornerRadius((float)contentView.CornerRadius);
            }
            else if (contentView.BorderWidth > 0)
            {
                borderDrawable = new GradientDrawable();
                borderDrawable.SetColor(contentView.BackgroundColor.ToAndroid());
                borderDrawable.SetStroke((int)context.ToPixels(contentView.BorderWidth),
                    contentView.BorderColor.ToAndroid());
                borderDrawable.SetCornerRadius((float)contentView.CornerRadius);
            }

            var outerDrawable = new GradientDrawable();
            outerDrawable.SetColor((contentView.BackgroundColor.ToAndroid()));
            // This layer fills the same background colour over the middle of the view, with twice
            // the corner radius of the border layer.
            outerDrawable.SetCornerRadius((float)contentView.CornerRadius * 2);

            if (borderDrawable != null)
            {
                var layerDrawable = new LayerDrawable(new Drawable[] { borderDrawable, outerDrawable });

                if (thickness.HorizontalThickness + thickness.VerticalThickness > 0)
                {
                    // Layer 1 is the outer fill. Insetting it by each side's thickness leaves the
                    // border stroke visible only around the edges. For example, Left 2 at density
                    // 2 exposes 4 pixels on the left.
                    layerDrawable.SetLayerInset(1, (int)context.ToPixels(thickness.Left),
                        (int)context.ToPixels(thickness.Top), (int)context.ToPixels(thickness.Right),
                        (int)context.ToPixels(thickness.Bottom));
                }
                else if (contentView.BorderWidth > 0)
                {
                    var padding = (int)context.ToPixels(contentView.BorderWidth);
                    layerDrawable.SetLayerInset(1, padding, padding, padding, padding);
                }

                view.SetBackground(layerDrawable);
            }
            else
            {
                // With no border, the view gets only the rounded fill, and its native padding is
                // left as it was.
                view.SetBackground(outerDrawable);
            }

            if (thickness.HorizontalThickness + thickness.VerticalThickness > 0)
            {
                // The native padding is the border plus the element's own padding. Children
                // therefore sit inside the border, and SetClipPath clips to this same inner
                // rectangle.
                view.SetPadding((int)context.ToPixels(thickness.Left + contentView.Padding.Left),
                    (int)context.ToPixels(thickness.Top + contentView.Padding.Top),
                    (int)context.ToPixels(thickness.Right + contentView.Padding.Right),
                    (int)context.ToPixels(thickness.Bottom + contentView.Padding.Bottom));
            }
            else if (contentView.BorderWidth > 0)
            {
                view.SetPadding((int)context.ToPixels(contentView.BorderWidth + contentView.Padding.Left),
                    (int)context.ToPixels(contentView.BorderWidth + contentView.Padding.Top),
                    (int)context.ToPixels(contentView.BorderWidth + contentView.Padding.Right),
                    (int)context.ToPixels(contentView.BorderWidth + contentView.Padding.Bottom));
            }
        }

        private double ThickestSide(Thickness t)
        {
            // Returns the largest of the four sides. For example, (1,3,2,0) gives 3.
            return new[] { t.Left, t.Top, t.Right, t.Bottom }.Max();
        }

        private void SetClipPath(Canvas canvas)
        {
            var element = Element as ExtendedContentView;
            var clipPath = new Path();
            // The clip radius is the corner radius minus the thickest side of the element's
            // padding, converted to pixels. For example, CornerRadius 20 and padding 5 at density
            // 2 give 20 - 10 = 10.
            float radius = (float)element.CornerRadius -
                           ContextExtensions.ToPixels(Context,
                               (float)ThickestSide(element.Padding));
            var width = Width;
            var height = Height;
            // The rectangle spans the view minus its native padding, which UpdateBackground set to
            // the border plus the element's padding.
            clipPath.AddRoundRect(new RectF(ViewGroup.PaddingLeft, ViewGroup.PaddingTop,
                width - ViewGroup.PaddingRight, height - ViewGroup.PaddingBottom), (float)radius, (float)radius,
                Path.Direction.Cw);
            canvas.ClipPath(clipPath);
        }
    }
}
