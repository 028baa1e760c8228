/*
 * Layers a street map, a centered target image and a centered translucent circle drawn with
 * SkiaSharp in one absolute layout 300 high. The map fills the layout with rotation and zoom
 * gestures turned off, while both overlays ignore touch so input reaches the map. The target image
 * hides while the binding context's PlacesListIsVisible is true, and the circle follows
 * RadiusAreaIsVisible. The circle is repainted on each PaintSurface from the canvas pixel size.
 */
using System;
using ValueConverters;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using JalnoVel.Pages;

namespace JalnoVel.CustomViews
{
    public class GeofencingMap : AbsoluteLayout
    {
        /// <summary>
        /// Created in SetupUI, so it is set once the constructor returns.
        /// </summary>
        public Map Map;

        private static readonly BindableProperty RadiusAreaIsVisibleProperty =
                BindableProperty.Create("RadiusAreaIsVisible", typeof(bool), typeof(GeofencingMap), true);

        public bool RadiusAreaIsVisible
        {
            get { return (bool)GetValue(RadiusAreaIsVisibleProperty); }
            set { SetValue(RadiusAreaIsVisibleProperty, value); }
        }

        private SKCanvasView _radiusArea;

        private double _mapHeight = 300;

        public GeofencingMap()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only the radius overlay reacts. It already exists here, because the constructor
            // builds it before any property can change.
            if (propertyName != null && propertyName.Equals(RadiusAreaIsVisibleProperty.PropertyName))
                _radiusArea.IsVisible = RadiusAreaIsVisible;
        }

        private void SetupUI()
        {
            Map = new CustomMap
            {
                MapType = MapType.Street,
                VerticalOptions = LayoutOptions.FillAndExpand,
                UiSettings = {
                    MyLocationButtonEnabled = true,
                    RotateGesturesEnabled = false,
                    ZoomControlsEnabled = false,
                    ZoomGesturesEnabled = false
                }
            };

            AbsoluteLayout.SetLayoutBounds(Map, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Map, AbsoluteLayoutFlags.All);

            var positionMarker = new Image
            {
                Source = "map_target",
                InputTransparent = true
            };
            // Inverted binding, so the target hides whenever PlacesListIsVisible is true.
            positionMarker.SetBinding(IsVisibleProperty, new Binding("PlacesListIsVisible", converter: new InverseBoolConverter()));

            AbsoluteLayout.SetLayoutBounds(positionMarker, new Rectangle(.5, .5, AutoSize, AutoSize));
            AbsoluteLayout.SetLayoutFlags(positionMarker, AbsoluteLayoutFlags.PositionProportional);

            _radiusArea = new SKCanvasView {
                InputTransparent = true
            };
            _radiusArea.PaintSurface += RadiusAreaOnPaintSurface;

            // Fixed centered square two thirds of the map height, 200 for the default of 300. It
            // does not follow later size changes.
            AbsoluteLayout.SetLayoutBounds(_radiusArea, new Rectangle(.5, .5, _mapHeight*2/3, _mapHeight*2/3));
            AbsoluteLayout.SetLayoutFlags(_radiusArea, AbsoluteLayoutFlags.PositionProportional);

            Children.Add(Map);
            Children.Add(positionMarker);
            Children.Add(_radiusArea);
            HeightRequest = _mapHeight;
        }

        private void RadiusAreaOnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Canvas center in pixels, used as both the gradient and the circle center.
            var radius = new SKPoint(info.Width / 2, info.Height / 2);
            // Inset by 2 on each side so the outer half of the 4-wide stroke isn't clipped at the
            // canvas edge.
            var size = new SKRect(2, 2, info.Height - 2, info.Width - 2);

            canvas.Clear();

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = UIConstants.CoolColor.ToSKColor();
                paint.StrokeWidth = 4;

                canvas.DrawOval(size, paint);
            }

            using (SKPaint paint = new SKPaint())
            {
                // The gradient runs from transparent at the center to half-alpha cool color at a
                // distance of the full height. The filled circle, of radius height/2 − 2, reaches
                // only about halfway through it and stays faint.
                paint.Shader = SKShader.CreateRadialGradient(radius, info.Height, new[] { Color.Transparent.ToSKColor(), UIConstants.CoolColor.MultiplyAlpha(0.5).ToSKColor() }, null, SKShaderTileMode.Clamp);
                
                canvas.DrawCircle(radius, info.Height / 2 - 2, paint);
            }
        }
    }
}
