/*
 * Struct wrapping a byte array; copies of the struct share the same array instance.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct MACAddress
    {
        public byte[] Bytes;
    }
}
