/*
 * Who may use geofencing: nobody, only administrators, or all users.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum GeofencingEnabling
    {
        Disabled,
        AdministratorOnly,
        AllUsers
    }
}
