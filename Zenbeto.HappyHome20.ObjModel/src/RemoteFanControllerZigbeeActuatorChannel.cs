using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// RemoteFanController on Zigbee bus
    /// </summary>
    [Attributes.TSInclude]
    public class RemoteFanControllerZigbeeActuatorChannel : ZigbeeActuatorChannel, IOnOff
    {
        /// <summary>
        /// True if relay is closed
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public IStateProperty<bool> OnOff { get; protected set; }

        /// <summary>
        /// Closes the relay
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void On() { }
        /// <summary>
        /// Opens the relay
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void Off() { }
        /// <summary>
        /// Toggles relay stat
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle() { }

        /// <summary>
        /// Ctor
        /// </summary>
        public RemoteFanControllerZigbeeActuatorChannel() : base()
        {
            OnOff = new StateProperty<bool>(this, "OnOff", new Dictionary<bool, System.Action>() { { true, On }, { false, Off } });
        }
    }
}
