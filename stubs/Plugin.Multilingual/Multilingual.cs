// Stands in for Plugin.Multilingual: the app's culture; setting it sets the UI culture of this thread and of new threads.
using System.Globalization;

namespace Plugin.Multilingual
{
    public class MultilingualImplementation
    {
        public CultureInfo CurrentCultureInfo
        {
            get => CultureInfo.CurrentUICulture;
            set
            {
                CultureInfo.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
            }
        }
    }

    public static class CrossMultilingual
    {
        public static MultilingualImplementation Current { get; } = new MultilingualImplementation();
    }
}
