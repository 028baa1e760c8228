// Stands in for FreshMvvm's FreshPageModelResolver: finds the page of a page model by name ("PageModel" -> "Page"
// in the full type name), builds both through FreshIOC and binds them.
using System;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>(object initData = null) where T : FreshBasePageModel
        {
            return ResolvePageModel(initData, FreshIOC.Container.Resolve<T>());
        }

        public static Page ResolvePageModel(object data, FreshBasePageModel pageModel)
        {
            var modelType = pageModel.GetType();
            var name = modelType.FullName.Replace("PageModel", "Page");
            var pageType = modelType.Assembly.GetType(name) ?? throw new Exception(name + " not found");
            var page = (Page)FreshIOC.Container.Resolve(pageType);
            return BindingPageModel(data, page, pageModel);
        }

        public static Page BindingPageModel(object data, Page targetPage, FreshBasePageModel pageModel)
        {
            pageModel.WireEvents(targetPage);
            pageModel.CurrentPage = targetPage;
            pageModel.CoreMethods = new PageModelCoreMethods(targetPage, pageModel);
            pageModel.Init(data);
            targetPage.BindingContext = pageModel;
            return targetPage;
        }
    }
}
