/*
 * A slider whose value snaps to whole multiples of StepValue, counted from Minimum, as it moves.
 * With Minimum 100 and StepValue 50, a value of 137 becomes 150.
 */
using System;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class ExtendedSlider : Slider
    {
        public static readonly BindableProperty StepValueProperty =
            BindableProperty.Create(nameof(StepValue), typeof(double), typeof(ExtendedSlider), 1d);

        public double StepValue
        {
            get => (double)GetValue(StepValueProperty);
            set => SetValue(StepValueProperty, value);
        }

        public ExtendedSlider()
        {
            ValueChanged += (sender, args) =>
            {
                if (StepValue <= 0) return;

                var snapped = Minimum + Math.Round((args.NewValue - Minimum) / StepValue) * StepValue;
                if (snapped != args.NewValue)
                {
                    Value = Math.Min(snapped, Maximum);
                }
            };
        }
    }
}
