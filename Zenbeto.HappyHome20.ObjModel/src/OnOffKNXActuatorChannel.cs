using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class OnOffKNXActuatorChannel : 
        KNXActuatorChannel,
        IOnOff,
        ITimed,
        IDelayed,
        ILock,
        IPriorityOnOff

    {

        #region State properties

        /// <summary>
        /// On-off state property. Maps status on-off and commands on/off.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.OnOff)]
        [DependantComObjs(nameof(OnOff))]
        public IStateProperty<bool> OnOff { get; protected set; }

        /// <summary>
        /// Timing state property. Maps statusCounter, bExecuteTiming, bBlockTiming
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Timed)]
        [DependantComObjs(nameof(ActuationModes.Timed))]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        /// <summary>
        /// Delay state property. Maps statusCounter, bExecuteDelay, bBlockDelay
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Delayed)]
        [DependantComObjs(nameof(ActuationModes.Delayed))]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        /// <summary>
        /// Lock state property. Maps intOn, intOff
        /// </summary>
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.Lock)]
        [DependantComObjs(nameof(ActuationModes.Lock))]
        public IStateProperty<bool> IsLocked { get; protected set; }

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

        #region ON-OFF

        /// <summary>
        /// Action method that directly executes the on-off with a request associated with a certain priority value. 
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On()
        {
        }

        /// <summary>
        /// Action method that directly executes the on-off with an off request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off()
        {
        }

        /// <summary>
        /// Action method that directly executes the on-off with a toggle request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        {
        }
        #endregion

        #region TIMING

        /// <summary>
        /// Action method that directly executes the timing with a request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StartTiming()
        {
        }

        /// <summary>
        /// Action method that directly executes the timing with a stop request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StopTiming()
        {
        }

        /// <summary>
        /// Action method that directly executes the timing with a toggle request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void ToggleTiming()
        {
        }
        #endregion

        #region DELAY

        /// <summary>
        /// Action method that directly executes the delay with a request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOn()
        {
        }

        /// <summary>
        /// Action method that directly executes the delay with a stop request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOff()
        {
        }

        /// <summary>
        /// Action method that directly executes the delay with a toggle request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedToggle()
        {
        }
        #endregion

        #region Forcing

        /// <summary>
        /// Action method that directly executes force control with a save request associated with a certain priority value
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOn()
        {
        }
        /// <summary>
        /// Action method that directly stops forcing with a released request associated with a certain priority value
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOff()
        {
        }

        /// <summary>
        /// Action method that directly carries out forcing with a priority not set request associated with a certain priority value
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

        #region Lock
        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        {
        }
        /// <summary>
        /// Action method that directly executes the unlock with a request associated with a certain priority value.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        {
        }
        #endregion


        #region CONSTRUCTORS

        /// <summary>
        /// Constructor.
        /// </summary>
        public OnOffKNXActuatorChannel() : base()
        {

            #region ON-OFF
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
