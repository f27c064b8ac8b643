/*
 * Page whose back button, when the override is enabled, runs the bound page model's back-pressed
 * command.
 */
using Obmevan.SmartSuite.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obmevan.SmartSuite.Pages.Base;

namespace Obmevan.SmartSuite.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChemicalFoldersPage : HandleBackButtonPage
    {
        public ChemicalFoldersPage()
        {
			InitializeComponent();

			// The lambda casts BindingContext only when back is pressed, so the binding context
			// must be a ChemicalFoldersPageModel by then.
			if (EnableBackButtonOverride)
				CustomBackButtonAction = () => ((ChemicalFoldersPageModel)BindingContext).PerformOnBackButtonPressedCommandAsync.Execute(null);
		}
	}
}
