/*
 * Picks the first real screen when the splash view appears. It loads the server configuration file
 * and then tries an automatic login. On success it refreshes data and opens the app; a failed
 * login hides the progress indicator, stops the geofence service and opens the login page. REST
 * errors are reported and lead to the login page, except a refresh error with code 101, which is
 * reported without navigating.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using Xamarin.Forms;

namespace JalnoVel.PageModels
{
    public class SplashPageModel : BasePageModel
    {
        public SplashPageModel(IContainer container) : base(container)
        {
        }

        protected override async void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Not awaited, so ViewIsAppearing returns before the login attempt finishes.
            ShowNextPage();
        }

        private async void ShowNextPage()
        {
            ServerParamsHelper.LoadConfigurationFile();
            try
            {
                var result = await Container.RestService.AutoLogin();
                if (result)
                {
                    try
                    {
                        // Refresh errors are caught apart from login errors so code 101 can be
                        // reported without leaving the splash page.
                        await RefreshDataFromApiAndOpenApp();
                    }
                    catch (RestServices.RestServicesException exception)
                    {
                        await HandleApiError(exception);
                        if (exception.Code != 101)
                        {
                            await CoreMethods.PushPageModel<LoginPageModel>();
                        }
                    }
                    catch (RestServices.MultipleCallsException multipleCallsException)
                    {
                        await HandleMultipleCallsApiError(multipleCallsException);
                        await CoreMethods.PushPageModel<LoginPageModel>();
                    }
                }
                else
                {
                    await Hud.Instance.Dismiss();
                    DependencyService.Get<IGeofenceHelper>().StopGeofenceService();
                    await CoreMethods.PushPageModel<LoginPageModel>();
                }
            }
            catch (RestServices.RestServicesException exception)
            {
                // Errors thrown by AutoLogin itself end up here and always lead to the login page.
                await HandleApiError(exception);
                await CoreMethods.PushPageModel<LoginPageModel>();
            }
            catch (RestServices.MultipleCallsException multipleCallsException)
            {
                await HandleMultipleCallsApiError(multipleCallsException);
                await CoreMethods.PushPageModel<LoginPageModel>();
            }
        }
    }
}
