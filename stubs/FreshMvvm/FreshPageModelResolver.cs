// Stands for FreshMvvm's FreshPageModelResolver: finds the page of a page model by name
// (X.PageModels.YPageModel -> X.Pages.YPage), binds them and calls Init.
using System;
using Xamarin.Forms;

namespace FreshMvvm
{
    public static class FreshPageModelResolver
    {
        public static Page ResolvePageModel<T>() where T : FreshBasePageModel => ResolvePageModel<T>(null);

        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel =>
            ResolvePageModel(initData, FreshIOC.Container.Resolve<T>());

        public static Page ResolvePageModel(object data, FreshBasePageModel pageModel)
        {
            var modelType = pageModel.GetType();
            var pageTypeName = modelType.FullName.Replace("PageModel", "Page").Replace("ViewModel", "Page");
            var pageType = modelType.Assembly.GetType(pageTypeName)
                ?? throw new InvalidOperationException($"{pageTypeName} could not be found");
            var page = (Page)FreshIOC.Container.Resolve(pageType);
            pageModel.WireEvents(page);
            pageModel.CurrentPage = page;
            pageModel.CoreMethods = new PageModelCoreMethods(page, pageModel);
            pageModel.Init(data);
            page.BindingContext = pageModel;
            return page;
        }
    }
}
