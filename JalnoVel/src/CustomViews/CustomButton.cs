/*
 * A Button with an extra bindable IsSingleLine flag, false by default and two-way. This class only
 * stores the flag and does not read it.
 */
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class CustomButton : Button
    {
        public static readonly BindableProperty IsSingleLineProperty =
            BindableProperty.Create(nameof(IsSingleLine), typeof(bool), typeof(CustomButton), false, BindingMode.TwoWay);
        
        public bool IsSingleLine
        {
            get { return (bool)GetValue(IsSingleLineProperty); }
            set { SetValue(IsSingleLineProperty, value); }
        }
        
        public CustomButton()
        {

        }
    }
}
