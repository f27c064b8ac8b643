/*
 * Sets up the chemicals list page. It picks the row template from the app mode, gives both cell
 * types the page model's download command after a short delay, and sends an overridden back button
 * to the page model's back command.
 */
using Obmevan.SmartSuite.Controls.Cells;
using Obmevan.SmartSuite.PageModels;
using System.Threading.Tasks;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.Core.Enums;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Pages
{
    public partial class ChemicalsPage
    {
        public ChemicalsPage()
        {
            InitializeComponent();

            ChemicalsListView.HasUnevenRows = true;
            // Full mode shows RiskAssessmentCell rows, and every other mode shows ChemicalCell
            // rows.
            ChemicalsListView.ItemTemplate = AppContext.Mode.Equals(Mode.Full) ?
                new DataTemplate(typeof(RiskAssessmentCell)) :
                new DataTemplate(typeof(ChemicalCell));

            SetCellsCommands();

            if (EnableBackButtonOverride)
            {
                CustomBackButtonAction = () =>
                {
                    ((ChemicalsPageModel) BindingContext).PerformOnBackButtonPressedCommandAsync.Execute(null);
                };
            }
        }

        private async void SetCellsCommands()
        {
            // If BindingContext is still not a ChemicalsPageModel after 150 ms, neither command is
            // set.
            await Task.Delay(150);
            var dataContext = BindingContext as ChemicalsPageModel;

            if (dataContext != null)
            {
                // The command is set on the cell types, so all cells of both kinds share it.
                ChemicalCell.ContextMenuCommand = dataContext.DownloadDocumentInSpecificFolder;
                RiskAssessmentCell.ContextMenuCommand = dataContext.DownloadDocumentInSpecificFolder;
            }
        }
    }
}
