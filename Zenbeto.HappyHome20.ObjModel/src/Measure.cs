/*
 * Base type for a measurement whose value is exposed as a read-only object.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class Measure
    {
        public abstract object Value { get; }

    }
}
