using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Class representing a Warning Device zigbee channel derived from ZigbeeActuatorChannel as first actuation mode of the general WarningDevice channel. 
    /// </summary>
    [TSInclude]
    public class WarningDeviceZigbeeActuatorChannel : ZigbeeActuatorChannel, IIASWD
    {
        #region Actions
        /// <summary>
        ///  Start warning with configurable period in s.
        /// </summary>
        /// <param name="duration">Duration of the siren in seconds ( from 1 to 65535s)</param>
        [Actionable]
        [Range(1, 65535)]
        [ActuationMode(ActuationModes.IASWD)]
        public virtual void StartWarning(ushort duration)
        {
        }


        /// <summary>
        /// Stop warning.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.IASWD)]
        public virtual void StopWarning()
        {
        }
        #endregion
    }
}
