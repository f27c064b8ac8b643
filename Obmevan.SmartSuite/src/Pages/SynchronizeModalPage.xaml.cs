/*
 * XAML code-behind whose constructor only builds the markup-declared layout through the generated
 * InitializeComponent.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages
{
    public partial class SynchronizeModalPage : BasePage
    {
        public SynchronizeModalPage()
        {
            InitializeComponent();
        }
    }
}
