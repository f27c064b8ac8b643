/*
 * Code-behind for a XAML page built on BasePage, with its markup compiled ahead of time.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseHomePage : BasePage
    {
        public BaseHomePage()
        {
            // Loads the XAML markup; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
