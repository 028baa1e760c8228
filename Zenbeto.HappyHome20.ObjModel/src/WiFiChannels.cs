/*
 * Wi-Fi sensor and actuator channels with the same shape: a device identifier, and an
 * actuation-mode map whose keys are the allowed modes.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.Utils;
using Zenbeto.Utils;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("Wifi")]
    public class WiFiSensorChannel : SensorChannel, IImplementsWifiActuationModes
    {
        public string DeviceIdentifier;
		/// <summary>
		/// Values are untyped objects, unlike the KNX map's group-address lists; the keys form a
		/// live view of the allowed modes.
		/// </summary>
		public virtual Dictionary<ActuationModes, object> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, object>();
		public override IEnumerable<ActuationModes> AllowedActuationModes
		{
			get
			{
				return ActuationModesMap.Keys;
			}
		}
	}

	[DomoticBus("Wifi")]
	public class WiFiActuatorChannel : ActuatorChannel, IImplementsWifiActuationModes
	{
		public string DeviceIdentifier;
		public virtual Dictionary<ActuationModes, object> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, object>();
		public override IEnumerable<ActuationModes> AllowedActuationModes
		{
			get
			{
				return ActuationModesMap.Keys;
			}
		}
	}
}
