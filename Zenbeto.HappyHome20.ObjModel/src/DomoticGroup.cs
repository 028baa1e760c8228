/*
 * Groups sensor channels under a name, with shared settings and a dirty flag. An association
 * describes how a sensor reaches an actuator: the target actuator, the actuation mode on each
 * side, and its settings. Bus-specific subclasses add the source and destination addresses as
 * Zigbee endpoints or KNX group addresses.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// This class represents a sturcture that declares which DomoticDevice should be "taken into account"
    /// and «consequently acted against».
    ///
    /// This class does not directly invoke the actuation of the actuator.
    /// </summary>
    public class BindingGroup
    {
        public string Name { get; set; }
        /// <summary>
        /// KNXActuatorChannel.BoundSensors flattens these lists across all binding groups of a hub,
        /// so one sensor may appear in several groups.
        /// </summary>
        public List<SensorChannel> Sensors { get; set; } = new List<SensorChannel>();

        
        public List<Setting> Settings { get; set; } = new List<Setting>();
        public bool Dirty { get; set; }
    }


    public class SensorActuatorAssociation
    {
        public int AssociationGroupId;

        public ActuatorChannel Actuator;
        /// <summary>
        /// KNXActuatorChannel queries match the sensor side against ActuationMode and the actuator
        /// side against ActuatorActuationMode.
        /// </summary>
        public ActuationModes ActuationMode;
        public ActuationModes ActuatorActuationMode;

        [MainLocation]
        public IEnumerable<Setting> Settings;
    }

    public class ZigbeeSensorActuatorAssociation : SensorActuatorAssociation
    {
        public ZigbeeSensorActuatorAssociation(): base(){ }

        public ZigbeeEndpoint Source;
        public ZigbeeEndpoint Destination;
    }

    public class ZigbeeSensorKNXActuatorAssociation : SensorActuatorAssociation
    {
        public ZigbeeSensorKNXActuatorAssociation() : base() { }
        public ZigbeeEndpoint Source;
        public GroupAddressInfo Destination;
        public byte HubEndpoint;

    }

    public class KNXSensorZigbeeActuatorAssociation : SensorActuatorAssociation
    {
        public KNXSensorZigbeeActuatorAssociation() : base() { }
        public GroupAddressInfo Source;
        public ZigbeeEndpoint Destination;
        public byte HubEndpoint;
    }
}
