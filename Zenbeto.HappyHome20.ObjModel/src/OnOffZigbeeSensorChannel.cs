using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class OnOffZigbeeSensorChannel :
        ZigbeeSensorChannel,
        IOnOffSensor,
        ITimedSensor,
        IDelayedSensor,
        ILockSensor,
        IPriorityOnOffSensor
    {
        #region Properties
        /// <summary>
        /// On-Off state property. Maps property OnOff.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.OnOff)]
        public IStateProperty<bool> OnOff { get; protected set; }

        /// <summary>
        /// IsTimingActive state property. Maps properties IsTimingActive and IsTimingDisabled, or maps property IsTimingActive in case the object does not have IsTimingDisabled
        /// </summary>
        [Loggable]
        [IsBinding]
        [ActuationMode(ActuationModes.Timed)]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        /// <summary>
        /// IsDelayedActive state property. Maps properties IsDelayedActive and IsDelayedDisabled, or maps property IsDelayedActive in case the object does not have IsTimingDisabled
        /// </summary>
        [Loggable]
        [IsBinding]
        [ActuationMode(ActuationModes.Delayed)]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        /// <summary>
        /// Forcing value state property. Maps status on-off and commands on/off.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public IStateProperty<bool> ForceValue { get; protected set; }

        /// <summary>
        /// Forcing control state property. Maps status on-off and commands on/off.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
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

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public OnOffZigbeeSensorChannel() : base()
        {
            OnOff = new StateProperty<bool>(this, nameof(OnOff),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, On },
                        { false, Off }
                    }
            );

            #region TIMING
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));
            #endregion

            #region DELAY
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));
            #endregion

            #region Forcing

            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);

            #endregion
        }
        #endregion

        #region Methods
        /// <summary>
        /// Function that generates an actuator channel from a sensor channel
        /// </summary>
        /// <returns>OnOffZigbeeActuatorChannel</returns>
        public OnOffZigbeeActuatorChannel ToActuator()
         => new OnOffZigbeeActuatorChannel()
         {
             ActuationModesMap = ActuationModesMap,
             IsVirtual = true,
         };
        #endregion
    }
}
