/*
 * Turns the web view's Navigated and Navigating events into bindable commands, so a page model can
 * react to navigation without code-behind. Each handler passes the event arguments as the command
 * parameter. It runs the command only when one is bound and its CanExecute accepts those
 * arguments.
 */
using System;
using Xamarin.Forms;

namespace Evdelia.Renderers
{
    public class ExtendedWebView : WebView
    {

        public ExtendedWebView()
        {
            // The handlers are attached once here and read the command properties when each event
            // fires, so a command bound or replaced later is still used.
            this.Navigated += ExtendedWebView_Navigated;
            this.Navigating += ExtendedWebView_Navigating;
        }

        private void ExtendedWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (NavigatedCommand != null && NavigatedCommand.CanExecute(e))
            {
                NavigatedCommand.Execute(e);
            }
        }

        private void ExtendedWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The command runs synchronously inside the event, so setting Cancel on the passed
            // WebNavigatingEventArgs stops the navigation.
            if (NavigatingCommand != null && NavigatingCommand.CanExecute(e))
            {
                NavigatingCommand.Execute(e);
            }
        }

        public static readonly BindableProperty NavigatedCommandProperty = BindableProperty.Create(propertyName: nameof(NavigatedCommand), returnType: typeof(System.Windows.Input.ICommand), declaringType: typeof(ExtendedWebView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public System.Windows.Input.ICommand NavigatedCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(ExtendedWebView.NavigatedCommandProperty);
            set => SetValue(ExtendedWebView.NavigatedCommandProperty, value);
        }

        public static readonly BindableProperty NavigatingCommandProperty = BindableProperty.Create(propertyName: nameof(NavigatingCommand), returnType: typeof(System.Windows.Input.ICommand), declaringType: typeof(ExtendedWebView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public System.Windows.Input.ICommand NavigatingCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(ExtendedWebView.NavigatingCommandProperty);
            set => SetValue(ExtendedWebView.NavigatingCommandProperty, value);
        }

        /// <summary>
        /// Stored only; nothing in this class invokes it.
        /// </summary>
        public static readonly BindableProperty GoBackActionProperty = BindableProperty.Create(propertyName: nameof(GoBackAction), returnType: typeof(Action), declaringType: typeof(ExtendedWebView), defaultValue: null, defaultBindingMode: BindingMode.TwoWay);
        public Action GoBackAction
        {
            get => (Action)GetValue(ExtendedWebView.GoBackActionProperty);
            set => SetValue(ExtendedWebView.GoBackActionProperty, value);
        }
    }
}
