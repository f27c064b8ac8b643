/*
 * Code-behind for a SelectableCell subclass whose XAML, compiled at build time, supplies its
 * content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Controls.Cells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParentLevelCell : SelectableCell
	{
		public ParentLevelCell()
		{
			InitializeComponent();
		}
	}
}
