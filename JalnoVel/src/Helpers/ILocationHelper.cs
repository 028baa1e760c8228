/*
 * Platform contract that is handed a boolean Rx subject for the GPS-enabled state.
 */
using System.Reactive.Subjects;

namespace JalnoVel.Helpers
{
    public interface ILocationHelper
    {
        void SetGpsIsEnabledSubject(ISubject<bool> gpsIsEnabledSubject);
    }
}
