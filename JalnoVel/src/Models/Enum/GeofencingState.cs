/*
 * Inside or outside home, as stored in the cache's LastGeofenceStates and sent through the REST
 * geofencing calls.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum GeofencingState
    {
        IN_HOME,
        OUT_HOME
    }
}
