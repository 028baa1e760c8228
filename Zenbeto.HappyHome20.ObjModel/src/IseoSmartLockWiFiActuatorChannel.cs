using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class IseoSmartLockWiFiActuatorChannel : WiFiActuatorChannel, ActuationModesInterfaces.ILock, ActuationModesInterfaces.IOpenClose
    {
        #region ILock
        [Attributes.Loggable]
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public IStateProperty<bool> IsLocked { get; protected set; }

        /// <summary>
        /// Checks if the device is physically open.
        /// </summary>
        [Attributes.Loggable]
        [Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.OpenClose)]
        public IStateProperty<bool> IsOpen { get; protected set; }
        #endregion // ILock

        #region IOpenClose

        /// <summary>
        /// Command to open the relay.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OpenClose)]
        public virtual void Open() { Unlock(); }

        /// <summary>
        /// Command to close the relay.
        /// </summary>
        [Attributes.ActuationMode(ActuationModes.OpenClose)]
        public virtual void Close() { Lock(); }
        #endregion // IOpenClose

        /// <summary>
        /// Command to lock the device.
        /// </summary>
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public virtual void Lock() { }

        /// <summary>
        /// Command to unlock the device.
        /// </summary>
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IseoSmartLockWiFiActuatorChannel()
        {
            IsLocked = new StateProperty<bool>(this, nameof(IsLocked), new Dictionary<bool, System.Action> { [true] = Lock, [false] = Unlock });
            IsOpen = new VirtualStateProperty<bool>(this, nameof(IsOpen), () => !IsLocked.Feedback, (value) => IsLocked.State = !value);
        }
    }
}
