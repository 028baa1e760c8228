// Stands in for FreshMvvm's IFreshNavigationService and FreshNavigationContainer (the NavigationPage that
// PushPageModelWithNewNavigation shows modally, registered in FreshIOC under its own name).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);
        Task PopPage(bool modal = false, bool animate = true);
    }

    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public FreshNavigationContainer(Page page, string navigationPageName) : base(page)
        {
            // A page whose BindingContext is not a FreshBasePageModel fails here with a
            // NullReferenceException, while FreshMvvm checks first and throws
            // InvalidCastException.
            page.GetModel().CurrentNavigationServiceName = navigationPageName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            return modal ? Navigation.PushModalAsync(page is NavigationPage ? page : new NavigationPage(page), animate)
                         : Navigation.PushAsync(page, animate);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            return modal ? Navigation.PopModalAsync(animate) : Navigation.PopAsync(animate);
        }
    }
}
