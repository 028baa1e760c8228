/*
 * Connects bound clients to `GeofenceService`. The binder carries the service instance. The
 * connection stores that binder when Android reports the bind, raises `ServiceConnected` and then
 * starts geofencing updates. On disconnect it marks the binder unbound.
 */
using System;

using Android.Content;
using Android.OS;

namespace JalnoVel.Droid.Services
{
    public class GeofencingServiceBinder : Binder
    {
        public GeofenceService Service { get; }
        public bool IsBound { get; set; }

        public GeofencingServiceBinder(GeofenceService service)
        {
            Service = service;
        }
    }

    public class GeofencingServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public event EventHandler<ServiceConnectedEventArgs> ServiceConnected;
        public GeofencingServiceBinder Binder { get; set; }

        public GeofencingServiceConnection(GeofencingServiceBinder binder)
        {
            // A null argument leaves `Binder` unset until `OnServiceConnected` supplies one.
            if (binder != null)
            {
                Binder = binder;
            }
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // Any other `IBinder` type fails the cast and skips the whole block: no event is
            // raised and no updates start.
            var geofencingServiceBinder = service as GeofencingServiceBinder;
            if (geofencingServiceBinder != null)
            {
                Binder = geofencingServiceBinder;
                Binder.IsBound = true;
                // Handlers run before `StartGeofencingUpdates`, so they observe the service before
                // updates begin.
                ServiceConnected?.Invoke(this, new ServiceConnectedEventArgs() { Binder = service });
                geofencingServiceBinder.Service.StartGeofencingUpdates();
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            // This assumes `Binder` was set in the constructor or on connect. Otherwise it is null
            // here.
            Binder.IsBound = false;
        }
    }

    public class ServiceConnectedEventArgs : EventArgs
    {
        public IBinder Binder { get; set; }
    }
}
