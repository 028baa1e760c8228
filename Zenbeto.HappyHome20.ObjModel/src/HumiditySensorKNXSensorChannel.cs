/*
 * Exposes a KNX humidity reading as one loggable state property tied to the "Humidity" KNX object.
 * Its Range attribute bounds it to 0 to 1 while its unit reads %.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Humidity sensor on KNX bus
    /// </summary>
    [Attributes.TSInclude]
    public class HumiditySensorKNXSensorChannel : KNXSensorChannel, IHumiditySensor
    {
        /// <summary>
        /// The sensor humidity
        /// </summary>
        [Attributes.Range(0, 1), Attributes.Unit("%"), Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.Humidity)]
        [Attributes.DependantComObjs("Humidity")]
        public IStateProperty<float> Humidity { get; protected set; }

       
        /// <summary>
        /// Ctor
        /// </summary>
        public HumiditySensorKNXSensorChannel() : base()
        {
            // No setter is passed, and the property has no Settable attribute, unlike the HVAC
            // channels.
            Humidity = new StateProperty<float>(this, nameof(Humidity));
        }
    }
}
