/*
 * Channel property listing the Zigbee attributes it maps to, in separate variable and const lists.
 */
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeChannelProperty : ChannelProperty
    {
        public List<ZigbeeAttribute> AssociatedAttributes;
        public List<ZigbeeAttribute> AssociatedConstAttributes;
    }
}
