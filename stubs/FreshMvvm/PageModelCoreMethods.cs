// Stands for FreshMvvm's PageModelCoreMethods: alerts and page-model navigation with data.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IPageModelCoreMethods
    {
        Task DisplayAlert(string title, string message, string cancel);
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel;
        Task PopPageModel(bool modal = false, bool animate = true);
        Task PopPageModel(object data, bool modal = false, bool animate = true);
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

        public Task DisplayAlert(string title, string message, string cancel) => _currentPage.DisplayAlert(title, message, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => _currentPage.DisplayAlert(title, message, accept, cancel);

        /// <summary>Resolves the page model and its page, calls Init with the data and pushes the page.</summary>
        public async Task PushPageModel<T>(object data = null, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            var pageModel = FreshIOC.Container.Resolve<T>();
            pageModel.PreviousPageModel = _currentPageModel;
            pageModel.CurrentNavigationServiceName = _currentPageModel.CurrentNavigationServiceName;
            var page = FreshPageModelResolver.ResolvePageModel(data, pageModel);
            await Navigation().PushPage(page, pageModel, modal, animate);
        }

        public Task PopPageModel(bool modal = false, bool animate = true) => Navigation().PopPage(modal, animate);

        /// <summary>Hands non-null data to the previous page model's ReverseInit, then pops.</summary>
        public async Task PopPageModel(object data, bool modal = false, bool animate = true)
        {
            if (data != null)
                _currentPageModel.PreviousPageModel?.ReverseInit(data);
            await PopPageModel(modal, animate);
        }

        private IFreshNavigationService Navigation() =>
            FreshIOC.Container.Resolve<IFreshNavigationService>(_currentPageModel.CurrentNavigationServiceName);
    }
}
