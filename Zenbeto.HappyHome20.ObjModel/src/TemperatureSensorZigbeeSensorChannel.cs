/*
 * Exposes a Zigbee temperature reading in °C as one loggable, binding state property. Like the
 * WiFi variant, it names no DependantComObjs and declares no Range.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Temperature sensor on Zigbee bus
    /// </summary>
    [Attributes.TSInclude]
    public class TemperatureSensorZigbeeSensorChannel : ZigbeeSensorChannel, ITemperatureSensor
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
        public TemperatureSensorZigbeeSensorChannel() : base()
        {
            // Built without a setter, so this class supplies no method for the property to call.
            Temperature = new StateProperty<float>(this, nameof(Temperature));
        }
    }
}
