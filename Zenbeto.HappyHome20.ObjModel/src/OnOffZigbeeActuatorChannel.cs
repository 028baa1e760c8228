using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class OnOffZigbeeActuatorChannel :
        ZigbeeActuatorChannel,
        IOnOff,
        ITimed,
        IDelayed,
        ILock,
        IPriorityOnOff
    {
        #region Properties
        /// <summary>
        /// On-Off state property. Mapes property OnOff.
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
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Timed)]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        /// <summary>
        /// IsDelayedActive state property. Maps properties IsDelayedActive and IsDelayedDisabled, or maps property IsDelayedActive in case the object does not have IsTimingDisabled
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Delayed)]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        /// <summary>
        /// IsLocked state property. Maps properties IsLocked
        /// </summary>
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.Lock)]
        public IStateProperty<bool> IsLocked { get; protected set; }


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

        #region ONOFF
        /// <summary>
        /// Method definition for On action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On()
        {

        }
        /// <summary>
        /// Method definition for Off action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off()
        {

        }
        /// <summary>
        /// Method definition for Toggle action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        {

        }
        #endregion

        #region TIMING
        /// <summary>
        /// Method definition for StartTiming action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StartTiming()
        {

        }
        /// <summary>
        /// Method definition for StopTiming action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StopTiming()
        {

        }
        /// <summary>
        /// Method definition for ToggleTiming action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void ToggleTiming()
        {

        }
        #endregion

        #region DELAYED
        /// <summary>
        /// Method definition for DelayedOn action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOn()
        {

        }
        /// <summary>
        /// Method definition for DelayedOff action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOff()
        {

        }
        /// <summary>
        /// Method definition for DelayedToggle action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedToggle()
        {

        }
        #endregion

        #region FORCING
        /// <summary>
        /// Method definition for PriorityOn action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOn()
        {

        }
        /// <summary>
        /// Method definition for PriorityOff action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOff()
        {

        }
        /// <summary>
        /// Method definition for PriorityNotSet action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityNotSet()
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

        #region LOCK
        /// <summary>
        /// Method definition for Lock action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        {

        }
        /// <summary>
        /// Method definition for Unlock action
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        {

        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public OnOffZigbeeActuatorChannel() : base()
        {
            #region ONOFF
            OnOff = new StateProperty<bool>(this, nameof(OnOff),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, On },
                        { false, Off }
                    }
            );
            #endregion

            #region TIMING
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, StartTiming },
                        { false, StopTiming }
                    }
            );
            #endregion

            #region DELAY
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, DelayedOn },
                        { false, DelayedOff }
                    }
            );
            #endregion

            #region LOCK
            IsLocked = new StateProperty<bool>(this, nameof(IsLocked),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, Lock },
                        { false, Unlock }
                    }
            );
            #endregion

            #region Forcing

            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);

            #endregion
        }
        #endregion
    }
}
