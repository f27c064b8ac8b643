/*
 * Code-behind that sends back-button presses to the page model and, after a short delay, wires the
 * model's folder download command into three cell types' context menus.
 */
namespace Obmevan.SmartSuite.Pages
{
    using Base;
    using Controls;
    using Controls.Cells;
    using Controls.Templates;
    using PageModels;
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

	using SmartSuite.Resources;

	public partial class ChemicalsTreePage : HandleBackButtonPage
    {
        public ChemicalsTreePage()
        {
            InitializeComponent();

            // Not awaited, so the constructor carries on once the delay starts.
            SetContextCommand();

            if (EnableBackButtonOverride)
            {
                CustomBackButtonAction = () =>
                {
                    // Assumes the binding context is already a ChemicalsTreePageModel when back is
                    // pressed.
                    ChemicalsTreePageModel pageModel = (ChemicalsTreePageModel)this.BindingContext;
                    pageModel.PerformOnBackButtonPressedCommandAsync.Execute(null);
                };
            }
			
        }
		
		/// <summary>
		/// Workaround
		/// https://github.com/xamarin/Xamarin.Forms/issues/924
		/// </summary>
		private async void SetContextCommand()
		{
			// Waits so that a binding context set after construction is in place; if it is still
			// not the page model, no command is assigned.
			await Task.Delay(150);
			if (this.BindingContext is ChemicalsTreePageModel pageModel)
			{
				ChemicalCell.ContextMenuCommand = pageModel.DownloadDocumentInSpecificFolder;
				FolderCell.ContextMenuCommand = pageModel.DownloadDocumentInSpecificFolder;
				SimpleRiskAssessmentCell.ContextMenuCommand = pageModel.DownloadDocumentInSpecificFolder;
			}
		}
	}
}
