/*
 * A KNX sensor channel whose allowed actuation modes are exactly the keys of a map from each mode
 * to its group addresses.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.Utils;
using Zenbeto.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto.HappyHome20.ObjModel
{
	[MemberForClassNamePrefix("ImplementedFunction")]
	[DomoticBus("KNX")]
	public class KNXSensorChannel : SensorChannel, IImplementsKNXActuationModes, IInvokableOnKNXGroupWriteTelegramReceived
	{
		#region Properties

		/// <summary>
		/// The setter is internal, but the dictionary itself stays mutable for any caller.
		/// </summary>
		public virtual Dictionary<ActuationModes, List<GroupAddressInfo>> ActuationModesMap { get; internal set; } = new Dictionary<ActuationModes, List<GroupAddressInfo>>();

		/// <summary>
		/// Keyed by string; each entry holds a value together with the time it was stamped.
		/// </summary>
		protected Dictionary<string, WhenWhat> RecvRepo = new Dictionary<string, WhenWhat>();

		/// <summary>
		/// Port certain convenient acceses from ActuationModesMap
		/// </summary>
		public override IEnumerable<ActuationModes> AllowedActuationModes
		{
			get
			{
				// A live view of the keys, so adding or removing a map entry changes the allowed
				// modes at once.
				return ActuationModesMap.Keys;
			}
		}

		#endregion properties

		#region methods

		/// <summary>
		/// Does nothing here; derived channels override it to handle received telegrams.
		/// </summary>
		public virtual void OnKNXGroupWriteTelegramReceived(ChannelProperty cp, GroupAddressInfo gi, byte[] telegram, bool isGroupWrite)
		{
		}

		#endregion
	}
}
