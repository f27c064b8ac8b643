// Stands for FreshMvvm's navigation containers: a NavigationPage and a MasterDetailPage that
// register themselves by name so page models can push and pop through them.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public interface IFreshNavigationService
    {
        string NavigationServiceName { get; }
        Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true);
        Task PopPage(bool modal = false, bool animate = true);
    }

    public class FreshNavigationContainer : NavigationPage, IFreshNavigationService
    {
        public FreshNavigationContainer(Page page) : this(page, Constants.DefaultNavigationServiceName)
        {
        }

        public FreshNavigationContainer(Page page, string navigationPageName) : base(page)
        {
            var pageModel = page.GetModel();
            if (pageModel != null)
                pageModel.CurrentNavigationServiceName = navigationPageName;
            NavigationServiceName = navigationPageName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationPageName);
        }

        public string NavigationServiceName { get; }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true) =>
            modal ? Navigation.PushModalAsync(Wrap(page), animate) : Navigation.PushAsync(page, animate);

        public Task PopPage(bool modal = false, bool animate = true) =>
            modal ? Navigation.PopModalAsync(animate) : Navigation.PopAsync(animate);

        internal static Page Wrap(Page page) => page is NavigationPage || page is MasterDetailPage ? page : new NavigationPage(page);
    }

    public class FreshMasterDetailNavigationContainer : MasterDetailPage, IFreshNavigationService
    {
        private readonly List<string> _pageNames = new List<string>();

        public FreshMasterDetailNavigationContainer(string navigationServiceName)
        {
            NavigationServiceName = navigationServiceName;
            FreshIOC.Container.Register<IFreshNavigationService>(this, navigationServiceName);
        }

        public string NavigationServiceName { get; }

        /// <summary>Menu title to navigation page of each added page model.</summary>
        public Dictionary<string, Page> Pages { get; } = new Dictionary<string, Page>();

        public void Init(string menuTitle, string menuIcon = null) => CreateMenuPage(menuTitle, menuIcon);

        /// <summary>The first page added becomes the Detail.</summary>
        public virtual void AddPage<T>(string title, object data = null) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            page.GetModel().CurrentNavigationServiceName = NavigationServiceName;
            var container = new NavigationPage(page);
            Pages.Add(title, container);
            _pageNames.Add(title);
            if (Pages.Count == 1)
                Detail = container;
        }

        protected virtual void CreateMenuPage(string menuPageTitle, string menuIcon = null)
        {
            var list = new ListView { ItemsSource = _pageNames };
            list.ItemSelected += (s, e) =>
            {
                if (e.SelectedItem is string name && Pages.TryGetValue(name, out var page))
                    Detail = page;
                IsPresented = false;
            };
            Master = new NavigationPage(new ContentPage { Title = menuPageTitle, Content = list }) { Title = menuPageTitle, IconImageSource = menuIcon };
        }

        public Task PushPage(Page page, FreshBasePageModel model, bool modal = false, bool animate = true) =>
            modal ? Navigation.PushModalAsync(FreshNavigationContainer.Wrap(page), animate) : Detail.Navigation.PushAsync(page, animate);

        public Task PopPage(bool modal = false, bool animate = true) =>
            modal ? Navigation.PopModalAsync(animate) : Detail.Navigation.PopAsync(animate);
    }
}
