using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// RemoteValveController device on KNX bus
    /// </summary>
    [Attributes.TSInclude]
    public class RemoteValveControllerKNXSensorChannel : KNXSensorChannel, IProportionalValveSensor, IValveSensor
    {
        #region Proportional Valve

        /// <summary>
        /// Percentage of the heat valve aperture
        /// </summary>
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.ProportionalValve)]
        [Attributes.DependantComObjs("PropValveHeat", "PropValveCoolHeat")]
        public IStateProperty<float> HeatAperture { get; protected set; }

        /// <summary>
        /// Percentage of the cool valve aperture
        /// </summary>
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.ProportionalValve)]
        [Attributes.DependantComObjs("PropValveCool", "PropValveCoolHeat")]
        public IStateProperty<float> CoolAperture { get; protected set; }

        #endregion


        #region OnOff valve

        /// <summary>
        /// True if heat valve is open
        /// </summary>
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.Valve)]
        [Attributes.DependantComObjs("ValveHeat", "ValveCoolHeat", "PropValveHeat", "PropValveCoolHeat")]
        public IStateProperty<bool> HeatOnOff { get; protected set; }

        /// <summary>
        /// True if cool valve is open
        /// </summary>
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.Valve)]
        [Attributes.DependantComObjs("ValveCool", "ValveCoolHeat", "PropValveCool", "PropValveCoolHeat")]
        public IStateProperty<bool> CoolOnOff { get; protected set; }

        #endregion

        /// <summary>
        /// Ctor
        /// </summary>
        public RemoteValveControllerKNXSensorChannel() : base()
        {
            HeatAperture = new StateProperty<float>(this, nameof(HeatAperture));
            CoolAperture = new StateProperty<float>(this, nameof(CoolAperture));


            HeatOnOff = new StateProperty<bool>(this, nameof(HeatOnOff));
            CoolOnOff = new StateProperty<bool>(this, nameof(CoolOnOff));
        }

        /// <summary>
        /// Converts this to a Virtual actuator channel
        /// </summary>
        /// <returns></returns>
        public RemoteValveControllerKNXActuatorChannel ToActuator() => new RemoteValveControllerKNXActuatorChannel() { ActuationModesMap = ActuationModesMap, IsVirtual = true };

    }
}
