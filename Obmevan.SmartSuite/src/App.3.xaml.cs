/*
 * Sets up the Xamarin.Forms application. The constructor runs the app-wide IoC registrations
 * before loading the XAML. OnStart then initializes the API factory, AutoMapper maps, FreshIOC
 * services and the logger, in that order, before it touches the user database. If the database
 * holds no risk-assessment data for the default endpoint, it tries to restore a backup; otherwise,
 * or when the restore fails, it creates a key for the user database. It then installs the
 * master-detail container as MainPage and, on first start-up, calls OnAppearing on the current
 * page itself.
 */
using System;
using System.Linq;
using Obmevan.RiskAssessmentLogic;
using Obmevan.RiskAssessmentLogic.Controllers.Sorting;
using Obmevan.SmartSuite.BL;
using Obmevan.SmartSuite.BL.UseCases;
using Obmevan.SmartSuite.BL.UseCases.Interfaces;
using Obmevan.SmartSuite.BL.UseCases.Settings;
using Obmevan.SmartSuite.Core.Entities.Authorization;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Schema;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Monads;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Authorization;
using Obmevan.SmartSuite.PageModels.KitchenSafety;
using Obmevan.SmartSuite.Pages;
using Obmevan.SmartSuite.Repository;
using Obmevan.SmartSuite.Repository.Interfaces;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.Services.Interfaces;
using Obmevan.SmartSuite.SL;
using FreshMvvm;
using IR.XF.Standard.Framework.Interfaces.Logger;
using SimpleAuth.Abstractions;
using XLabs.Forms.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IContainer = IR.XF.Standard.Framework.IContainer;

namespace Obmevan.SmartSuite
{
    public partial class App : Application
    {
        public App(INativeTokenStorageService nativeTokenStorageService, 
            AppCenterWrapper appCenterWrapper)
        {
            // Registrations run in Normal mode with the platform-supplied token storage and App
            // Center wrapper, before InitializeComponent loads the XAML half of this partial
            // class.
            IocRegistrations.Initialize(ApplicationMode.Normal, appCenterWrapper, nativeTokenStorageService);
            InitializeComponent();


        }

        /// <summary>
        /// OnStart is async void, so nothing outside can observe its exceptions; the outer
        /// try/catch is the only place they are logged, and the app keeps running after a logged
        /// failure.
        /// </summary>
        protected override async void OnStart()
        {
            try
            {
                SSApiIntegration.ApiFactory.Initialize();

                AutoMapperInitializeRegistrations();
                // ILogManager is copied from DependencyService into FreshIOC before the other
                // FreshIOC registrations, so types resolved through FreshIOC can depend on it.
                FreshIOC.Container.Register<ILogManager>(DependencyService.Get<ILogManager>());
                FreshIOCRegistrations();

                ConfigureLogger();
                // This runs after every registration above, so any dependencies it looks up are
                // already registered.
                AssignIocDependencies();

                // The restore path is tried only when no risk-assessment data exists for the
                // default endpoint; `.Value` unwraps the result object returned by the check.
                if (!DependencyService.Get<IDatabaseMaintenance>().HaveDataForRiskAssessment(ApplicationSettings.DefaultEndpoint).Value)
                {
                    try
                    {
                        // On a successful restore, only a toast is shown and no key is created. A
                        // failed restore or a thrown exception falls through to creating a new
                        // key.
                        var restoreSuccess = BackupService.TryRestoreDatabase(DatabaseType.UserDatabase);
                        if (restoreSuccess.Value)
                        {
                            DependencyService.Get<IToast>().CreateToast(Obmevan.SmartSuite.Resources.SmartSuiteRes.UpdateOldVersionMessage);
                        }
                        else
                        {
                            //new password
                            SecurityService.CreateKey(DatabaseType.UserDatabase);
                        }
                    }
                    catch (Exception e)
                    {
                        DependencyService.Get<ILogManager>().GetLog().Error(e);

                        //new password
                        SecurityService.CreateKey(DatabaseType.UserDatabase);
                    }
                }
                else
                {
                    // Existing data skips the restore attempt and goes straight to key creation.
                    SecurityService.CreateKey(DatabaseType.UserDatabase);
                }

                var container = new SSMasterDetailNavigationContainer("MainPage");
                MainPage = container;

                // The static flag is cleared before the await, so this block runs once per
                // process. The null check covers a container that has no current page.
                if (NavigationDoneHandlerRegister.IsFirstStartUp)
                {
                    NavigationDoneHandlerRegister.IsFirstStartUp = false;
                    if (container.CurrentPage != null)
                        await container.CurrentPage.OnAppearing();
                }

                // Handle when your app starts
            }
            catch (Exception e)
            {
                DependencyService.Get<ILogManager>().GetLog().Error(e);
            }
        }

