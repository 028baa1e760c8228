// Stands in for FreshMvvm's IPageModelCoreMethods / PageModelCoreMethods: navigation by page model through the
// IFreshNavigationService registered in FreshIOC under the page model's CurrentNavigationServiceName.
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);
        Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel;
        Task PushPageModel<T>(bool animate = true) where T : FreshBasePageModel;
        /// <summary>
        /// There is no PopPageModel(object data, ...) overload, which in FreshMvvm hands data to
        /// the previous page model's ReverseInit.
        /// </summary>
        Task<bool> PopPageModel(bool modal = false, bool animate = true);
        void RemoveFromNavigation<T>(bool removeAll = false) where T : FreshBasePageModel;
        Task PushPageModelWithNewNavigation<T>(object data, bool animate = true) where T : FreshBasePageModel;
        void SwitchOutRootNavigation(string navigationServiceName);
    }

    public class PageModelCoreMethods : IPageModelCoreMethods
    {
        private readonly Page _currentPage;
        private readonly FreshBasePageModel _currentPageModel;

        public PageModelCoreMethods(Page currentPage, FreshBasePageModel pageModel)
        {
            _currentPage = currentPage;
            _currentPageModel = pageModel;
        }

        private static IFreshNavigationService Navigation(string name) => FreshIOC.Container.Resolve<IFreshNavigationService>(name);

        public async Task DisplayAlert(string title, string message, string cancel)
        {
            if (_currentPage != null)
                await _currentPage.DisplayAlert(title, message, cancel);
        }

        public Task PushPageModel<T>(bool animate = true) where T : FreshBasePageModel => PushPageModel<T>(null, false, animate);

        public async Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            // The pushed page model's PreviousPageModel is never set here, though FreshMvvm sets
            // it to the current page model when pushing.
            var pageModel = FreshIOC.Container.Resolve<T>();
            var page = FreshPageModelResolver.ResolvePageModel(data, pageModel);
            pageModel.CurrentNavigationServiceName = _currentPageModel.CurrentNavigationServiceName;
            await Navigation(_currentPageModel.CurrentNavigationServiceName).PushPage(page, pageModel, modal, animate);
        }

        public async Task<bool> PopPageModel(bool modal = false, bool animate = true)
        {
            if (_currentPageModel.IsModalFirstChild)
            {
                // the page model is the root of a navigation pushed with PushPageModelWithNewNavigation: pop that whole navigation
                FreshIOC.Container.Unregister<IFreshNavigationService>(_currentPageModel.CurrentNavigationServiceName);
                await Navigation(_currentPageModel.PreviousNavigationServiceName).PopPage(true, animate);
                return true;
            }
            await Navigation(_currentPageModel.CurrentNavigationServiceName).PopPage(modal, animate);
            return true;
        }

        public void RemoveFromNavigation<T>(bool removeAll = false) where T : FreshBasePageModel
        {
            foreach (var page in _currentPage.Navigation.NavigationStack.Reverse().ToList())
            {
                if (page.BindingContext is T)
                {
                    _currentPage.Navigation.RemovePage(page);
                    if (!removeAll)
                        break;
                }
            }
        }

        public async Task PushPageModelWithNewNavigation<T>(object data, bool animate = true) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            var container = new FreshNavigationContainer(page, Guid.NewGuid().ToString());
            var pageModel = page.GetModel();
            pageModel.PreviousNavigationServiceName = _currentPageModel.CurrentNavigationServiceName;
            pageModel.IsModalFirstChild = true;
            await Navigation(_currentPageModel.CurrentNavigationServiceName).PushPage(container, null, true, animate);
        }

        public void SwitchOutRootNavigation(string navigationServiceName)
        {
            var navigation = Navigation(navigationServiceName);
            if (!(navigation is Page page))
                throw new Exception("Navigation service is not a page");
            Application.Current.MainPage = page;
        }
    }
}
