/*
 * Describes a KNX group address with its type, size and device address. Equality and hashing use
 * only `GroupAddress`.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.Utils;

namespace Zenbeto.HappyHome20.ObjModel
{
	[SerializeAlways]
	public class GroupAddressInfo
	{
		public string Type;
		public int Size;
		public ushort GroupAddress;
		public ushort KNXDeviceAddress;

		public static bool operator ==(GroupAddressInfo lhs, GroupAddressInfo rhs)
		{
			// Two nulls compare equal. A null against a non-null compares unequal, because the
			// null side lifts to a null `ushort?`.
			return lhs?.GroupAddress == rhs?.GroupAddress;
		}

		public static bool operator !=(GroupAddressInfo lhs, GroupAddressInfo rhs)
		{
			return lhs?.GroupAddress != rhs?.GroupAddress;
		}

		public override bool Equals(object obj)
		{
			// A non-`GroupAddressInfo` argument becomes null through `as`, so the result is false.
			return this == obj as GroupAddressInfo;
		}

		public override int GetHashCode()
		{
			// Matches the equality rule, which makes the type consistent as a dictionary or set
			// key.
			return GroupAddress.GetHashCode();
		}

		public override string ToString()
		{
			return "{ " + string.Format("{0} ({1}: {2}) [{3}]", KNXUtils.GroupAddressToString(GroupAddress), Size, Type, KNXUtils.IndividualAddressToString(KNXDeviceAddress)) + " }";
		}
	}
}
