// Stands in for Plugin.Geofence (CrossGeofence): region monitoring kept in memory. The stand-in device reports
// the phone's location with ReportLocation; each monitored region the phone enters or leaves is passed to the
// listener given to Initialize<T> (within the radius = inside). Regions are not kept across runs.
using System;
using System.Collections.Generic;

namespace Plugin.Geofence
{
    /// <summary>
    /// Only entry and exit exist here, while the plugin's enum also has Stayed and Unknown, so no
    /// stay transition is ever reported and NotifyOnStay has no effect in this stub.
    /// </summary>
    public enum GeofenceTransition { Entered, Exited }

    public class GeofenceResult
    {
        public string RegionId { get; set; }
        public GeofenceTransition Transition { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IGeofenceListener
    {
        void OnAppStarted();
        void OnRegionStateChanged(GeofenceResult result);
    }

    public class GeofenceCircularRegion
    {
        /// <summary>
        /// The persistent, showEntryNotification, showExitNotification and showStayNotification
        /// arguments are dropped without being stored, where the plugin keeps them on the region.
        /// </summary>
        public GeofenceCircularRegion(string id, double centerLatitude, double centerLongitude, double radius, bool notifyOnEntry = true, bool notifyOnExit = true,
            bool notifyOnStay = false, bool showNotification = true, bool persistent = true, bool showEntryNotification = true, bool showExitNotification = true,
            bool showStayNotification = true)
        {
            Id = id;
            Latitude = centerLatitude;
            Longitude = centerLongitude;
            Radius = radius;
            NotifyOnEntry = notifyOnEntry;
            NotifyOnExit = notifyOnExit;
            NotifyOnStay = notifyOnStay;
            ShowNotification = showNotification;
        }

        public string Id { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        public double Radius { get; }
        public bool NotifyOnEntry { get; set; }
        public bool NotifyOnExit { get; set; }
        public bool NotifyOnStay { get; set; }
        public bool ShowNotification { get; set; }
    }

    public class Geofence
    {
        readonly Dictionary<string, GeofenceCircularRegion> _regions = new Dictionary<string, GeofenceCircularRegion>();
        readonly HashSet<string> _inside = new HashSet<string>();
        (double Latitude, double Longitude)? _location;

        // A copy, so callers may enumerate while regions change.
        public IReadOnlyDictionary<string, GeofenceCircularRegion> Regions
        {
            get { lock (_regions) return new Dictionary<string, GeofenceCircularRegion>(_regions); }
        }

        public bool IsMonitoring
        {
            get { lock (_regions) return _regions.Count > 0; }
        }

        public void StartMonitoring(GeofenceCircularRegion region)
        {
            (double Latitude, double Longitude)? location;
            lock (_regions)
            {
                _regions[region.Id] = region;
                _inside.Remove(region.Id);
                location = _location;
            }
            // A region that starts around the phone is entered at once.
            if (location.HasValue)
                ReportLocation(location.Value.Latitude, location.Value.Longitude);
        }

        public void StopMonitoring(string regionId)
        {
            lock (_regions)
            {
                _regions.Remove(regionId);
                _inside.Remove(regionId);
            }
        }

        public void ReportLocation(double latitude, double longitude)
        {
            var results = new List<GeofenceResult>();
            lock (_regions)
            {
                _location = (latitude, longitude);
                foreach (var region in _regions.Values)
                {
                    var inside = DistanceMeters(latitude, longitude, region.Latitude, region.Longitude) <= region.Radius;
                    if (inside == _inside.Contains(region.Id))
                        continue;
                    if (inside) _inside.Add(region.Id); else _inside.Remove(region.Id);
                    // ShowNotification is never read here, so no notification is shown for a
                    // transition, unlike the plugin, which posts one when the flag is set.
                    if (inside ? region.NotifyOnEntry : region.NotifyOnExit)
                        results.Add(new GeofenceResult { RegionId = region.Id, Transition = inside ? GeofenceTransition.Entered : GeofenceTransition.Exited, Latitude = latitude, Longitude = longitude });
                }
            }
            results.ForEach(result => CrossGeofence.GeofenceListener?.OnRegionStateChanged(result));
        }

        static double DistanceMeters(double lat1, double lon1, double lat2, double lon2)
        {
            double rad(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }

    public static class CrossGeofence
    {
        public static Geofence Current { get; } = new Geofence();
        public static IGeofenceListener GeofenceListener { get; private set; }

        public static void Initialize<T>() where T : IGeofenceListener, new()
        {
            GeofenceListener = new T();
        }
    }
}
