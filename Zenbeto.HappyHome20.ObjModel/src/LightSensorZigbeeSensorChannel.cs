/*
 * Models a Zigbee light sensor channel holding one float Lux state, marked for zero decimals and
 * the Lux unit, without a dependent com object.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class LightSensorZigbeeSensorChannel : ZigbeeSensorChannel, ILightIntensitySensor
    {
        [Decimals(0)]
        [Unit("Lux")]
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.LightIntensity)]
        public IStateProperty<float> Lux { get; protected set; }


        public LightSensorZigbeeSensorChannel()
        {
            // Created with its owner and name so Lux is never null once constructed.
            Lux = new StateProperty<float>(this, nameof(Lux));
        }
    }
}
