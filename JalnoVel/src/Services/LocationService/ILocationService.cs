/*
 * Offers a one-shot GPS position request and an observable of whether GPS is enabled.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace JalnoVel.Services.LocationService
{
    public interface ILocationService
    {
        Task<Position> RequestCurrentPosition();
        IObservable<bool> GetGpsIsEnabledSubject();
    }
}
