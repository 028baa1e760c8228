/*
 * Exposes a KNX temperature reading in °C as one loggable, binding state property tied to the
 * "Temp" KNX object. It declares no Range attribute, so no bounds are set for it here.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Temperature sensor on KNX bus
    /// </summary>
    [Attributes.TSInclude]
    public class TemperatureSensorKNXSensorChannel : KNXSensorChannel, ITemperatureSensor
    {
        /// <summary>
        /// The sensor temperature
        /// </summary>
        [Attributes.Unit("°C"), Attributes.Loggable]
        [Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.Temperature)]
        [Attributes.DependantComObjs("Temp")]
        public IStateProperty<float> Temperature { get; protected set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public TemperatureSensorKNXSensorChannel() : base()
        {
            // Only the owner and name are given, with no setter, and the property is not marked
            // Settable.
            Temperature = new StateProperty<float>(this, nameof(Temperature));
        }
    }
}
