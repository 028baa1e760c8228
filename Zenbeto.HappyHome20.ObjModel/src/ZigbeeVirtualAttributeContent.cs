/*
 * Pairs a Zigbee type byte with the content it describes, as stored for a virtual attribute. It is
 * excluded from JSON.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public struct ZigbeeVirtualAttributeContent
    {
        public byte ZigbeeType;
        public object Content;

        public ZigbeeVirtualAttributeContent(byte t, object c)
        {
            ZigbeeType = t;
            Content = c;
        }
    }
}
