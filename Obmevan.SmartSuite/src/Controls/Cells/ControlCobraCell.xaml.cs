/*
 * Code-behind for a list cell whose layout is declared in XAML, compiled ahead of time and loaded
 * by the constructor.
 */
using Obmevan.SmartSuite.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlCobraCell : ViewCell
    {
        public ControlCobraCell()
        {
            InitializeComponent();
        }
    }
}
