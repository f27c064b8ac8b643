/*
 * Defines a list cell whose XAML is compiled at build time and loaded in its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectableCell : ViewCell
    {
        public SelectableCell()
        {
            InitializeComponent ();
        }
    }
}
