/*
 * Exposes one settable flag, ReadAtInit, for channel property logic inputs.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public interface IChannelPropertyLogicsInput
    {
        bool ReadAtInit { get; set; }
    }
}
