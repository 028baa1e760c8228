/*
 * Gives navigation page transitions the app's own animation resources. A push sets enter and exit
 * plus the pop animations used when that transaction is later reversed. Any other transition sets
 * only the pop enter and exit animations.
 */
using Android.Content;
using AndroidX.Fragment.App;
using Plugin.CurrentActivity;
using Evdelia.Droid.Renderers;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.NavigationPage), typeof(Evdelia.Droid.Renderers.AnimationNavigationRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class AnimationNavigationRenderer : NavigationPageRenderer
    {
        public AnimationNavigationRenderer(Context context) : base(context)
        {
        }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            if (isPush)
                transaction.SetCustomAnimations(Resource.Animation.enter, Resource.Animation.exit, Resource.Animation.pop_enter, Resource.Animation.pop_exit);
            else
                transaction.SetCustomAnimations(Resource.Animation.pop_enter, Resource.Animation.pop_exit);
        }
    }
}
