/*
 * Checks what the app sets up when it starts without a device, through the App exposed by the
 * UiApp base. One test reads the start page, a manager resolved from the FreshIOC container and
 * the database version. The other sends a task's extra logic and a risk assessment through the
 * AutoMapper maps to their schemes and back, and compares them as JSON.
 */
using System.Collections.Generic;
using AutoMapper;
using FreshMvvm;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using Obmevan.SmartSuite.PageModels.Login;
using Obmevan.SmartSuite.Pages.Login;
using ServiceStack;
using Xamarin.Forms;
using Xunit;

namespace SmartSuite.UI.Tests
{
    /// <summary>
    /// App's start on the headless platform: registrations, database migration, AutoMapper maps.
    /// </summary>
    public class AppStartTests : UiApp
    {
        [Fact]
        public void App_StartsOnTheLoginPageWithItsServicesAndTheMigratedDatabase()
        {
            // The main page is a NavigationPage whose current page must be the login page, bound
            // to its page model.
            var login = Assert.IsType<LoginPage>(((NavigationPage)App.MainPage).CurrentPage);

            Assert.IsType<LoginPageModel>(login.BindingContext);
            Assert.NotNull(FreshIOC.Container.Resolve<IChemicalManager>());
            // Version 4 shows the database was migrated during start.
            Assert.Equal(4, FreshIOC.Container.Resolve<ISqliteStorage>().GetDatabaseVersion());
        }

        [Fact]
        public void MapsRoundTripTasksAndRiskAssessmentsThroughTheirSchemes()
        {
            // Nested barrel data with a lock flag is included, so the comparison covers more than
            // flat fields.
            var logic = new TaskExtraLogic
            {
                ControlId = 3,
                ControlDocuments = new List<string> { "SOP-1", "SOP-2" },
                PpeImageIds = new List<int> { 1, 5 },
                Barrels = new List<BarrelEntity> { new BarrelEntity { State = BarrelState.Volatility, Data = new List<BarrelData> { new BarrelData { BarrelName = "Volatility", BarrelValue = "High", Lock = true } } } }
            };
            var ra = new RiskAssessmentData
            {
                Controls = new List<int> { 3, 4 },
                RiskCodes = new List<string> { "R11" },
                HazardCodes = new List<string> { "H225", "H319" },
                PPEImagesIds = new List<int> { 2 },
                PersonsAtRisk = new List<PersonsAtRiskInfo> { new PersonsAtRiskInfo { ReferenceId = 1, PotentiallyAtRisk = "Laboratory staff", Cp = "Y" } }
            };

            // Each object goes to its scheme and straight back; ToJson on both sides compares
            // every property at once.
            var logicBack = Mapper.Map<TaskExtraLogic>(Mapper.Map<TaskExtraLogicScheme>(logic));
            var raBack = Mapper.Map<RiskAssessmentData>(Mapper.Map<RiskAssessmentDataScheme>(ra));

            Assert.Equal(logic.ToJson(), logicBack.ToJson());
            // For the assessment only the list properties are compared, as those are the ones the
            // scheme maps turn into text.
            Assert.Equal(new[] { ra.Controls.ToJson(), ra.RiskCodes.ToJson(), ra.HazardCodes.ToJson(), ra.PPEImagesIds.ToJson(), ra.PersonsAtRisk.ToJson() },
                new[] { raBack.Controls.ToJson(), raBack.RiskCodes.ToJson(), raBack.HazardCodes.ToJson(), raBack.PPEImagesIds.ToJson(), raBack.PersonsAtRisk.ToJson() });
        }
    }
}
