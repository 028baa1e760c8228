/*
 * Supplies a fixed number as an operand: always valid, never read at start, with its value set by
 * the constructor or deserialized into mValue.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ConstantNumericInput : NumericInput
    {
        double mValue;

        [DeserializeTo("mValue")]
        public override double Value => mValue;

        internal override bool ReadAtStart => false;

        public override bool IsValid => true;

        public ConstantNumericInput() : base()
        {
        }

        public ConstantNumericInput(double v) : base()
        {
            mValue = v;
        }
    }
}
