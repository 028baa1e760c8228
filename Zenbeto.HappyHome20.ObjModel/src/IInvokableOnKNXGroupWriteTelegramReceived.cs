/*
 * KNX callback taking a channel property, group address info, raw telegram bytes and a group-write
 * flag.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    [DomoticBus("KNX")]
    public interface IInvokableOnKNXGroupWriteTelegramReceived
    {
        void OnKNXGroupWriteTelegramReceived(ChannelProperty cp, GroupAddressInfo gi, byte[] telegram, bool isGroupWrite);
    }
}
