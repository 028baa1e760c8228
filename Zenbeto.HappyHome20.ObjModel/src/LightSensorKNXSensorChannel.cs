/*
 * Models a KNX light sensor channel whose single float state, Lux, is tied to the "Lux" com object
 * and shown with zero decimals.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class LightSensorKNXSensorChannel : KNXSensorChannel, ILightIntensitySensor
    {
        [Decimals(0)]
        [Unit("Lux")]
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.LightIntensity)]
        [DependantComObjs("Lux")]
        public IStateProperty<float> Lux { get; protected set; }


        public LightSensorKNXSensorChannel()
        {
            // The owner and name passed here let the state property identify itself; Lux is
            // non-null after construction.
            Lux = new StateProperty<float>(this, nameof(Lux));
        }
    }
}
