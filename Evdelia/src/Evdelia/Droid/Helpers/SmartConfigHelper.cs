/*
 * Creates the EspTouch library's smart-config task, aimed at the thermostat's address and port from
 * the settings file.
 */
using EspTouchMultiPlatformLIbrary;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.SmartConfigHelper))]
namespace Evdelia.Droid.Helpers
{
    public class SmartConfigHelper : ISmartConfigHelper
    {
        public ISmartConfigTask CreatePlatformTask()
        {
            return new SmartConfigTask(ServerParamsHelper.ThermostatAccessPointAddress, ServerParamsHelper.ThermostatAccessPointPort);
        }
    }
}
