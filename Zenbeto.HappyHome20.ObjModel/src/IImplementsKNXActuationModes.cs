/*
 * KNX-tagged contract mapping actuation modes to lists of GroupAddressInfo entries; the dictionary
 * itself is get-only.
 */
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("KNX")]
    public interface IImplementsKNXActuationModes
    {
        Dictionary<ActuationModes, List<GroupAddressInfo>> ActuationModesMap { get; }
    }
}
