/*
 * Zigbee address made of a group flag, a 16-bit short address and the IEEE address held as a hex
 * string. Helpers convert that string to bytes and back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct ZigbeeAddress
    {
        public bool IsGroup;
        public ushort Short;
        public string IEEE;

        public override string ToString()
        {
            return IEEE;
        }

        public string ToStringVerbose()
        {
            return $"IEEE={IEEE},Short={Short},IsGroup={IsGroup}";
        }

        public byte[] ToLittleEndianIEEEBytes()
        {
            // Parses IEEE as a hex ulong, and BitConverter emits it in machine byte order. On a
            // little-endian machine, 0102030405060708 gives 08 07 06 05 04 03 02 01.
            return BitConverter.GetBytes(ulong.Parse(IEEE, NumberStyles.HexNumber));
        }

        public static string LittleEndianIEEEBytesToString(byte[] ieeeLE)
        {
            // Reverses the bytes and writes each one as two uppercase hex digits, undoing the
            // conversion above.
            return string.Concat(ieeeLE?.Reverse()?.Select(x => $"{x:X2}"));
        }
    }
}
