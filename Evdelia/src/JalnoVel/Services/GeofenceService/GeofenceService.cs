/*
 * Namespace of the geofence service parts; the Android service itself is
 * JalnoVel.Droid.Services.GeofenceService and its region events go to CrossGeofenceListener.
 */
namespace JalnoVel.Services.GeofenceService
{
}
