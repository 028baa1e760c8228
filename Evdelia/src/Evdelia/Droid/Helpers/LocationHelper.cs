/*
 * Feeds the shared code's GPS-enabled subject from the location-provider receiver. The receiver is
 * registered once for providers-changed broadcasts; a later subject replaces the earlier one.
 */
using System.Reactive.Subjects;
using Android.App;
using Android.Content;
using Android.Locations;
using JalnoVel.Droid.Receivers;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.LocationHelper))]
namespace Evdelia.Droid.Helpers
{
    public class LocationHelper : ILocationHelper
    {
        private LocationReceiver _locationReceiver;

        public void SetGpsIsEnabledSubject(ISubject<bool> gpsIsEnabledSubject)
        {
            if (_locationReceiver == null)
            {
                _locationReceiver = new LocationReceiver();
                Application.Context.RegisterReceiver(_locationReceiver, new IntentFilter(LocationManager.ProvidersChangedAction));
            }
            _locationReceiver.GpsIsEnabledSubject = gpsIsEnabledSubject;
        }
    }
}
