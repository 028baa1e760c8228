// Stands in for Com.Airbnb.Xamarin.Forms.Lottie: an animation view that keeps its settings and draws nothing.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }
        public bool Loop { get; set; }
        public bool AutoPlay { get; set; }
        public float Progress { get; set; }

        public void Play() { }
    }
}
