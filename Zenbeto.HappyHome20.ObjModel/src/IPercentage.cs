/*
 * Minimal contract for setting and reading a percentage held as a double.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public interface IPercentage
    {
        void Set(double p);
        double Get();
    }
}
