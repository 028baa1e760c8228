// Stands in for Xam.Plugin.Geolocator: the device's position, taken from the stand-in device's settings, the
// environment variables JV_LATITUDE and JV_LONGITUDE (invariant decimals). Without them, there is no fix and
// GetPositionAsync fails, as it does on a phone without one.
// JV_GPS_ENABLED=0 turns location off.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public class GeolocatorImplementation
    {
        public bool IsGeolocationEnabled { get; set; } = Environment.GetEnvironmentVariable("JV_GPS_ENABLED") != "0";
        public bool IsGeolocationAvailable { get; set; } = true;
        public double DesiredAccuracy { get; set; }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var latitude = Setting("JV_LATITUDE");
            var longitude = Setting("JV_LONGITUDE");
            if (!IsGeolocationEnabled || latitude == null || longitude == null)
                return Task.FromException<Position>(new TimeoutException("No position fix within " + timeout));
            return Task.FromResult(new Position(latitude.Value, longitude.Value));
        }

        static double? Setting(string name) =>
            double.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (double?)null;
    }

    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }
}
