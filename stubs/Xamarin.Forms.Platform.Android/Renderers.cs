// Stands for the renderer side of Xamarin.Forms.Platform.Android: the activity that loads the
// application, Platform.GetRenderer and the renderer base classes the app's renderers derive from.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application _application;
        private List<Page> _shown = new List<Page>();

        /// <summary>Makes the app current, sends Start and shows its main page; pages then appear and disappear as they come on and leave the screen.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application;
            Xamarin.Forms.Application.Current = application;
            application.PropertyChanged += OnPropertyChanged;
            application.ModalPushed += (s, e) => ShowPages();
            application.ModalPopped += (s, e) => ShowPages();
            application.SendStart();
            ShowPages();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage) || e.PropertyName == nameof(NavigationPage.CurrentPage)
                || e.PropertyName == nameof(MasterDetailPage.Detail) || e.PropertyName == nameof(MasterDetailPage.Master))
                ShowPages();
        }

        /// <summary>
        /// The top modal page (else the main page) is on screen with the pages it shows (a navigation
        /// page's current page, a drawer's menu and detail); as page renderers do when they are taken
        /// off and put on the window, pages that left get Disappearing and pages that came get Appearing.
        /// </summary>
        private void ShowPages()
        {
            var now = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                now.Add(page);
                page.PropertyChanged -= OnPropertyChanged;
                page.PropertyChanged += OnPropertyChanged;
                if (page is NavigationPage navigation)
                    Add(navigation.CurrentPage);
                else if (page is MasterDetailPage drawer)
                {
                    Add(drawer.Master);
                    Add(drawer.Detail);
                }
            }
            Add(_application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage);
            var gone = _shown.Except(now).Reverse().ToList();
            var come = now.Except(_shown).ToList();
            _shown = now;
            gone.ForEach(p => p.SendDisappearing());
            come.ForEach(p => p.SendAppearing());
        }

        /// <summary>
        /// Back goes to the top modal page first (popped when it does not handle it), else to the main
        /// page; only when no page handles it does the activity finish.
        /// </summary>
        public override void OnBackPressed()
        {
            var modal = _application?.MainPage?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    _application.MainPage.Navigation.PopModalAsync();
            }
            else if (_application?.MainPage == null || !_application.MainPage.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TElement)element;
            Platform.SetRenderer(element, this);
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only the native WebView is created. Unlike the platform renderer, this stub loads no
        /// Source and attaches no web clients.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Webkit.WebView(Context));
            base.OnElementChanged(e);
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        [Obsolete("Use ButtonRenderer(Context) instead.")]
        public ButtonRenderer() : base(Forms.Context)
        {
        }

        public ButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Widget.Button(Context));
            base.OnElementChanged(e);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Completes with true at once and changes nothing, whereas the platform renderer takes the
        /// page off screen and pops it.
        /// </summary>
        protected virtual Task<bool> OnPopViewAsync(Page page, bool animated) => Task.FromResult(true);
    }

    public class MasterDetailPageRenderer : DrawerLayout, IVisualElementRenderer
    {
        public MasterDetailPageRenderer(Context context) : base(context)
        {
        }

        public VisualElement Element { get; private set; }

        /// <summary>
        /// Only records the element and its renderer. No OnElementChanged or ElementChanged is
        /// raised, unlike in the platform renderer.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            Element = element;
            Platform.SetRenderer(element, this);
        }
    }
}
