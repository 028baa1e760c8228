/*
 * Provides an Init entry point taking a context and bundle; it does nothing.
 */
using Android.Content;
using Android.OS;

namespace XamForms.PickerView
{
    public static class Initializer
    {
        public static void Init(Context context, Bundle bundle)
        {
        }
    }
}
