/*
 * Xamarin.Forms page code-behind deriving from BasePage, with its XAML compiled at build time and
 * no added logic.
 */
using Obmevan.SmartSuite.Controls;
using Obmevan.SmartSuite.Pages.Base;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : BasePage
    {
        public HelpPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }

    }
}
