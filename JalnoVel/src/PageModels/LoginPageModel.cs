/*
 * Drives the login screen, which runs the sign-in flow inside a WebView and reacts to its
 * navigation events. The page binds to the source, visibility and command properties below. The
 * Navigating command shows a progress HUD and intercepts two URLs: the localhost redirect that
 * carries the tokens, and the demo URL. The Navigated command dismisses the HUD on known pages or
 * handles failed loads. CheckLoginPageIsReachable and ShowConnectionError call each other, so a
 * failed check keeps alerting and retrying until the login URL answers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Net.Http;
using System.Web;

using FreshMvvm;
using Xamarin.Forms;
using Sockets.Plugin;

using JalnoVel.Services;
using JalnoVel.Libraries;
using JalnoVel.Helpers;
using JalnoVel.CustomViews;
using static JalnoVel.Models.CountryProvince;
using JalnoVel.Resources;
using static JalnoVel.Services.RestService.RestServices;
using JalnoVel.Models;
using System.Reactive.Linq;
using Xamarin.Forms.Internals;
using JalnoVel.Pages;

namespace JalnoVel.PageModels
{
    public class LoginPageModel : BasePageModel
    {
        #region --Attributes--

        /// <summary>
        /// Backing fields for the bindable properties below; each setter raises PropertyChanged so
        /// the WebView and buttons follow the new value.
        /// </summary>
        private WebViewSource _loginWebViewSource;
        private bool _loginWebViewIsVisible;
        private bool _homeButtonIsVisible;
        private ICommand _loginWebViewNavigatedCommand;
        private ICommand _loginWebViewNavigatingCommand;
        private ICommand _homeButtonCommand;


        #endregion

        #region --Properties--

        public WebViewSource LoginWebViewSource
        {
            get => _loginWebViewSource;
            set
            {
                _loginWebViewSource = value;

                RaisePropertyChanged(nameof(LoginWebViewSource));
            }
        }

        public bool LoginWebViewIsVisible
        {
            get => _loginWebViewIsVisible;
            set
            {
                _loginWebViewIsVisible = value;
                RaisePropertyChanged(nameof(LoginWebViewIsVisible));
            }
        }

        public bool HomeButtonIsVisible
        {
            get => _homeButtonIsVisible;
            set
            {
                _homeButtonIsVisible = value;
                RaisePropertyChanged(nameof(HomeButtonIsVisible));
            }
        }

        public ICommand LoginWebViewNavigatedCommand
        {
            get => _loginWebViewNavigatedCommand;
            set
            {
                _loginWebViewNavigatedCommand = value;
                RaisePropertyChanged(nameof(LoginWebViewNavigatedCommand));
            }
        }

        public ICommand LoginWebViewNavigatingCommand
        {
            get => _loginWebViewNavigatingCommand;
            set
            {
                _loginWebViewNavigatingCommand = value;
                RaisePropertyChanged(nameof(LoginWebViewNavigatingCommand));
            }
        }

        public ICommand HomeButtonCommand
        {
            get => _homeButtonCommand;
            set
            {
                _homeButtonCommand = value;
                RaisePropertyChanged(nameof(HomeButtonCommand));
            }
        }

        #endregion

        /// <summary>
        /// The commands are built here. The two WebView commands receive the raw event args as
        /// their parameter and do nothing when the parameter is of another type.
        /// </summary>
        public LoginPageModel(IContainer container) : base(container)
        {
            LoginWebViewNavigatedCommand = new TKCommand(async param =>
            {
                var args = param as WebNavigatedEventArgs;

                if (args != null)
                {
                    // Only failed or timed-out loads are handled in this branch; a successful load
                    // goes to the else branch, which manages the HUD and the home button.
                    if (args.Result.Equals(WebNavigationResult.Failure) || args.Result.Equals(WebNavigationResult.Timeout))
                    {
                        await Hud.Instance.Dismiss();

                        // With no URL there is nothing to inspect, so after the alert the login
                        // page is simply reloaded.
                        if (string.IsNullOrEmpty(args.Url))
                        {
                            await CoreMethods.DisplayAlert(AppLocalizations.error, AppLocalizations.web_view_connection_error, AppLocalizations.generic_retry);
                            LoginWebViewSource = RestServices.GetLoginWebViewUrl();
                        }
                        else
                        {
                            // Failures on these hosts raise no connection error. The match is on
                            // the exact host, so a subdomain of one of them is not ignored.
                            List<string> hostsToIgnoreForConnectionError = new List<string>()
                            {
                                "appleid.apple.com",
                                "localhost",
                                "idp.login-portal.example"
                            };

                            Uri url = new Uri(args.Url);
                            bool recognizedHost= false;

                            foreach (var host in hostsToIgnoreForConnectionError)
                            {
                                if (url.Host.Equals(host))
                                {
                                    recognizedHost = true;
                                    break;
                                }
                            }

                            // A URL containing LOCAL# re-runs the reachability check instead of
                            // alerting at once; the demo URL and the listed hosts get no alert at
                            // all.
                            if (url.AbsoluteUri.Contains("LOCAL#"))
                            {
                                await CheckLoginPageIsReachable();
                            }
                            else if(!url.AbsoluteUri.Equals("gwsti://demo/") && !recognizedHost)
                            {
                                await ShowConnectionError();
                            }
                        }
                    }
                    else
                    {
                        // On a successful load, the HUD opened by the Navigating command is
                        // dismissed only when the URL contains one of these fragments. The check
                        // runs against the lower-cased URL, so case does not matter.
                        var pagesRecognizedToDismissHUD = new List<string>()
                        {
                            "login.do?",
                            "register.do?",
                            "recoverpassword.do?",
                            "oauth2_consent.do?",
                            "complete-profile.jsp",
                            "facebook.com",
                            "google.com",
                            "apple.com",
                            "processregistration.do",
                            "verify.do"
                        };

                        Uri url = new Uri(args.Url);
                        var uriLowerCase = url.AbsoluteUri.ToLower();
                        var recognized = false;

                        foreach (var page in pagesRecognizedToDismissHUD)
                        {
                            if (uriLowerCase.Contains(page))
                            {
                                recognized = true;
                                break;
                            }
                        }

                        if (recognized)
                        {
                            await Hud.Instance.Dismiss();
                        }

                        HomeButtonIsVisible = !uriLowerCase.Contains("login.do?") && !uriLowerCase.Contains("verify.do");
                    }
                }
            });

            LoginWebViewNavigatingCommand = new TKCommand(async param =>
            {
                var args = param as WebNavigatingEventArgs;

                if (args != null)
                {
                    Uri url = new Uri(args.Url);

                    // Every navigation shows the HUD except URLs containing LOCAL or about:blank;
                    // the Navigated command dismisses it later on recognized pages or failures.
                    if (!url.AbsoluteUri.Contains("LOCAL") && !url.AbsoluteUri.Contains("about:blank"))
                    {
                        await Hud.Instance.ShowProgress(AppLocalizations.loading);
                    }

                    // The localhost redirect carries the tokens in its query string, so the
                    // WebView is hidden and the navigation is cancelled instead of loaded.
                    if (url.Host.Equals("localhost"))
                    {
                        LoginWebViewIsVisible = false;

                        args.Cancel = true;

                        //unsubscribe from the WebView events
                        LoginWebViewNavigatedCommand = null;

                        // Both tokens are read from the redirect query, and Get returns null for a
                        // missing key. The logs record only whether each token is present, not its
                        // value.
                        CacheService.UserJwtToken = HttpUtility.ParseQueryString(url.Query).Get("id_token");
                        CacheService.RefreshToken = HttpUtility.ParseQueryString(url.Query).Get("refresh_token");
                        TKLog.Log("token: '{0}'", string.IsNullOrEmpty(CacheService.UserJwtToken) ? "missing" : "received");
                        TKLog.Log("refresh token: '{0}'", string.IsNullOrEmpty(CacheService.RefreshToken) ? "missing" : "received");

                        // The push token is refreshed only after the data load returns. REST and
                        // multiple-call errors from these calls go to the base class handlers.
                        try
                        {
                            await RefreshDataFromApiAndOpenApp();
                            DependencyService.Get<IPushNotificationHelper>().RefreshPushNotificationToken();
                        }
                        catch (RestServicesException restServicesException)
                        {
                            await HandleApiError(restServicesException);
                        }
                        catch (MultipleCallsException multipleCallsException) 
                        {
                            await HandleMultipleCallsApiError(multipleCallsException);
                        }
                    }

                    // The demo URL bypasses sign-in: the navigation is cancelled and the app is
                    // filled through the demo services instead.
                    if (url.AbsoluteUri.Equals("gwsti://demo/"))
                    {
                        LoginWebViewIsVisible = false;

                        await Hud.Instance.ShowProgress(AppLocalizations.loading);

                        args.Cancel = true;

                        //unsubscribe from the WebView events
                        LoginWebViewNavigatedCommand = null;

                        // On iOS the flow waits one animation time before switching services.
                        if (Device.RuntimePlatform.Equals(Device.iOS))
                        {
                            await Task.Delay((int)UIConstants.AnimationTime);
                        }

                        SetServicesForDemo();

                        // Container is resolved again after SetServicesForDemo, so the RestService
                        // calls below go through the current registration, not the one passed to
                        // the constructor.
                        Container = FreshIOC.Container.Resolve<IContainer>();

                        // Countries and profile values are fetched in parallel and cached first,
                        // because GetUser takes both as arguments.
                        var taskCountries = Task.Run(async () => await Container.RestService.GetCountryAndProvince());
                        var taskUserProfileValues = Task.Run(async () => await Container.RestService.GetUserProfileValues());
                        
                        // Wait for both to complete
                        await Task.WhenAll(taskCountries, taskUserProfileValues);
                        CacheService.Countries = taskCountries.Result;
                        CacheService.UserProfileValues = taskUserProfileValues.Result;

                        DataService.User = await Container.RestService.GetUser(CacheService.Countries, CacheService.UserProfileValues);

                        await CoreMethods.PushPageModel<HomePageModel>(null, false, true);
                    }
                }
            });

            // Reloads the login start URL so the user can leave a secondary page such as
            // registration.
            HomeButtonCommand = new Command(() =>
            {
                LoginWebViewSource = RestServices.GetLoginWebViewUrl();
            });
        }

        /// <summary>
        /// Haptic feedback is turned off on this page. The reachability check is started without
        /// being awaited, so Init returns before the login page loads.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            App.HapticFeedbackEnabled = false;

            CheckLoginPageIsReachable();
        }

        /// <summary>
        /// Makes the WebView visible again on each appearance, because the token and demo branches
        /// hide it.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            App.CurrentApp.SetStatusBarWhiteColor();

            LoginWebViewIsVisible = true;
        }

        /// <summary>
        /// Sets the WebView source only once the login URL answers; otherwise ShowConnectionError
        /// alerts and calls back here, repeating until it is reachable.
        /// </summary>
        async Task CheckLoginPageIsReachable()
        {
            var isReachable = await UrlIsReachable(RestServices.GetLoginWebViewUrl());
            if (isReachable)
            {
                LoginWebViewSource = RestServices.GetLoginWebViewUrl();
            }
            else
            {
                await ShowConnectionError();
            }
        }

        async Task ShowConnectionError()
        {
            await CoreMethods.DisplayAlert(AppLocalizations.error, AppLocalizations.web_view_connection_error, AppLocalizations.generic_retry);
            await CheckLoginPageIsReachable();
        }
    }
}
