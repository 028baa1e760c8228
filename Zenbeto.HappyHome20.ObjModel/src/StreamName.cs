/*
 * Two stream names: LowRes = 0 and HighRes = 1.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public enum StreamName
    {
        LowRes, HighRes
    }
}
