/*
 * Cell derived from SelectableCell whose content comes from paired XAML markup.
 */
namespace Obmevan.SmartSuite.Controls.Cells
{
	public partial class SimpleFolderCell : SelectableCell
	{
		public SimpleFolderCell()
		{
			// Builds the XAML-defined children; without this call the cell stays empty.
			InitializeComponent();
		}
	}
}
