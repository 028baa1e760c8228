/*
 * Acts as both a Xamarin.Forms NavigationPage and FreshMvvm's navigation service for one named
 * container. The constructor tags the root page model with the container name and registers the
 * instance in FreshIOC under that name; page models find their navigator this way. Push, pop and
 * insert calls all act on App.CurrentApp.NavigationPage, the page currently set as MainPage,
 * rather than on this instance. Pushing a login or home page model resets the stack so that only
 * that page remains.
 */
using System.Threading.Tasks;
using FreshMvvm;
using JalnoVel.Pages;
using JalnoVel.PageModels;
using Xamarin.Forms;

namespace JalnoVel.Services
{
    public class TKNavigationService : NavigationPage, IFreshNavigationService
    {
        public string NavigationServiceName { get; private set; }

        public TKNavigationService(Page page, string navigationPageName) : base(page)
        {
            // The root page must already have its page model bound, since GetModel reads it back
            // from the page.
            var freshBasePageModel = page.GetModel();
            freshBasePageModel.CurrentNavigationServiceName = navigationPageName;

            NavigationServiceName = navigationPageName;
            RegisterNavigation();
        }
        
        public async Task PopToHomePageModel<T>(bool animate = true) where T : FreshBasePageModel
        {
            // T is not used; this pops one modal page and then returns the main navigation stack
            // to its root.
            await App.CurrentApp.NavigationPage.Navigation.PopModalAsync(animate);
            await App.CurrentApp.NavigationPage.Navigation.PopToRootAsync(animate);
        }

        public virtual async Task PopToRoot(bool animate = false)
        {
            await App.CurrentApp.NavigationPage.Navigation.PopToRootAsync(animate);
        }

        public virtual async Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true)
        {
            if (page is CommonBasePage commonPage)
            {
                commonPage.IsModal = modal;
            }
            
            // Login and home page models start a fresh stack, so back navigation cannot return to
            // pages shown before them. Every other model is simply pushed, modally or not.
            if (model is LoginPageModel || model is HomePageModel)
            {
                await PushAndResetNavigationStack(page, modal, animate);
            }
            else
            {
                if (modal)
                {
                    await App.CurrentApp.NavigationPage.Navigation.PushModalAsync(page, animate);
                }
                else
                {
                    await App.CurrentApp.NavigationPage.Navigation.PushAsync(page, animate);
                }
            }

            // Set after the push, so each pushed page carries a white bar text colour.
            page.SetValue(NavigationPage.BarTextColorProperty, Color.White);
        }

        public virtual async Task PopPage(bool modal = false, bool animate = true)
        {
            try
            {
                // Pops only when the chosen stack has pages. Any exception from the pop is caught
                // and ignored, so callers never see a failure.
                if ((modal ? App.CurrentApp.NavigationPage.Navigation.ModalStack : this.Navigation.NavigationStack).Count > 0)
                {
                    if (modal)
                    {
                        await App.CurrentApp.NavigationPage.Navigation.PopModalAsync(animate);
                    }
                    else
                    {
                        await App.CurrentApp.NavigationPage.Navigation.PopAsync(animate);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        public Task<FreshBasePageModel> SwitchSelectedRootPageModel<T>() where T : FreshBasePageModel
        {
            throw new System.NotImplementedException();
        }
       
        public void NotifyChildrenPageWasPopped()
        {
            throw new System.NotImplementedException();
        }

        public void InsertPageModelBefore<T, TPage>(Page beforePage) where T : FreshBasePageModel where TPage : Page
        {
            var newModel = FreshIOC.Container.Resolve<T>();
            var newPage = FreshIOC.Container.Resolve<TPage>();

            // Binds the page and model together without init data. It then tags the model with
            // this container's name so the model's own navigation calls resolve this service.
            // beforePage must be in the current NavigationPage's stack.
            FreshPageModelResolver.BindingPageModel(null, newPage, newModel);
            newModel.CurrentNavigationServiceName = NavigationServiceName;

            App.CurrentApp.NavigationPage.Navigation.InsertPageBefore(newPage, beforePage);
        }

        protected void RegisterNavigation()
        {
            // Registers this instance by name; a container built later with the same name
            // registers under that name again.
            FreshIOC.Container.Register<IFreshNavigationService>(this, NavigationServiceName);
        }

        // This function is used to push the login and home page and resetting the stack
        private async Task PushAndResetNavigationStack(Page page, bool modal = false, bool animate = true)
        {
            // A modal push still trims the ordinary navigation stack below, and the modal page
            // stays above it.
            if (modal)
            {
                await App.CurrentApp.NavigationPage.Navigation.PushModalAsync(page, animate);
            }
            else
            {
                await App.CurrentApp.NavigationPage.Navigation.PushAsync(page, animate);
            }

            //Always leave only latest page in the navigation stack
            while (App.CurrentApp.NavigationPage.Navigation.NavigationStack.Count > 1)
            {
                // Removes the bottom page on each pass; for example, a stack of Splash, A and
                // Login loses Splash, then A, leaving only Login.
                App.CurrentApp.NavigationPage.Navigation.RemovePage(App.CurrentApp.NavigationPage.Navigation.NavigationStack[0]);
            }
        }
    }
}
