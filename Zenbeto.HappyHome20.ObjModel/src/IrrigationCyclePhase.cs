/*
 * Describes one phase of an irrigation cycle: the irrigator channel to drive, an optional water
 * sensor channel, timing and repetition counts, and a multiplier that defaults to 1.
 */
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.HappyHome20.ObjModel.Utils;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public class IrrigationCyclePhase
    {

        public FunctionChannel WaterSensorFunctionChannel;

        public IOnOff IrrigatorFunctionChannel;

        public int Duration;
        public int PauseTime;
        public int NumberOfRepetitions;
        public double PercentageMultiplier = 1;

        [ExcludeFromJson]
        public IOnOff Irrigator {
            get {
                return IrrigatorFunctionChannel; }}
        [ExcludeFromJson]
        public IOnOffSensor WaterSensor
        {
            get
            {
                // Null when no sensor channel is set; otherwise HappyHomeClassesUtils presents the
                // channel as an on/off sensor.
                return WaterSensorFunctionChannel == null ? null :
                        HappyHomeClassesUtils.AsOnOffSensor(WaterSensorFunctionChannel);
            }
        }
    }
}
