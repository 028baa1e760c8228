/*
 * Platform contract that creates the EspTouch smart-config task for the running platform.
 */
using EspTouchMultiPlatformLIbrary;

namespace JalnoVel.Helpers
{
    public interface ISmartConfigHelper
    {
        ISmartConfigTask CreatePlatformTask();
    }
}
