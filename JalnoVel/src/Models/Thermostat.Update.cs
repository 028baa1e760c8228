/*
 * Holds the thermostat's notification subjects and applies single property updates received over
 * the websocket. UpdateWithWebsocketData finds the channel named by the message and writes the
 * parsed value into that channel property's Feedback by reflection. It then assigns the same-named
 * Thermostat property, whose setter in the Property partial publishes to one of the subjects
 * declared here. Plain Subject instances reach only current subscribers, while the BehaviorSubject
 * instances also replay their latest value, starting from the initial value given here.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels;
using Newtonsoft.Json;
using Plugin.Multilingual;
using static JalnoVel.Services.WebSocketService.WebSocketService;
using static JalnoVel.Helpers.JsonCustomConverters.ZenbetoChannelConverter;

namespace JalnoVel.Models
{
    public partial class Thermostat
    {
        public Subject<bool> IsThermostatInManualModeObservable = new Subject<bool>();
        public Subject<float> TemperatureObservable = new Subject<float>();
        public Subject<double> SetpointObservable = new Subject<double>();
        public Subject<double> CurrentSetpointObservable = new Subject<double>();
        public BehaviorSubject<double> LastSetpointBs = new BehaviorSubject<double>(0);
        public Subject<decimal?> HumidityObservable = new Subject<decimal?>();
        public Subject<ThermoIceMode?> ModeObservable = new Subject<ThermoIceMode?>();
        public BehaviorSubject<ThermoIceMode?> HvacPreviousModeBs = new BehaviorSubject<ThermoIceMode?>(null);
        public BehaviorSubject<ThermoIceMode?> LastValidHvacModeBs = new BehaviorSubject<ThermoIceMode?>(null);
        public Subject<bool> IsSetpointForcedObservable = new Subject<bool>();
        public Subject<CoolHeatMode?> CurrentHeatCoolObservable = new Subject<CoolHeatMode?>();
        public Subject<bool?> CoolOnOffObservable = new Subject<bool?>();
        public Subject<bool?> HeatOnOffObservable = new Subject<bool?>();

        public Subject<bool?> HumidifierOnOffObservable = new Subject<bool?>();
        public Subject<bool?> DehumidifierOnOffObservable = new Subject<bool?>();
        public Subject<ThermoregulationProfileInterval> AutoThermoregulationProfileIntervalObservable = new Subject<ThermoregulationProfileInterval>();

        public BehaviorSubject<bool> IsConnectedBS = new BehaviorSubject<bool>(false);
        
        /// <summary>
        /// Throws for null data. A message without a channel can only change IsConnected, converted
        /// with Convert.ChangeType so that "true" and "False" both parse; any other channel-less
        /// property is ignored.
        /// </summary>
        public void UpdateWithWebsocketData(WebSocketData webSocketData)
        {
            // check if data is not null
            if (webSocketData == null)
            {
                throw new ArgumentNullException(nameof(webSocketData));
            }

            if (webSocketData.ThermoIceChannel == null)
            {
                if (webSocketData.PropertyName == nameof(IsConnected))
                {
                    IsConnected = (bool) Convert.ChangeType(webSocketData.PropertyValue, typeof(bool));
                }
                return;
            }

            // A channel value this switch does not list leaves channel null, and the update then
            // does nothing. A null channel property falls back to a new instance of its type, used
            // only for this update.
            FunctionChannel channel = null;
            switch (webSocketData.ThermoIceChannel)
            {
                case ThermoIceChannel.ThermoICE:
                    channel = ThermoIceWiFiActuatorChannel ?? new ThermoICEWiFiActuatorChannel();
                    break;
                case ThermoIceChannel.TemperatureSensor:
                    channel = TemperatureSensorWiFiSensorChannel ?? new TemperatureSensorWiFiSensorChannel();
                    break;
                case ThermoIceChannel.HumiditySensor:
                    channel = HumiditySensorWiFiSensorChannel ?? new HumiditySensorWiFiSensorChannel();
                    break;
                case ThermoIceChannel.ValveController:
                    channel = RemoteValveControllerWiFiActuatorChannel ??
                              new RemoteValveControllerWiFiActuatorChannel();
                    break;
                case ThermoIceChannel.HumidityController:
                    channel = RemoteHumidityControllerWiFiActuatorChannel ??
                              new RemoteHumidityControllerWiFiActuatorChannel();
                    break;
                case ThermoIceChannel.AuxTemperatureSensor:
                    channel = AuxTemperatureSensorWiFiSensorChannel ?? new TemperatureSensorWiFiSensorChannel();
                    break;
            }

            // Both lookups match the message's property name exactly against public properties.
            // The Thermostat one is optional and only decides whether a notification follows.
            var channelProperty = channel?.GetType().GetProperties()
                .FirstOrDefault(x => x.Name == webSocketData.PropertyName);
            var thisProperty = GetType().GetProperties().FirstOrDefault(x => x.Name == webSocketData.PropertyName);

            if (channelProperty != null)
            {
                // Line breaks are stripped and every dot becomes the current culture's decimal
                // separator, because Convert.ChangeType parses with the current culture. Under a
                // comma culture, "21.5" becomes "21,5" and converts to 21.5.
                var val = webSocketData.PropertyValue.Replace("\n", "").Replace("\r", "")
                        .Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                var propertyValue = channelProperty.GetValue(channel);

                try
                {
                    // The channel property must be a generic type whose first type argument is the
                    // Feedback type. A Nullable<T> argument is unwrapped to T for parsing.
                    var channelPropertyUnderlyingType = channelProperty.PropertyType.GetGenericArguments()[0];
                    var nullableType = channelPropertyUnderlyingType;
                    var isNullable = false;

                    if (channelPropertyUnderlyingType.Name == "Nullable`1")
                    {
                        isNullable = true;
                        channelPropertyUnderlyingType = channelPropertyUnderlyingType.GetGenericArguments()[0];
                    }

                    object thisValue;
                    // Enum names are parsed with Enum.Parse, and for a nullable enum an empty
                    // string yields null. The same parsed value is later assigned to the
                    // Thermostat property, so that property's type must accept it.
                    if (channelPropertyUnderlyingType.IsEnum)
                    {
                        object channelValue;
                        if (isNullable)
                        {
                            channelValue = string.IsNullOrEmpty(val) ? null : Activator.CreateInstance(nullableType, System.Enum.Parse(channelPropertyUnderlyingType, val));
                        }
                        else
                        {
                            channelValue = System.Enum.Parse(channelPropertyUnderlyingType, val);
                        }
                        thisValue = channelValue;
                        propertyValue.GetType().GetProperty(FeedbackPropertyName)
                            .SetValue(propertyValue, channelValue);
                    }
                    else
                    {
                        // Both conversions happen before any write, so a value the Thermostat
                        // property cannot take leaves the channel untouched. An empty string for a
                        // numeric type throws and is logged in the same way.
                        var channelValue = Convert.ChangeType(val, channelPropertyUnderlyingType);
                        var thisPropertyType = thisProperty == null
                            ? null
                            : (Nullable.GetUnderlyingType(thisProperty.PropertyType) ?? thisProperty.PropertyType);
                        thisValue = thisProperty == null
                            ? null
                            : Convert.ChangeType(val, thisPropertyType);
                        propertyValue.GetType().GetProperty(FeedbackPropertyName)
                            .SetValue(propertyValue, channelValue);
                    }

                    // The channel is written first so that setters which recompute from the
                    // channel, such as those of HvacCurrentMode or Humidity, publish the new
                    // state.
                    if (thisProperty != null)
                    {
                        thisProperty.SetValue(this, thisValue);
                    }
                }
                catch (Exception e)
                {
                    // Parse and reflection failures are only logged. In the enum path, the channel
                    // may already have been updated when this point is reached.
                    TKLog.Log("Exception: {0}", e.Message);
                }
            }
        }
    }
}
