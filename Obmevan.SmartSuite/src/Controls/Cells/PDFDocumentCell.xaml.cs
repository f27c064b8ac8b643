/*
 * Code-behind for a StackLayout whose children are built from its XAML markup.
 */
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls.Cells
{
    public partial class PDFDocumentCell : StackLayout
    {
        public PDFDocumentCell()
        {
            InitializeComponent();
        }
    }
}
