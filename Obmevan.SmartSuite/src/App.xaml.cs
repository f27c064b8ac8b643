/*
 * Boots the app by registering service implementations in the FreshMvvm container, bringing the
 * local SQLite database to the expected schema version, configuring the global AutoMapper maps
 * between domain entities and database schemes, and then picking the first page from the saved
 * login state. The constructor's call order matters: registrations must exist before the database
 * step and page selection resolve services from the container. Maps store list-valued members as
 * JSON strings in the scheme types and parse them back when reading. Connectivity changes are
 * broadcast through MessagingCenter as a user-mode switch.
 */
using AutoMapper;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.BL.Managers.Synchronization;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Migrations;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using Obmevan.SmartSuite.Helpers;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Login;
using Obmevan.SmartSuite.SL;
using ServiceStack;
using FreshMvvm;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obmevan.SmartSuite
{
    public partial class App : Application
    {
        /// <summary>
        /// Resolved when the type initializes, which is before the constructor calls Init; Init
        /// registers no ILogger, so that registration must already be in the container when App is
        /// first used.
        /// </summary>
        private static readonly ILogger Logger = FreshMvvm.FreshIOC.Container.Resolve<ILogger>();

        #region Constructor

        public App(Uri url = null)
        {
            InitializeComponent();

            Logger.Info("App Started");
            // Must come first: CreateOrUpdateDatabase and ShowInitialPage resolve ISqliteStorage,
            // IDatabaseUpdateService and IUserManager from these registrations.
            Init();
            CreateOrUpdateDatabase();
            ConfigurationMapper();
            ShowInitialPage();

            // Assigned only after the initial page is chosen, so nothing that runs inside
            // ShowInitialPage sees this value from this constructor. Android gives 0, and every
            // other platform gives 1.
            ApplicationSettings.Platform = DeviceInfo.Platform == DevicePlatform.Android ? 0 : 1;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Picks MainPage from three outcomes: the master-detail shell for a remembered, logged-in
        /// user with access to a mode; the access-restricted page for a remembered, logged-in user
        /// without such access; otherwise the login navigation container.
        /// </summary>
        private void ShowInitialPage()
        {
            var userManager = FreshMvvm.FreshIOC.Container.Resolve<IUserManager>();
            var loginContainer = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<LoginPageModel>(), "LoginPageContainer");

            // Check if User is remembered, else show login page
            if (ApplicationSettings.RememberMe && userManager.IsLoggedIn)
            {
                if (userManager.UserHasAccessToAnyMode)
                {
                    Logger.Info($"Logged as {ApplicationSettings.UserDomain} / {ApplicationSettings.UserName}");
                    MainPage = new SSMasterDetailNavigationContainer("MasterDetailPageContainer");
                }
                else
                {
                    // The resolver returns the page bound to the page model, so it is cast to Page
                    // before becoming MainPage directly, without a navigation container.
                    var accessRestrictedPage = (Page)FreshPageModelResolver.ResolvePageModel<AccessRestrictedPageModel>();
                    MainPage = accessRestrictedPage;
                }
            }
            else
                MainPage = loginContainer;
        }

        private static void Init()
        {
            FreshIOC.Container.Register<IServiceClient, BaseServiceClient>();
            FreshIOC.Container.Register<IUserManager, UserManager>();
            FreshIOC.Container.Register<ISettingsManager, SettingsManager>();
            FreshIOC.Container.Register<IRiskAssessmentManager, RiskAssessmentManager>();
            FreshIOC.Container.Register<IChemicalManager, ChemicalManager>();
            FreshIOC.Container.Register<IAkavacheStorage, AkavacheStorage>();
            FreshIOC.Container.Register<ISqliteStorage, SqliteStorage>();
            FreshIOC.Container.Register<ILocalStorage, LocalStorage>();
            FreshIOC.Container.Register<IDatabaseUpdateService, DatabaseUpdateService>();
            FreshIOC.Container.Register<ISynchronizationManager, SynchronizationManager>();
            FreshIOC.Container.Register<ISynchronizationLogManager, SynchronizationLogManager>();
            FreshIOC.Container.Register<IDownloadAllDocumentsManager, DownloadAllDocumentsManager>();
        }

        /// <summary>
        /// Ensures the database file exists before its version is read, then migrates on any
        /// mismatch. For example, a stored version of 2 leads to Update(2, 4), and a stored version
        /// of 4 skips the update.
        /// </summary>
        private void CreateOrUpdateDatabase()
        {
            var storage = FreshIOC.Container.Resolve<ISqliteStorage>();

            // if database is not exist we can not resolve Version info
            if (!storage.CheckDatabaseExistance())
            {
                storage.CreateDatabaseIfNotExist();
            }

            var updateService = FreshIOC.Container.Resolve<IDatabaseUpdateService>();

            var dbVersion = storage.GetDatabaseVersion();
            // The schema version this build expects. It is passed to the update service as the end
            // of the migration range.
            short targetVersion = 4;
            if (dbVersion != (int)targetVersion)
            {
                updateService.Update(dbVersion, (int)targetVersion);
            }
        }

        private void ConfigurationMapper()
        {
            // Configures AutoMapper's static Mapper once for the whole process, so every
            // Mapper.Map call elsewhere relies on this having run during construction.
            Mapper.Initialize(cfg =>
            {
                cfg.SkipNonPublicSourceExtensionMethods();

                // For migration purpose
                cfg.CreateMap<BarrelValue, BarrelValueModel>().ReverseMap();

                // Task mapping
                cfg.CreateMap<TaskExtraLogic, TaskExtraLogicScheme>()
                    .ForMember(x => x.Barrels, y => y.MapFrom(x => x.Barrels.ToJson()))
                    .ForMember(x => x.ControlDocuments, y => y.MapFrom(x => x.ControlDocuments.ToJson()))
                    .ForMember(x => x.PPEImageIds, y => y.MapFrom(x => x.PpeImageIds.ToJson()));
                // Reads back the JSON strings written by the map above into typed lists.
                // PPEImageIds and PpeImageIds differ in casing, so the members are named
                // explicitly in both directions.
                cfg.CreateMap<TaskExtraLogicScheme, TaskExtraLogic>()
                    .ForMember(x => x.Barrels, y => y.MapFrom(x => x.Barrels.ConvertTo<List<BarrelEntity>>()))
                    .ForMember(x => x.ControlDocuments, y => y.MapFrom(x => x.ControlDocuments.ConvertTo<List<string>>()))
                    .ForMember(x => x.PpeImageIds, y => y.MapFrom(x => x.PPEImageIds.ConvertTo<List<int>>()));

                // ReverseMap builds the scheme-to-entity map too, matching members by name with no
                // JSON conversion.
                cfg.CreateMap<SubTask, SubTaskScheme>()
                    .ReverseMap();

                cfg.CreateMap<NewTask, NewTaskScheme>()
                    .ReverseMap();

                // Risk assessment mapping
                cfg.CreateMap<RiskAssessmentInfo, RiskAssessmentInfoScheme>().ReverseMap();
                cfg.CreateMap<RiskAssessmentInitData, RiskAssessmentInitDataScheme>().ReverseMap();
                cfg.CreateMap<CodeModel, CodeModelScheme>().ReverseMap();
                cfg.CreateMap<CodesInfo, CodeScheme>().ReverseMap();
                // One HazardRatingCode entity maps to two scheme types, so hazard-code and
                // risk-code rating rows can be kept in separate tables.
                cfg.CreateMap<HazardRatingCode, HazardCodesHazardRatingCalculationTableScheme>().ReverseMap();
                cfg.CreateMap<HazardRatingCode, RiskCodesHazardRatingCalculationTableScheme>().ReverseMap();
                cfg.CreateMap<RiskAssessmentDomainInfo, RiskAssessmentDomainInfoScheme>().ReverseMap();
                cfg.CreateMap<RiskLevelMatrix, RiskLevelMatrixScheme>().ReverseMap();
                // RiskLevelMatrix likewise maps to both a standard and a user-defined scheme.
                cfg.CreateMap<RiskLevelMatrix, RiskLevelMatrixUserDefinedScheme>().ReverseMap();
                cfg.CreateMap<RiskParameterValue, RiskParameterValueScheme>().ReverseMap();
                cfg.CreateMap<RiskParameter, RiskParameterSheme>().ReverseMap();
                // ForPath is used for these members in both directions; each string is written
                // with ToJson and read back with ConvertTo, so the two maps must stay paired.
                cfg.CreateMap<RiskAssessmentData, RiskAssessmentDataScheme>()
                    .ForPath(x => x.Controls, y => y.MapFrom(x => x.Controls.ToJson()))
                    .ForPath(x => x.RiskCodes, y => y.MapFrom(x => x.RiskCodes.ToJson()))
                    .ForPath(x => x.HazardCodes, y => y.MapFrom(x => x.HazardCodes.ToJson()))
                    .ForPath(x => x.PPEImagesIds, y => y.MapFrom(x => x.PPEImagesIds.ToJson()))
                    .ForPath(x => x.PersonsAtRisk, y => y.MapFrom(x => x.PersonsAtRisk.ToJson()));
                cfg.CreateMap<RiskAssessmentDataScheme, RiskAssessmentData>()
                    .ForPath(x => x.Controls, y => y.MapFrom(x => x.Controls.ConvertTo<List<int>>()))
                    .ForPath(x => x.RiskCodes, y => y.MapFrom(x => x.RiskCodes.ConvertTo<List<string>>()))
                    .ForPath(x => x.HazardCodes, y => y.MapFrom(x => x.HazardCodes.ConvertTo<List<string>>()))
                    .ForPath(x => x.PPEImagesIds, y => y.MapFrom(x => x.PPEImagesIds.ConvertTo<List<int>>()))
                    .ForPath(x => x.PersonsAtRisk, y => y.MapFrom(x => x.PersonsAtRisk.ConvertTo<List<PersonsAtRiskInfo>>()));
                cfg.CreateMap<RiskAssessmentFolderData, RiskAssessmentFolderDataScheme>().ReverseMap();
                cfg.CreateMap<RiskAssessmentDomainInfo, RiskAssessmentDomainInfoScheme>().ReverseMap();
                // ToList copies each rating-table collection into a list on both sides of the
                // mapping.
                cfg.CreateMap<GetHazardRatingCalculationTablesResponse, HazardRatingCalculationTablesScheme>()
                    .ForMember(x => x.HazardCodesHazardRatingCalculationTable, y => y.MapFrom(z => z.HazardCodesHazardRatingCalculationTable.ToList()))
                    .ForMember(x => x.RiskCodesHazardRatingCalculationTable, y => y.MapFrom(z => z.RiskCodesHazardRatingCalculationTable.ToList()));
                cfg.CreateMap<HazardRatingCalculationTablesScheme, GetHazardRatingCalculationTablesResponse>()
                    .ForMember(x => x.HazardCodesHazardRatingCalculationTable, y => y.MapFrom(z => z.HazardCodesHazardRatingCalculationTable.ToList()))
                    .ForMember(x => x.RiskCodesHazardRatingCalculationTable, y => y.MapFrom(z => z.RiskCodesHazardRatingCalculationTable.ToList()));
                // The scheme's Codes member is filled from the nested Codes collection inside the
                // source's Codes object, not from the outer object.
                cfg.CreateMap<RiskAssessmentInitData, RiskAssessmentInitDataScheme>()
                    .ForMember(x => x.Codes, y => y.MapFrom(z => z.Codes.Codes)); // For new API version of General
                // In the reverse direction, the scheme's Codes value is mapped directly onto the
                // entity's Codes member.
                cfg.CreateMap<RiskAssessmentInitDataScheme, RiskAssessmentInitData>()
                    .ForMember(x => x.Codes, y => y.MapFrom(z => z.Codes)); // For new API version of General
                cfg.CreateMap<RiskAssessmentInfo, RiskAssessmentInfoScheme>().ReverseMap();
            });
        }

        #endregion

        protected override void OnStart()
        {
            // Only changes are reported from here. No message is sent for the connectivity state
            // at startup.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            // Starts App Center analytics and crash reporting, with one key string carrying a
            // separate entry for Android and for iOS.
            AppCenter.Start("android={android-app-secret};" +
                  "ios={ios-app-secret};",
                  typeof(Analytics), typeof(Crashes));
        }

        /// <summary>
        /// Nothing is released on sleep, so the connectivity handler stays attached while the app
        /// is in the background.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        /// <summary>
        /// Tells the page models the user mode: Pro with internet access, Standard without.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only full internet access gives Pro. ConstrainedInternet, Local, None and Unknown
            // all give Standard. For example, captive-portal Wi-Fi reported as ConstrainedInternet
            // switches listeners to Standard.
            MessagingCenter.Send(this, SmartSuite.Resources.SSConstants.UserModeChangedMessage,
                e.NetworkAccess == NetworkAccess.Internet ? Core.Enums.UserModeEnum.Pro : Core.Enums.UserModeEnum.Standard);
        }

        /// <summary>
        /// Repeats the initial-page decision and replaces MainPage, so any current navigation stack
        /// is swapped for the login, restricted or master-detail page.
        /// </summary>
        public void HandleUrl(Uri url)
        {
            ShowInitialPage();
        }
    }
}
