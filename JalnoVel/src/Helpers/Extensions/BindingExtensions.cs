/*
 * SetBinding by path with an optional explicit source, for bindable objects and for data
 * templates (whose cells then bind to the page model instead of their item). Declared in the
 * root namespace so that it is found before Xamarin.Forms' own path overload, which has no source.
 */
using Xamarin.Forms;

namespace JalnoVel
{
    public static class BindingExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null, object source = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat, source));
        }

        public static void SetBinding(this DataTemplate self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null, object source = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat, source));
        }
    }
}
