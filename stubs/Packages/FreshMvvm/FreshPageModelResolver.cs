// Stand-in for FreshMvvm (FreshPageModelResolver): builds a page for a page model.
// XViewModel (or XPageModel) is resolved through FreshIOC with constructor injection, the page
// type XPage is looked up in the same assembly and created, the two are wired together, the
// model's Init gets the data, and the model becomes the page's BindingContext.
using System;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>() where T : FreshBasePageModel
        {
            return ResolvePageModel<T>(null);
        }

        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel
        {
            return ResolvePageModel(typeof(T), initData);
        }

        public static Page ResolvePageModel(Type modelType, object initData)
        {
            var pageModel = (FreshBasePageModel)FreshIOC.Build(modelType);

            string pageTypeName = modelType.FullName.Replace("PageModel", "Page").Replace("ViewModel", "Page");
            Type pageType = modelType.Assembly.GetType(pageTypeName);
            if (pageType == null)
            {
                throw new InvalidOperationException("No page type " + pageTypeName + " for page model " + modelType.FullName);
            }

            var page = (Page)FreshIOC.Build(pageType);

            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page);
            pageModel.WireEvents(page);
            pageModel.Init(initData);
            page.BindingContext = pageModel;
            return page;
        }
    }
}
