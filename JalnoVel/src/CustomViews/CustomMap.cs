/*
 * Subclass of the Google Maps Map that adds no members or behavior.
 */
using Xamarin.Forms.GoogleMaps;

namespace JalnoVel.CustomViews
{
    public class CustomMap : Map
    {
        public CustomMap()
        {            
        }
    }
}
