/*
 * Page code-behind deriving from BasePage that builds its XAML-declared layout when constructed.
 */
using Xamarin.Forms;

using FM = FreshMvvm;

namespace Obmevan.SmartSuite.Pages.Settings
{
    public partial class SettingsPage : Obmevan.SmartSuite.Pages.Base.BasePage
    {
        public SettingsPage()
        {
            // Must run before accessing named XAML elements, which stay null otherwise.
            this.InitializeComponent();
        }
    }
}
