/*
 * Exposes a WiFi temperature reading in °C as one loggable, binding state property. Unlike the KNX
 * variant, it names no DependantComObjs.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Temperature sensor on WiFi bus
    /// </summary>
    [Attributes.TSInclude]
    public class TemperatureSensorWiFiSensorChannel : WiFiSensorChannel, ITemperatureSensor
    {
        /// <summary>
        /// The sensor temperature
        /// </summary>
        [Attributes.Unit("°C"), Attributes.Loggable]
        [Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.Temperature)]
        public IStateProperty<float> Temperature { get; protected set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public TemperatureSensorWiFiSensorChannel() : base()
        {
            // No setter is passed here, and nameof keeps the stored name matching the property.
            Temperature = new StateProperty<float>(this, nameof(Temperature));
        }
    }
}
