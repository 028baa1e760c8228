/*
 * Simulates a thermostat's live connection without any network. Subscribing to the returned
 * observable pushes a burst of property updates built from the thermostat's current feedback
 * values. The connection flag comes first, then values for the thermostat, sensors, valve
 * controller and humidity controller in a fixed order. Three seconds later one more update reports
 * the humidifier as on. Each subscription runs the whole sequence again, and the stream never
 * calls OnCompleted.
 */
using System;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using JalnoVel.Helpers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Services.CacheService;
using Zenbeto.HappyHome20.ObjModel;
using static JalnoVel.Services.WebSocketService.WebSocketService;

namespace JalnoVel.Services.WebSocketService
{
    /// <summary>
    /// Implements IWebSocketService with one method, which builds its updates from the model
    /// objects passed to it.
    /// </summary>
    public class MockWebSockerService : IWebSocketService
    {
        protected readonly ICacheService CacheService;

        /// <summary>
        /// Can be built with no argument, which leaves CacheService null; no code in this class
        /// reads it.
        /// </summary>
        public MockWebSockerService(ICacheService cacheService = null)
        {
            CacheService = cacheService;
        }

        /// <summary>
        /// Values are read from the thermostat when a subscriber attaches, not when this method is
        /// called. The thermostat and each channel object it reaches must be non-null at that
        /// point, or the subscription throws.
        /// </summary>
        public IObservable<WebSocketData> OpenWsConnectionForThermostat(Thermostat thermostat)
        {
            // With no scheduler applied, the subscribe delegate runs inside Subscribe, so a
            // subscriber receives every initial update before Subscribe returns.
            return Observable.Create<WebSocketData>(observer =>
            {
                // This update carries no channel, and like every PropertyValue its value is text;
                // here it is the string True.
                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = null,
                    PropertyName = "IsConnected",
                    PropertyValue = "True"
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "HvacCurrentMode",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.HvacCurrentMode.Feedback.ToString()
                });

                // The previous mode is always reported as Manual, whatever the thermostat holds.
                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "HvacPreviousMode",
                    PropertyValue = HvacMode.Manual.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "CurrentHeatCool",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.CurrentHeatCool.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "CurrentSetpoint",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.CurrentSetpoint.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "Setpoint",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.Setpoint.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "SetpointMode",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.SetpointMode.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "IsThermostatInManualMode",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.IsThermostatInManualMode.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "IsSetpointForced",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.IsSetpointForced.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ThermoICE,
                    PropertyName = "ThermalComfortReached",
                    PropertyValue = thermostat.ThermoIceWiFiActuatorChannel.ThermalComfortReached.Feedback.ToString()                
                });

                // Numbers are formatted in the current culture, then each comma becomes a dot. For
                // example, a culture that writes 21,5 still sends 21.5, so consumers always see a
                // dot decimal separator.
                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.TemperatureSensor,
                    PropertyName = "Temperature",
                    PropertyValue = thermostat.TemperatureSensorWiFiSensorChannel.Temperature.Feedback.ToString(CultureInfo.CurrentCulture).Replace(",", ".")
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.HumiditySensor,
                    PropertyName = "Humidity",
                    PropertyValue = thermostat.HumiditySensorWiFiSensorChannel.Humidity.Feedback.ToString(CultureInfo.CurrentCulture).Replace(",", ".")
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ValveController,
                    PropertyName = "HeatOnOff",
                    PropertyValue = thermostat.RemoteValveControllerWiFiActuatorChannel.HeatOnOff.Feedback.ToString()
                });

                // Aperture values go through the same culture formatting and comma replacement as
                // temperature and humidity.
                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ValveController,
                    PropertyName = "HeatAperture",
                    PropertyValue = thermostat.RemoteValveControllerWiFiActuatorChannel.HeatAperture.Feedback.ToString(CultureInfo.CurrentCulture).Replace(",", ".")
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ValveController,
                    PropertyName = "CoolOnOff",
                    PropertyValue = thermostat.RemoteValveControllerWiFiActuatorChannel.CoolOnOff.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.ValveController,
                    PropertyName = "CoolAperture",
                    PropertyValue = thermostat.RemoteValveControllerWiFiActuatorChannel.CoolAperture.Feedback.ToString(CultureInfo.CurrentCulture).Replace(",", ".")
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.HumidityController,
                    PropertyName = "HumidifierOnOff",
                    PropertyValue = thermostat.RemoteHumidityControllerWiFiActuatorChannel.HumidifierOnOff.Feedback.ToString()
                });

                observer.OnNext(new WebSocketData
                {
                    ThermoIceChannel = ThermoIceChannel.HumidityController,
                    PropertyName = "DehumidifierOnOff",
                    PropertyValue = thermostat.RemoteHumidityControllerWiFiActuatorChannel.DehumidifierOnOff.Feedback.ToString()
                });
                // The timer fires once, after three seconds, on Rx's default time-based scheduler,
                // so this update can arrive on a different thread from the initial burst. It sends
                // True even if the value sent just above was False. The timer's subscription is
                // not part of the disposable returned below.
                Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(timer =>
                {
                    observer.OnNext(new WebSocketData
                    {
                        ThermoIceChannel = ThermoIceChannel.HumidityController,
                        PropertyName = "HumidifierOnOff",
                        PropertyValue = true.ToString()
                    });
                });
                // Disposing the subscription writes a log line through TKLog and does nothing
                // else.
                return Disposable.Create(() => { TKLog.Log("WebSocket disposed"); });
            });
        }
    }
}
