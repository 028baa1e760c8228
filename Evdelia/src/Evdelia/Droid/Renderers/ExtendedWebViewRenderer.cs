/*
 * Reports the native web view's page start and page finish callbacks to the Xamarin.Forms WebView
 * so that its Navigating and Navigated events fire, and gives every request a fixed User-Agent.
 * OnElementChanged installs a nested WebViewClient that holds the renderer. Each callback wraps
 * the URL in a UrlWebViewSource and sends the event args through the renderer's ElementController.
 */
using System;
using Android.Graphics;
using Android.Webkit;
using JalnoVel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ExtendedWebViewRendererAlias = Evdelia.Droid.Renderers.ExtendedWebViewRenderer;
using WebView = Android.Webkit.WebView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Evdelia.Renderers.ExtendedWebView), typeof(Evdelia.Droid.Renderers.ExtendedWebViewRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedWebViewRenderer : WebViewRenderer
    {
        public ExtendedWebViewRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
    
            // The client and User-Agent are set only when both a native view and a Forms element
            // exist, so an element change that detaches the renderer leaves the native view
            // untouched.
            if (Control != null && Element != null)
            {
                Control.SetWebViewClient(new WebViewClientCustom(this));
                Control.Settings.UserAgentString = UIConstants.WebViewAgent; // Set custom User-Agent
            }
        }
    
        private class WebViewClientCustom : WebViewClient
        {
            private readonly ExtendedWebViewRendererAlias _renderer;
    
            public WebViewClientCustom(ExtendedWebViewRendererAlias renderer)
            {
                // The client cannot report anything without the renderer's ElementController, so a
                // null renderer fails at construction instead of on the first page load.
                _renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
            }
    
            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
    
                // Capture the URL
                var urlWebViewSource = new UrlWebViewSource
                {
                    Url = url
                };
    
                // Every finished page is reported as a successful new-page navigation, whatever
                // happened while it loaded.
                var webNavigatedEventArgs = new WebNavigatedEventArgs(
                    WebNavigationEvent.NewPage,
                    urlWebViewSource,
                    url,
                    WebNavigationResult.Success
                );
    
                _renderer.ElementController.SendNavigated(webNavigatedEventArgs);
            }
    
            public override void OnPageStarted(WebView view, string url, Bitmap favicon)
            {
                // Each started load is reported to the Forms element as a new-page navigation to
                // the given URL.
                var webNavigatingEventArgs = new WebNavigatingEventArgs(
                    WebNavigationEvent.NewPage,
                    new UrlWebViewSource { Url = url },
                    url
                );
    
                _renderer.ElementController.SendNavigating(webNavigatingEventArgs);
            }

            public override void OnReceivedSslError(WebView view, Android.Webkit.SslErrorHandler handler, Android.Net.Http.SslError error)
            {
                base.OnReceivedSslError(view, handler, error);
            }
        }
    }
}
