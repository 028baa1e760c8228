/*
 * BLE-tagged contract mapping actuation modes to untyped objects; the whole dictionary is
 * settable.
 */
using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("BLE")]
    public interface IImplementsBLEActuationModes
    {
        Dictionary<ActuationModes, Object> ActuationModesMap { get; set; }
    }
}
