/*
 * Pairs a value with the local time at which it was stamped.
 */
using System;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
	[ExcludeFromJson]
	public struct WhenWhat
	{
		public DateTime When;
		public object What;

		/// <summary>
		/// `new WhenWhat()` with no argument runs the struct's default constructor and leaves
		/// `When` at `DateTime.MinValue`.
		/// </summary>
		public WhenWhat(object w = null)
		{
			When = DateTime.Now;
			What = w;
		}

		public override string ToString()
		{
			return string.Format("{0} @{1:s}", What, When);
		}
	}
}
