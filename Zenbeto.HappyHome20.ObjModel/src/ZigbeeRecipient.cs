/*
 * Targets one attribute on a node, endpoint and cluster. ToString prints e.g.
 * 0x1A2B.1.0x0006.0x0000, with a G: prefix for groups.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public struct ZigbeeRecipient
    {
        public bool IsGroup;
        public ushort ShortAddress;
        public byte Endpoint;
        public ushort ClusterId;
        public ushort AttributeId;
        public ushort MfgCode;

        public override string ToString()
        {
            string g = IsGroup ? "G:" : "";
            // A nonzero manufacturer code is placed before the attribute id, e.g. .0x1234/0x0000.
            string mc = (MfgCode != 0) ? $"{MfgCode:X4}/0x" : "";
            return $"{g}0x{ShortAddress:X4}.{Endpoint}.0x{ClusterId:X4}.0x{mc}{AttributeId:X4}";
        }
    }
}
