// Stands in for FreshMvvm's IFreshNavigationService and FreshNavigationContainer (the NavigationPage that
// PushPageModelWithNewNavigation shows modally, registered in FreshIOC under its own name).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        Task PopToRoot(bool animate = true);
        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);
        Task PopPage(bool modal = false, bool animate = true);
        string NavigationServiceName { get; }
        void NotifyChildrenPageWasPopped();
        Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel;
    }

    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public string NavigationServiceName { get; }

        public FreshNavigationContainer(Page page, string navigationPageName) : base(page)
        {
            page.GetModel().CurrentNavigationServiceName = navigationPageName;
            NavigationServiceName = navigationPageName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        public Task PopToRoot(bool animate = true) => Navigation.PopToRootAsync(animate);

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            return modal ? Navigation.PushModalAsync(page is NavigationPage ? page : new NavigationPage(page), animate)
                         : Navigation.PushAsync(page, animate);
        }

        public Task PopPage(bool modal = false, bool animate = true)
        {
            return modal ? Navigation.PopModalAsync(animate) : Navigation.PopAsync(animate);
        }

        public void NotifyChildrenPageWasPopped()
        {
        }

        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel => Task.FromResult<FreshBasePageModel>(null);
    }
}
