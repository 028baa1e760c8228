/*
 * Zigbee-tagged contract mapping each actuation mode to one ZigbeeEndpoint; the dictionary is
 * settable.
 */
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("Zigbee")]
    public interface IImplementsZigbeeActuationModes
    {
        Dictionary<ActuationModes, ZigbeeEndpoint> ActuationModesMap { get; set; }
    }
}
