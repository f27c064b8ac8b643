/*
 * Defines a page derived from BasePage whose XAML markup is compiled at build time.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : BasePage
    {       
        public SyncPage()
        {
            // Builds the controls declared in the XAML, so none exist before this call.
            InitializeComponent();
        }
    }
}
