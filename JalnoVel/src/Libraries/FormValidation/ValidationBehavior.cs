/*
 * Validates one property of the view it is attached to against a list of validators. On a
 * ValidableEntry the property is read from its inner entry. Each change of that property runs
 * Validate, which shows or removes the error through ErrorStyle, and then updates the Group, if
 * any, so the group's IsValid reflects every field in it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using JalnoVel.CustomViews;
using JalnoVel.Libraries.FormValidation.Contracts;
using JalnoVel.Libraries.FormValidation.Implementations;
using Xamarin.Forms;

namespace JalnoVel.Libraries.FormValidation
{
    public class ValidationBehavior : Behavior<View>
    {
        public string PropertyName { get; set; }

        public ValidationGroupBehavior Group { get; set; }

        public IList<IValidator> Validators { get; } = new List<IValidator>();

        public IErrorStyle ErrorStyle { get; set; } = new BasicErrorStyle();

        private View _view;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);

            _view = bindable;
            ValidatedElement.PropertyChanged += OnValidatedElementPropertyChanged;
            Group?.Add(this);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);

            ValidatedElement.PropertyChanged -= OnValidatedElementPropertyChanged;
            Group?.Remove(this);
            _view = null;
        }

        public bool Validate()
        {
            var value = ValidatedElement.GetType().GetProperty(PropertyName)?.GetValue(ValidatedElement) as string;

            foreach (var validator in Validators)
            {
                if (!validator.Check(value))
                {
                    ErrorStyle.ShowError(_view, validator.Message);
                    return false;
                }
            }

            ErrorStyle.RemoveError(_view);
            return true;
        }

        private BindableObject ValidatedElement =>
            _view is ValidableEntry validableEntry && validableEntry.ExtendedEntry != null ? (BindableObject)validableEntry.ExtendedEntry : _view;

        private void OnValidatedElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != PropertyName) return;

            // The group stops at its first failing field, so this field is validated on its own
            // first to show or clear its own error.
            Validate();
            Group?.Update();
        }
    }
}
