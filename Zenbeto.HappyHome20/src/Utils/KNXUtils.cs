/*
 * Converts KNX addresses between 16-bit values and text. Group addresses use main/sub (5/11 bits)
 * or main/middle/sub (5/3/8 bits), and individual addresses use area.line.device (4/4/8 bits).
 */
using System;

namespace Zenbeto.HappyHome20.Utils
{
    public static class KNXUtils
    {
        public static string GroupAddressToString(ushort ga) {
            // For example, 2305 (0x0901) prints "1/257 = 1/1/1 = 2305".
            return String.Format("{0}/{1} = {2}/{3}/{4} = {5}", ga >> 11, ga & 0x7FF, ga >> 11, (ga>>8) & 0x7, ga & 0xFF, ga);
        }
        public static string GroupAddress2ToString(ushort ga) {
            return String.Format("{0}/{1}", ga >> 11, ga & 0x7FF);
        }
        public static string GroupAddress3ToString(ushort ga) {
            return String.Format("{0}/{1}/{2}", ga >> 11, (ga >> 8) & 0x7, ga & 0xFF);
        }

        public static string IndividualAddressToString(ushort ia) {
            return String.Format("{0}.{1}.{2}", ia >> 12, (ia>>8) & 0xF, ia & 0xFF);
        }

        /// <summary>
        /// The parts are combined with OR and no range checks, so an oversized part spills into
        /// neighbouring bits. A single part is parsed as the raw value.
        /// </summary>
        public static ushort DecodeGroupAddress(string s) {
            string[] a = s.Split('/');
            if (a.Length == 3) {
                return (ushort)((int.Parse(a[0]) << 11) | (int.Parse(a[1]) << 8) | int.Parse(a[2]));
            }
            else if(a.Length == 2) {
                return (ushort)((int.Parse(a[0]) << 11) | int.Parse(a[1]));
            }
            else if(a.Length == 1) {
                return ushort.Parse(s);
            }
            throw new FormatException("Invalid Group Address format");
        }
        /// <summary>
        /// For example, "1.1.255" gives (1&lt;&lt;12)|(1&lt;&lt;8)|255 = 4607. A two-part string
        /// throws FormatException.
        /// </summary>
        public static ushort DecodeIndividualAddress(string s) {
            string[] a = s.Split('.');
            if (a.Length == 3) {
                return (ushort)((int.Parse(a[0]) << 12) | (int.Parse(a[1]) << 8) | int.Parse(a[2]));
            }
            else if(a.Length == 1) {
                return ushort.Parse(s);
            }
            throw new FormatException("Invalid Individual Address format");
        }

    }
}
