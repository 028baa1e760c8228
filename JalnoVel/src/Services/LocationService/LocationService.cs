/*
 * Exposes the device's location-services state as an observable, and reads the current position
 * after checking the location permission. The state stream is a BehaviorSubject seeded with the
 * geolocator's current value and handed to the platform ILocationHelper. A position request runs
 * on the main thread and returns null whenever it cannot produce a position.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using JalnoVel.Helpers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace JalnoVel.Services.LocationService
{
    public class LocationService : ILocationService
    {
        private BehaviorSubject<bool> _gpsIsEnabledSubject;

        public LocationService()
        {
            var locationHelper = DependencyService.Get<ILocationHelper>();
            _gpsIsEnabledSubject = new BehaviorSubject<bool>(CrossGeolocator.Current.IsGeolocationEnabled);
            locationHelper.SetGpsIsEnabledSubject(_gpsIsEnabledSubject);
        }

        /// <summary>
        /// AsObservable hides the subject, so subscribers cannot push values. Because it is a
        /// BehaviorSubject, each new subscriber gets the latest state straight away.
        /// </summary>
        public IObservable<bool> GetGpsIsEnabledSubject()
        {
            return _gpsIsEnabledSubject.AsObservable();
        }

        public async Task<Position> RequestCurrentPosition()
        {
            // The permission check must run on the main thread. The TaskCompletionSource carries
            // its result back to the awaiting caller.
            var tcs = new TaskCompletionSource<Position>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                    if (status == PermissionStatus.Granted)
                    {
                        tcs.TrySetResult(await GetCurrentPosition());
                    }
                    // After a result has been set, this TrySetResult has no effect. It completes
                    // the task with null only when permission was not granted.
                    tcs.TrySetResult(null);
                }
                catch (Exception)
                {
                    tcs.TrySetResult(null);
                }
            });
            return await tcs.Task;
        }

        private async Task<Position> GetCurrentPosition()
        {
            Position position = null;
            // Returns null without asking for a fix when geolocation is turned off or not
            // available. Otherwise it waits up to ten seconds for a position.
            if (CrossGeolocator.Current.IsGeolocationEnabled && CrossGeolocator.Current.IsGeolocationAvailable)
            {
                CrossGeolocator.Current.DesiredAccuracy = 100;
                position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
            }
            return position;
        }
    }
}
