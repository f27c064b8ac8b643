/*
 * Sends the hardware back button, and the custom back action when enabled, to the page model's
 * save-on-back command.
 */
using Obmevan.SmartSuite.Pages.Base;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChemicalRiskAssessmentPage : HandleBackButtonPage
    {
        public ChemicalRiskAssessmentPage()
        {
            InitializeComponent();

            if (EnableBackButtonOverride)
            {
                // The cast runs when the action fires, so BindingContext must by then be a
                // ChemicalRiskAssessmentPageModel.
                CustomBackButtonAction = () => { ((PageModels.ChemicalRiskAssessmentPageModel)BindingContext).SaveRiskAssessmentWhenBackCommand.Execute(null); };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            ((PageModels.ChemicalRiskAssessmentPageModel)BindingContext).SaveRiskAssessmentWhenBackCommand.Execute(null);
            // Returning true marks the press as handled, so Xamarin.Forms skips its default pop.
            return true;
        }

    }
}
