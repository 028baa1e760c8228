using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// The KNX actuator channel associated with a burglar alarm device sector.
    /// </summary>
    [Attributes.TSInclude]
    public class BurglarAlarmSectorKNXActuatorChannel : KNXActuatorChannel, ActuationModesInterfaces.IEnableDisable, ActuationModesInterfaces.IOnOff, ActuationModesInterfaces.ICanEnable
    {
        #region IEnableDisable        
        [Attributes.Loggable]
        [Attributes.Settable]
        [Attributes.ActuationMode(ActuationModes.EnableDisable)]
        [Attributes.DependantComObjs("Enable")]
        public IStateProperty<bool> IsEnabled { get; protected set; }        
        #endregion  // IEnableDisable

        #region ICanEnable
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.CanEnable)]
        [Attributes.DependantComObjs("CanEnable")]
        public IStateProperty<bool> CanEnable { get; protected set; }
        #endregion // ICanEnable

        public IStateProperty<bool> OnOff => IsEnabled;

        #region IEnableDisable

        /// <summary>
        /// Command to enable the region.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.EnableDisable)]
        public virtual void Enable() { }

        /// <summary>
        /// Command to disable the region.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.EnableDisable)]
        public virtual void Disable() { }

        #endregion // IEnableDisable

        /// <summary>
        /// Command to toggle the state.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle() { }

        #region IOnOff

        /// <summary>
        /// Command to go in the on state.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void On() { Enable(); }

        /// <summary>
        /// Command to go in the off state.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void Off() { Disable(); }

        #endregion //IOnOff

        /// <summary>
        /// Creates a new instance of <see cref="BurglarAlarmSectorKNXActuatorChannel"/>.
        /// </summary>
        public BurglarAlarmSectorKNXActuatorChannel()
            : base()
        {
            IsEnabled = new StateProperty<bool>(this, nameof(IsEnabled), new Dictionary<bool, System.Action> { [true] = Enable, [false] = Disable });
            CanEnable = new StateProperty<bool>(this, nameof(CanEnable));
        }
    }
}
