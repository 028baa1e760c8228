using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Class derived from OnOffZigbee as sencond actuation mode of the general OnOff channel and that represents a previously mapped Presence object. 
    /// </summary>
    [TSInclude]
    public class OnOffActuatorZigbeeActuatorChannel : OnOffZigbeeActuatorChannel, IPresenceTrigger
    {
        #region properties 
        /// <summary>
        /// IsOccupied state property. Maps the occupancy status.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PresenceTrigger)]
        public IStateProperty<bool> IsOccupied { get; protected set; }

        #endregion

        #region Actions
        /// <summary>
        /// Action method executed when the area becomes occupied.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PresenceTrigger)]
        public virtual void OccupiedAction()
        {
        }


        /// <summary>
        /// Action method executed when the area becomes free.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PresenceTrigger)]
        public virtual void FreeAction()
        {
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public OnOffActuatorZigbeeActuatorChannel() : base()
        {
            IsOccupied = new StateProperty<bool>(this, nameof(IsOccupied),
                    new System.Collections.Generic.Dictionary<bool, System.Action>()
                    {
                        { true, OccupiedAction },
                        { false, FreeAction }
                    }
            );
        }
    }
}
