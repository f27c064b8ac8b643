/*
 * Specializes the selectable cell: the base constructor runs first, then this class loads its own
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleChemicalCell : SelectableCell
    {
        public SimpleChemicalCell()
        {
            InitializeComponent();
        }
    }
}
