using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class DimmerKNXSensorChannel :
        KNXSensorChannel,
        IDimmingValueSensor,
        IOnOffSensor,
        IDimmingUpDownSensor,
        ITimedSensor,
        IDelayedSensor,
        ILockSensor,
        IPriorityOnOffSensor
    {
        #region properties
        /// <summary>
        /// Dimming value state property. Maps property DimmingValue.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.DimmingValue)]
        [DependantComObjs("DimValue")]
        public IStateProperty<float> DimmingValue { get; protected set; }

        /// <summary>
        /// On-Off state property. Mapes property OnOff.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.OnOff)]
        [DependantComObjs("DimValue")]
        public IStateProperty<bool> OnOff { get; protected set; }

        /// <summary>
        /// Dimming up/down state property. Maps property DimmingValue.
        /// </summary>
        [Loggable]
        [InternalUse]
        [IsBinding]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        [DependantComObjs("DimReg")]
        public IStateProperty<int> LastDimmingStep { get; protected set; }

        /// <summary>
        /// IsTimingActive state property. Maps properties IsTimingActive and IsTimingDisabled, or maps property IsTimingActive in case the object does not have IsTimingDisabled
        /// </summary>
        [Loggable]
        [IsBinding]
        [ActuationMode(ActuationModes.Timed)]
        [DependantComObjs]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        /// <summary>
        /// IsDelayedActive state property. Maps properties IsDelayedActive and IsDelayedDisabled, or maps property IsDelayedActive in case the object does not have IsTimingDisabled
        /// </summary>
        [Loggable]
        [IsBinding]
        [ActuationMode(ActuationModes.Delayed)]
        [DependantComObjs]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        /// <summary>
        /// Forcing value state property. Maps status on-off and commands on/off.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        [DependantComObjs(nameof(ActuationModes.PriorityOnOff))]
        public IStateProperty<bool> ForceValue { get; protected set; }

        /// <summary>
        /// Forcing control state property. Maps status on-off and commands on/off.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        [DependantComObjs(nameof(ActuationModes.PriorityOnOff))]
        public IStateProperty<bool> ForceControl { get; protected set; }
        #endregion

        #region Actions
        /// <summary>
        /// On action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On()
        {

        }
        /// <summary>
        /// Off action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off()
        {

        }
        /// <summary>
        /// Toggle action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        {

        }
        /// <summary>
        /// Dimming value dimming action. Dims the light to the desired dim value.
        /// </summary>
        /// <param name="value">New dim value</param>
        [Actionable]
        [Range(0, 1)]
        [AssociatedProperty(nameof(DimmingValue))]
        [ActuationMode(ActuationModes.DimmingValue)]
        public virtual void DimTo(float value)
        {

        }
        /// <summary>
        /// Method for forcing the ForceControl property
        /// </summary>
        /// <param name="v"> bool value </param>
        [AssociatedProperty(nameof(ForceControl))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v)
        {

        }
        /// <summary>
        /// Method for forcing the ForceValue property
        /// </summary>
        /// <param name="v"> bool value </param>
        [AssociatedProperty(nameof(ForceValue))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v)
        {

        }
        #endregion
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DimmerKNXSensorChannel() : base()
        {
            DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), (float value) => DimTo(value));

            OnOff = new StateProperty<bool>(this, nameof(OnOff),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, On },
                        { false, Off }
                    }
            );

            LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));
            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);

        }
        #endregion

        #region Methods

        /// <summary>
        /// Function that generates an actuator channel from a sensor channel
        /// </summary>
        /// <returns>DimmerKNXActuatorChannel</returns>
        public DimmerKNXActuatorChannel ToActuator()
         => new DimmerKNXActuatorChannel()
         {
             ActuationModesMap = ActuationModesMap,
             IsVirtual = true,
         };
        #endregion
    }
}
