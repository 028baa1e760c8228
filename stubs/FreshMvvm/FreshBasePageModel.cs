// Stands in for FreshMvvm's FreshBasePageModel, FreshBaseContentPage and the Page.GetModel() extension.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    /// <summary>
    /// FreshMvvm's page model also has ReverseInit, PreviousPageModel and PageWasPopped; this stub
    /// has none of them, so nothing passes data back when a page is popped.
    /// </summary>
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Page CurrentPage { get; set; }

        public IPageModelCoreMethods CoreMethods { get; set; }

        public string CurrentNavigationServiceName { get; set; }

        internal string PreviousNavigationServiceName { get; set; }

        internal bool IsModalFirstChild { get; set; }

        public virtual void Init(object initData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void WireEvents(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
        }
    }

    public class FreshBaseContentPage : ContentPage
    {
    }

    public static class PageExtensions
    {
        public static FreshBasePageModel GetModel(this Page page) => page.BindingContext as FreshBasePageModel;
    }
}
