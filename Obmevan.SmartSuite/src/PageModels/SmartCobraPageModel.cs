/*
 * Binds the shared home page of BaseHomePageModel to one work mode. The constructor hands its six
 * services to the base unchanged, and the WorkMode override, Mode.RiskAssessment, is the only
 * member the class adds.
 */
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.SL;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Home page of Smart Cobra: chemicals are opened as risk assessments.
    /// </summary>
    public class SmartCobraPageModel : BaseHomePageModel
    {
        public SmartCobraPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager,
            ILocalStorage localStorage, IDownloadAllDocumentsManager downloadAllDocumentsManager, IServiceClient serviceClient,
            IRiskAssessmentManager riskAssessmentManager)
            : base(chemicalManager, settingsManager, localStorage, downloadAllDocumentsManager, serviceClient, riskAssessmentManager)
        {
        }

        protected override Mode WorkMode => Mode.RiskAssessment;
    }
}
