// Stands for FreshMvvm's FreshBasePageModel: the page model base that gets Init/ReverseInit data,
// its page, its navigation helpers and the page's appearing/disappearing events.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The page model that pushed this one; it receives ReverseInit on a pop with data.</summary>
        public FreshBasePageModel PreviousPageModel { get; set; }

        public Page CurrentPage { get; set; }

        public IPageModelCoreMethods CoreMethods { get; set; }

        /// <summary>Name of the navigation container this page model is shown in.</summary>
        public string CurrentNavigationServiceName { get; set; } = Constants.DefaultNavigationServiceName;

        public virtual void Init(object initData)
        {
        }

        public virtual void ReverseInit(object returnedData)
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
            page.Appearing += (s, e) => ViewIsAppearing(s, e);
            page.Disappearing += (s, e) => ViewIsDisappearing(s, e);
        }
    }

    public static class Constants
    {
        public const string DefaultNavigationServiceName = "DefaultNavigationServiceName";
    }

    public static class PageExtensions
    {
        public static FreshBasePageModel GetModel(this Page page) => page.BindingContext as FreshBasePageModel;
    }

    /// <summary>Stands for FreshMvvm's FreshBaseContentPage, the ContentPage base of bound pages.</summary>
    public class FreshBaseContentPage : ContentPage
    {
    }
}
