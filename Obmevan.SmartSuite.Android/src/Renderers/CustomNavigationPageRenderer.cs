/*
 * Customizes how every Xamarin.Forms NavigationPage is drawn on Android. When its view is attached
 * to the window, the renderer climbs the element tree to the nearest MasterDetailPage, uses that
 * page's renderer as the drawer layout, finds its own toolbar child and routes the toolbar's
 * navigation button to a MenuClickListener. That listener opens the drawer at the root of the
 * stack, runs a page's own back action when the current page asks for it, and otherwise pops.
 * Added toolbars get an aqua title, and pops are never animated.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Obmevan.SmartSuite.Android.Renderers;
using Obmevan.SmartSuite.Pages.Base;
using Toasts.Forms.Plugin.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using FragmentManager = Android.Support.V4.App.FragmentManager;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(CustomNavigationPageRenderer))]

namespace Obmevan.SmartSuite.Android.Renderers
{
    public partial class CustomNavigationPageRenderer : NavigationPageRenderer
    {
        /// <summary>
        /// Last toolbar seen by OnViewAdded; it is set only when a child of exactly the AppCompat
        /// Toolbar type is added.
        /// </summary>
        private global::Android.Support.V7.Widget.Toolbar _toolbar;
        public CustomNavigationPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Element element = this.Element.Parent;

            MasterDetailPage pageContainer = null;
            // Walks up one parent at a time and stops at the first MasterDetailPage; with no such
            // ancestor the method returns without touching the toolbar.
            while (element != null)
            {
                if (element is MasterDetailPage)
                {
                    pageContainer = element as MasterDetailPage;
                    break;
                }

                element = element.Parent;
            }

            if (pageContainer == null)
            {
                return;
            }

            var layout = Platform.GetRenderer(pageContainer) as MasterDetailPageRenderer;
            if (layout == null)
            {
                return;
            }

            // The MasterDetailPage renderer is itself a DrawerLayout, so it is handed to the
            // listener, which uses it to open the drawer.
            global::Android.Support.V4.Widget.DrawerLayout drawerLayout = layout;
            global::Android.Support.V7.Widget.Toolbar toolbar = null;

            // Takes the first direct child that is a Toolbar; toolbars nested deeper are not
            // searched.
            for (int i = 0; i < this.ChildCount; i++)
            {
                toolbar = this.GetChildAt(i) as global::Android.Support.V7.Widget.Toolbar;
                if (toolbar != null)
                    break;
            }

            if (toolbar != null)
            {
                toolbar.SetNavigationOnClickListener(new MenuClickListener(this.Element, drawerLayout));
            }
        }

        public override void OnViewAdded(global::Android.Views.View child)
        {
            base.OnViewAdded(child);
            // An exact type comparison, so subclasses of Toolbar are not picked up here.
            if (child.GetType() == typeof(global::Android.Support.V7.Widget.Toolbar))
            {
                _toolbar = (global::Android.Support.V7.Widget.Toolbar)child;
                _toolbar.SetTitleTextColor(global::Android.Graphics.Color.Aqua);
                
                _toolbar.ChildViewAdded += Toolbar_ChildViewAdded;
            }
        }

        protected override Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            // The animated argument is replaced with false, so every pop runs without animation.
            return base.OnPopViewAsync(page, false);
        }
    }

    public class MenuClickListener : Java.Lang.Object, global::Android.Views.View.IOnClickListener
    {
        private readonly Xamarin.Forms.NavigationPage navigationPage;

        global::Android.Support.V4.Widget.DrawerLayout layout;

        public MenuClickListener(Xamarin.Forms.NavigationPage navigationPage, global::Android.Support.V4.Widget.DrawerLayout layout)
        {
            this.navigationPage = navigationPage;

            this.layout = layout;
        }

        public void OnClick(global::Android.Views.View v)
        {
            HandleBackButtonPage rootPage = navigationPage.CurrentPage as HandleBackButtonPage;
            // One page or fewer means the root is showing, so the button opens the left drawer;
            // the method does not return here, so the override check and pop below still run.
            if (navigationPage.Navigation.NavigationStack.Count <= 1)
            {
                layout.OpenDrawer((int)global::Android.Views.GravityFlags.Left);
            }

            if (rootPage != null)
            {
                // When the current page enables the override, its CustomBackButtonAction runs
                // instead of the pop.
                if (rootPage.EnableBackButtonOverride)
                {
                    rootPage.CustomBackButtonAction.Invoke();
                    return;
                }
            }

            navigationPage?.PopAsync();
        }
    }
}
