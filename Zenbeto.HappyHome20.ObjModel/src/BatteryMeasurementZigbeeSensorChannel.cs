/*
 * Models a Zigbee sensor channel that reports battery level as a float state property, created in
 * the constructor under its own name.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class BatteryMeasurementZigbeeSensorChannel : ZigbeeSensorChannel, ActuationModesInterfaces.IBatteryLevelSensor
    {
        /// <summary>
        /// The attributes declare a 0 to 1 range with unit %.
        /// </summary>
        [Attributes.Range(0, 1)]
        [Attributes.Unit("%")]
        [Attributes.Loggable]
        [Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.BatteryLevel)]
        public IStateProperty<float> BatteryLevel { get; protected set; }

        public BatteryMeasurementZigbeeSensorChannel()
            : base()
        {
            this.BatteryLevel = new StateProperty<float>(this, nameof(BatteryLevel));
        }
    }
}
