// Stands in for Xamarin.Forms.GoogleMaps: the map view and its value types as the app uses them.
// No tiles are drawn; the camera is real state: MoveToRegion/MoveCamera set CameraPosition (bound two-way by the pages).
using System;

namespace Xamarin
{
    public static class FormsGoogleMaps
    {
        // The Android head passes its Activity and Bundle.
        public static void Init(object activity, object bundle) { }
    }
}

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }

        public double Meters { get; }
    }

    public sealed class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }
        public double Zoom { get; }
    }

    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition position) { Position = position; }

        internal CameraPosition Position { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPositionZoom(Position target, double zoom) => new CameraUpdate(new CameraPosition(target, zoom));
    }

    public sealed class MapStyle
    {
        /// <summary>
        /// FromJson ignores its JSON and gives an empty style, so no styling reaches the map. The
        /// package's MapStyle keeps the JSON and the native map applies it.
        /// </summary>
        public static MapStyle FromJson(string json) => new MapStyle();
    }

    public sealed class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
    }

    public class Map : View
    {
        public static readonly BindableProperty MapStyleProperty = BindableProperty.Create(nameof(MapStyle), typeof(MapStyle), typeof(Map));
        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);
        // like the package, a new map's camera is on its initial position (Rome, zoom 10), never null
        public static readonly BindableProperty CameraPositionProperty = BindableProperty.Create(nameof(CameraPosition), typeof(CameraPosition), typeof(Map), null, BindingMode.TwoWay,
            defaultValueCreator: b => new CameraPosition(new Position(41.89, 12.49), 10));

        public MapType MapType { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public MapStyle MapStyle { get => (MapStyle)GetValue(MapStyleProperty); set => SetValue(MapStyleProperty, value); }
        public bool MyLocationEnabled { get => (bool)GetValue(MyLocationEnabledProperty); set => SetValue(MyLocationEnabledProperty, value); }
        public CameraPosition CameraPosition { get => (CameraPosition)GetValue(CameraPositionProperty); set => SetValue(CameraPositionProperty, value); }

        // Centres the camera on the region, zoomed so that the region's diameter spans one 256-point tile.
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            var metersAcross = 40075016.686 * Math.Cos(mapSpan.Center.Latitude * Math.PI / 180);
            var zoom = Math.Log(metersAcross / Math.Max(2 * mapSpan.Radius.Meters, 1), 2);
            // animate is not used here: the camera is set at once. In the package, the move is
            // animated when animate is true.
            CameraPosition = new CameraPosition(mapSpan.Center, Math.Max(0, Math.Min(21, zoom)));
        }

        public void MoveCamera(CameraUpdate cameraUpdate)
        {
            CameraPosition = cameraUpdate.Position;
        }
    }
}
