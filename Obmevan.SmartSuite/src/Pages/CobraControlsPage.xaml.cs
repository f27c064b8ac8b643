/*
 * Xamarin.Forms page built on BasePage, with XAML compiled at build time and no logic beyond
 * loading it.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CobraControlsPage : BasePage
    {
        public CobraControlsPage()
        {
            // Builds the page's controls from its XAML; named elements are unset until this call
            // runs.
            InitializeComponent();
        }
    }
}
