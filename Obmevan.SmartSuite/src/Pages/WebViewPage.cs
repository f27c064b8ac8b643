using Obmevan.SmartSuite.Controls;
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages
{
    /// <summary>
    /// A web view over the whole page showing the page model's Source.
    /// </summary>
    public class WebViewPage : BasePage
    {
        public WebViewPage()
        {
            var webView = new CustomWebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            webView.SetBinding(WebView.SourceProperty, "Source");
            Content = webView;
        }
    }
}
