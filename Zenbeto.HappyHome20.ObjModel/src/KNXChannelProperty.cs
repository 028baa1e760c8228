/*
 * A channel property carrying the KNX group addresses it sends to and receives from.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("KNX")]
    public class KNXChannelProperty : ChannelProperty
    {
        public GroupAddressInfo[] Send;

        public GroupAddressInfo[] Receive;
    }
}
