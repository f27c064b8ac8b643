/*
 * Code-behind for a compiled XAML page built on BasePage; its constructor only loads the markup.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SmartVFilterPage : BasePage
    {
        public SmartVFilterPage()
        {
            // Fields for named XAML elements stay null until this call builds the page.
            InitializeComponent();
        }
    }
}
