using System;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls
{
    /// <summary>
    /// Button whose look the platform renderer sets (padding, image).
    /// </summary>
    public class FExtendedButton : Button
    {
    }

    /// <summary>
    /// Image with the app's own implicit style.
    /// </summary>
    public class CustomImage : Image
    {
    }

    /// <summary>
    /// Web view that shows local documents: LoadDocument hands the file path to the platform
    /// renderer, which opens it directly or (isDefault) in the bundled PDF viewer.
    /// </summary>
    public class CustomWebView : WebView
    {
        public event EventHandler<Tuple<string, bool>> DocumentLoaded;

        public void LoadDocument(string path, bool isDefault)
        {
            DocumentLoaded?.Invoke(this, new Tuple<string, bool>(path, isDefault));
        }
    }

    /// <summary>
    /// Toolbar item that leaves its page's toolbar while IsVisible is false and comes back when true;
    /// the toolbar is changed later on the main thread, as the page may be walking its items then.
    /// </summary>
    public class HideableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), true,
            propertyChanged: (b, o, n) => Device.BeginInvokeOnMainThread(() => ((HideableToolbarItem)b).UpdateVisibility((bool)n)));

        private Page _page;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent is Page page)
            {
                _page = page;
                if (!IsVisible)
                    Device.BeginInvokeOnMainThread(() => UpdateVisibility(IsVisible));
            }
        }

        private void UpdateVisibility(bool isVisible)
        {
            if (_page == null)
                return;
            if (isVisible && !_page.ToolbarItems.Contains(this))
                _page.ToolbarItems.Add(this);
            else if (!isVisible)
                _page.ToolbarItems.Remove(this);
        }
    }

    /// <summary>
    /// Dimmed overlay with a spinner and the page model's LoadingText, shown while IsLoading.
    /// </summary>
    public class LoadingLayout : ContentView
    {
        public LoadingLayout()
        {
            var label = new Label { HorizontalOptions = LayoutOptions.Center, TextColor = Color.White };
            label.SetBinding(Label.TextProperty, "LoadingText");
            var indicator = new ActivityIndicator { IsRunning = true, Color = Color.White };
            indicator.SetBinding(IsVisibleProperty, "IsLoading");
            this.SetBinding(IsVisibleProperty, "IsLoading");
            Content = new Grid
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.6),
                Children = { new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { indicator, label } } }
            };
        }
    }
}
