/*
 * A KNX device whose individual address is its 16-bit `KNXAddress`, formatted with a "KNX:"
 * prefix.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.Utils;

namespace Zenbeto.HappyHome20.ObjModel
{
	[DomoticBus("KNX")]
	public class KNXDevice : HADevice
	{
		public ushort KNXAddress;

		public override string IndividualAddress
		{
			get
			{
				return "KNX:" + KNXUtils.IndividualAddressToString(KNXAddress);
			}
		}
	}
}
