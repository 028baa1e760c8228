/*
 * Tracks a set of field validation behaviors and publishes through IsValid whether all of them
 * pass. Fields register with Add and leave with Remove, and Update re-runs the checks. Because the
 * property is OneWayToSource, the result flows out to the bound view model and starts as true.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalnoVel.Libraries.FormValidation
{
    public class ValidationGroupBehavior : Behavior<View>
    {
        public static readonly BindableProperty IsValidProperty = 
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ValidationGroupBehavior), true, BindingMode.OneWayToSource);
        
        public bool IsValid
        {
            get { return (bool) GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        private IList<ValidationBehavior> _validationBehaviors;

        public ValidationGroupBehavior()
        {
            _validationBehaviors = new List<ValidationBehavior>();
        }

        public void Add(ValidationBehavior validationBehavior)
        {
            _validationBehaviors.Add(validationBehavior);
        }

        public void Remove(ValidationBehavior validationBehavior)
        {
            _validationBehaviors.Remove(validationBehavior);
        }

        public void Update()
        {
            var isValid = true;
            foreach (var validationBehavior in _validationBehaviors)
            {
                // The && short-circuits, so after the first failure the remaining behaviors'
                // Validate is not invoked during this pass.
                isValid = isValid && validationBehavior.Validate();
            }
            IsValid = isValid;
        }
    }
}
