using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// The KNX actuator channel associated with a burglar alarm device sensor.
    /// </summary>
    [Attributes.TSInclude]
    public class BurglarAlarmSensorIncludeExcludeKNXActuatorChannel : KNXActuatorChannel, ActuationModesInterfaces.IIncludeExclude, ActuationModesInterfaces.IOnOff
    {
        #region IIncludeExclude        
        [Attributes.Loggable]
        [Attributes.Settable]
        [Attributes.ActuationMode(ActuationModes.IncludeExclude)]
        [Attributes.DependantComObjs("IncludeExclude")]
        public IStateProperty<bool> IsIncluded { get; protected set; }
        #endregion  // IIncludeExclude

        public IStateProperty<bool> OnOff => IsIncluded;

        #region IIncludeExclude

        /// <summary>
        /// Command to include the sensor.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.IncludeExclude)]
        public virtual void Include() { }

        /// <summary>
        /// Command to exclude the sensor.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.IncludeExclude)]
        public virtual void Exclude() { }

        #endregion // IIncludeExclude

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
        public virtual void On() { Include(); }

        /// <summary>
        /// Command to go in the off state.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void Off() { Exclude(); }

        #endregion //IOnOff

        /// <summary>
        /// Creates a new instance of <see cref="BurglarAlarmSensorIncludeExcludeKNXActuatorChannel"/>.
        /// </summary>
        public BurglarAlarmSensorIncludeExcludeKNXActuatorChannel()
            : base()
        {
            IsIncluded = new StateProperty<bool>(this, nameof(IsIncluded), new Dictionary<bool, System.Action> { [true] = Include, [false] = Exclude });
        }
    }
}
