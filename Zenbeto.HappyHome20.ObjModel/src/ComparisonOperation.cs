/*
 * Evaluates a boolean condition by comparing two numeric inputs with a chosen operator.
 * Property-change notifications from both operands are passed upward under their original names,
 * so a container listening for Value or LastUpdate reacts to a change on either side. The
 * condition counts as valid, or as read at start, only when both operands are.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


namespace Zenbeto.HappyHome20.ObjModel
{
    public class ComparisonOperation : LogicOperation
    {
        public ComparisonOperators Operator { get; set; }

        public override string Name => "Compare: " + Operator;
        public NumericInput LHS { get; set; }
        public NumericInput RHS { get; set; }

        public override Boolean IsValid => LHS.IsValid && RHS.IsValid;

        internal override Boolean ReadAtStart => LHS.ReadAtStart && RHS.ReadAtStart;

        /// <summary>
        /// Lists the two operands themselves, followed by whatever inputs each operand reports when
        /// it implements IReferencesInputs.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedInputs => new object[] { LHS, RHS }.Concat((LHS as IReferencesInputs)?.ReferencedInputs ?? new object[] { })
            .Concat((RHS as IReferencesInputs)?.ReferencedInputs ?? new object[] { });

        /// <summary>
        /// Only operands implementing IReferencesObjects contribute, so a constant operand adds
        /// nothing.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => new NumericInput[] { LHS, RHS }.OfType<IReferencesObjects>().SelectMany(x => x.ReferencedObjects);

        public override bool Compute() 
        {
            // Each case applies the matching NumericInput operator to the two operands; an
            // Operator value outside these six cases yields false.
            switch (Operator)
            {
                case ComparisonOperators.Equal:
                    return LHS == RHS;
                case ComparisonOperators.AboveOrEqual:
                    return LHS >= RHS;
                case ComparisonOperators.BelowOrEqual:
                    return LHS <= RHS;
                case ComparisonOperators.Above:
                    return LHS > RHS;
                case ComparisonOperators.Below:
                    return LHS < RHS;
                case ComparisonOperators.NotEqual:
                    return LHS != RHS;
            }
            return false;
        }

        /// <summary>
        /// Handlers are attached before the operands bind their own sources, so every change an
        /// operand relays after binding is forwarded. Unbind detaches in the same order.
        /// </summary>
        public override void BindPropertyChange()
        {
            LHS.PropertyChanged += LHS_PropertyChanged;
            RHS.PropertyChanged += RHS_PropertyChanged;
            LHS.BindPropertyChange();
            RHS.BindPropertyChange();
        }

        private void RHS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        private void LHS_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChanged(e.PropertyName);
        }

        public override void UnbindPropertyChange()
        {
            LHS.PropertyChanged -= LHS_PropertyChanged;
            RHS.PropertyChanged -= RHS_PropertyChanged;
            LHS.UnbindPropertyChange();
            RHS.UnbindPropertyChange();
        }
    }
}
