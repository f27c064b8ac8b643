/*
 * Code-behind for a stack layout whose child views are declared in XAML and built by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Cells
{
    public partial class CountryLanguageVendorCell : StackLayout
    {
        public CountryLanguageVendorCell()
        {
            InitializeComponent();
        }
    }
}