        private static ILogger _logger = DependencyService.Get<ILogManager>().GetLog();

        private static void ConfigureLogger()
        {
            var logger = new IR.XF.Standard.Framework.Services.Logger.Logger();
            logger.Init("SmartSuite");
            logger.RoleOn(new SmartSuiteLogRole());
            logger.RoleOn(new IR.XF.Standard.Framework.Services.Logger.Roles.DebugLogRole());
        }


        /// <summary>
        /// The token storage service is registered only when nothing is registered for it yet, so
        /// an earlier registration takes precedence.
        /// </summary>
        private void FreshIOCRegistrations()
        {
            if (!FreshIOC.Container.HasRegistration(typeof(ITokenStorageService)))
            {
                FreshIOC.Container.Register<ITokenStorageService, Services.TokenStorageService>();
            }

            FreshIOC.Container.Register<INavigationHelper, NavigationHelper>();
            FreshIOC.Container.Register<RiskAssessmentLogic.Database.IRepository, Services.RiskAssessmentService>();
            IocRegistrations.RegisterThreadSafety<IWebApiControl, Services.WebApiControl>();
            FreshIOC.Container.Register<IWebviewControl, Services.WebviewControl>();

            // Each mode gets its own Sorting instance, keyed by the enum name plus a suffix; for
            // example, Mode.Smart_Sds resolves under the name "Smart_Sds_Sorting".
            FreshIOC.Container.Register<ISorting>(new Sorting(), Obmevan.SmartSuite.Core.Enums.Mode.Smart_Sds + "_Sorting");
            FreshIOC.Container.Register<ISorting>(new Sorting(), Obmevan.SmartSuite.Core.Enums.Mode.Smart_Mini + "_Sorting");
            FreshIOC.Container.Register<ISorting>(new Sorting(), Obmevan.SmartSuite.Core.Enums.Mode.Smart_V + "_Sorting");
            FreshIOC.Container.Register<ISorting>(new Sorting(), Obmevan.SmartSuite.Core.Enums.Mode.Smart_Er + "_Sorting");
            FreshIOC.Container.Register<ISorting>(new Sorting(), Obmevan.SmartSuite.Core.Enums.Mode.Smart_Cobra + "_Sorting");

            FreshIOC.Container.Register<IUserInformation, UserInformation>();
            FreshIOC.Container.Register<ISyncConfiguration, SyncConfiguration>();
        }

        private void AutoMapperInitializeRegistrations()
        {
            // The static AutoMapper configuration is built only when TryRegisterMapper returns
            // true, so a false return leaves any existing configuration untouched.
            if (DependencyService.Get<IMapperWrapper>().TryRegisterMapper(2))
            {
                AutoMapper.Mapper.Initialize(cfg =>
                {
                    // Product to ProductScheme flattens Endpoint to its Address, stores the
                    // ProductSuite enum as a nullable int and never fills SDS_SearchCount; the
                    // reverse map casts the int back to the enum.
                    cfg.CreateMap<Product, ProductScheme>()
                        .ForMember(p => p.Endpoint, m => m.MapFrom(p => p.Endpoint.Address))
                        .ForMember(p => p.ProductSuite, m => m.MapFrom(p => (int?)p.ProductSuite))
                        .ForMember(p => p.SDS_SearchCount, m => m.Ignore());
                    cfg.CreateMap<ProductScheme, Product>()
                        .ForMember(p => p.ProductSuite, m => m.MapFrom(p => (Obmevan.SmartSuite.Core.Enums.ProductSuite)p.ProductSuite));
                    cfg.CreateMap<NotificationScheme, NotificationBatch>();
                    cfg.CreateMap<SearchHistory, SearchHistoryScheme>()
                        .ForMember(p => p.ProductSuite, m => m.MapFrom(p => (int)p.ProductSuite));
                    cfg.CreateMap<SearchHistoryScheme, SearchHistory>()
                        .ForMember(p => p.ProductSuite, m => m.MapFrom(p => (Obmevan.SmartSuite.Core.Enums.ProductSuite)p.ProductSuite));
                    // The Codes sequence is materialized into a List for the scheme's List member.
                    cfg.CreateMap<RiskAssessmentInitData, RiskAssessmentInitDataScheme>()
                        .ForMember(z => z.List, m => m.MapFrom(z => z.Codes.ToList()));
                });
            }
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
