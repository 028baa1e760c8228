using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Humidity sensor on WiFi bus
    /// </summary>
    [Attributes.TSInclude]
    public class HumiditySensorWiFiSensorChannel : WiFiSensorChannel, IHumiditySensor
    {
        /// <summary>
        /// The sensor humidity
        /// </summary>
        [Attributes.Range(0, 1), Attributes.Unit("%"), Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.Humidity)]
        public IStateProperty<float> Humidity { get; protected set; }


        /// <summary>
        /// Ctor
        /// </summary>
        public HumiditySensorWiFiSensorChannel() : base()
        {
            Humidity = new StateProperty<float>(this, nameof(Humidity));
        }
    }
}
