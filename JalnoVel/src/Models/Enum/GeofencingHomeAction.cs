/*
 * Action tied to the home geofence: either do nothing or set a mode.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum GeofencingHomeAction
    {
        NoAction,
        SetMode,
    }
}
