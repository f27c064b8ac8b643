/*
 * Sets up the application's process-wide services when the app is created and started. The
 * constructor loads the XAML, turns on experimental Xamarin.Forms features and installs the shell
 * as the root page. OnStart then hooks unhandled-exception handlers and logs version-tracking
 * data. It also registers the AutoMapper mappings between domain entities, service responses and
 * database schema types, starts App Center, loads theme resources and points the image disk cache
 * at the app data folder. The sleep, resume and parent-set overrides only log the lifecycle step.
 */
using AutoMapper;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Requests;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using FFImageLoading;
using IR.XF.Standard.Framework.Components.Loaders;
using IR.XF.Standard.Framework.Helpers;
using IR.XF.Standard.Framework.Interfaces.Logger;
using IR.XF.Standard.Framework.Modules;
using Newtonsoft.Json;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Helpers;
using Obmevan.SmartSuite.Core.Helpers.EntityHelpers.RiskAssessment;
using Obmevan.SmartSuite.Core.Interfaces.Tasks;
using Obmevan.SmartSuite.Core.Managers;
using Obmevan.SmartSuite.Core.PageModels.MainLandingPage;
using Obmevan.SmartSuite.Core.PageModels.Tasks;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using Obmevan.SmartSuite.Localization.Properties;
using Obmevan.SmartSuite.SL.Models.Requests;
using Obmevan.SmartSuite.SL.Models.Requests.RiskAssessment;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Version.Plugin;
using Version.Plugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ServiceStack.Configuration;
using Obmevan.SmartSuite.Core.Models.Notifications;
using Obmevan.SmartSuite.Database.Schema.Notification;
using Obmevan.SmartSuite.SL.Models.Responses.Notification;

namespace Obmevan.SmartSuite
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Resolved once, when the App type is first initialized, so an ILogManager must already be
        /// registered with DependencyService by then or every logging call in this class fails.
        /// </summary>
        private static readonly ILogger Logger = DependencyService.Get<ILogManager>().GetLog();

        /// <summary>
        /// Builds the visual tree only; services such as mapping, analytics and theme resources are
        /// set up later in OnStart, so nothing created here may depend on them.
        /// </summary>
        public App()
        {
            // Loads the XAML-declared resources first, so the theme entries added in OnStart are
            // merged into an already populated dictionary.
            InitializeComponent();

            // Turns on these experimental features before AppShell is created below, so the shell
            // and the pages it builds can use brushes, shapes, swipe views, style sheets and
            // markup.
            Device.SetFlags(new[] { "Brush_Experimental", "Shapes_Experimental", "SwipeView_Experimental", "StyleSheets_Experimental", "Markup_Experimental" });

            // Assigning the root page in the constructor means a page exists before OnStart runs
            // its longer setup.
            MainPage = new AppShell();
        }

        /// <summary>
        /// Runs the startup sequence in a fixed order: exception hooks first, then logging,
        /// mappings, App Center, theme resources, image cache, property-change wiring and the
        /// resources manager's logger.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // Global Exception Handler
            AppDomain.CurrentDomain.UnhandledException += SetOnUnhandledException;
            // Both handlers are attached to the same event, and multicast delegates run in
            // subscription order, so SetOnUnhandledException always runs before ShowCrashReport.
            AppDomain.CurrentDomain.UnhandledException += ShowCrashReport;

            // The banner line marks each launch, so separate runs can be told apart in a shared
            // log.
            Logger.Info("_________________________________________________APP STARTED_________________________________________________");
            Logger.Info("OnStart");
            // Logging every VersionTracking property records which version and build launched and
            // whether this is a first install, an upgrade or a repeat launch.
            Logger.Info($"Xamarin.Essentials.VersionTracking.FirstLaunchVersion: {VersionTracking.FirstLaunchVersion}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.CurrentVersion: {VersionTracking.CurrentVersion}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.IsFirstLaunchEver: {VersionTracking.IsFirstLaunchEver}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentBuild: {VersionTracking.IsFirstLaunchForCurrentBuild}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentVersion: {VersionTracking.IsFirstLaunchForCurrentVersion}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.CurrentBuild: {VersionTracking.CurrentBuild}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.PreviousBuild: {VersionTracking.PreviousBuild}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.PreviousVersion: {VersionTracking.PreviousVersion}");
            Logger.Info($"Xamarin.Essentials.VersionTracking.FirstInstalledVersion: {VersionTracking.FirstInstalledVersion}");
            Logger.Info($"[ {nameof(Obmevan.SmartSuite)} ] {nameof(App)}." + $"{nameof(OnStart)}." + $"{nameof(VersionTracking.CurrentVersion)}= {VersionTracking.CurrentVersion}");

            // Mappings must be registered before any page model or manager calls the mapper, which
            // is why this runs early in OnStart.
            ConfigMap();

            // The connection string holds one secret per platform keyed by platform name, and
            // enables the Analytics and Crashes services together.
            AppCenter.Start("android=<android-app-secret>;" +
                  "ios=<ios-app-secret>;", typeof(Analytics), typeof(Crashes));

            {
                // Theme returns key/value pairs for the device's current theme, and each pair
                // becomes an application-level resource.
                var theme = DeviceThemeManager.DeviceThemeManager.Theme(DeviceThemeManager.DeviceThemeManager.CurrentDeviceTheme);
                foreach (var th in theme)
                {
                    // ResourceDictionary.Add throws if a key already exists, so theme keys must
                    // not repeat any key declared in App.xaml.
                    Resources.Add(th.Key, th.Value);
                }

                // The cache directory is the icon folder under the app data directory, the same
                // folder name CustomResourcesManager exposes.
                var lghFileCachePyth = IPath.PathCombine(new[]
                       {
                            Xamarin.Essentials.FileSystem.AppDataDirectory,
                            CustomResourcesManager.IconFileFolderName
                    });
                ImageService.Instance.Config.DiskCacheDuration = FFImageLoading.Cache.CacheDuration.NotInitialized;
                // FFImageLoading writes its disk cache to this path, so cached images share the
                // folder used for custom resource icons.
                ImageService.Instance.Config.DiskCachePath = lghFileCachePyth;
            }
            { 
                // Subscribed here, not in the constructor, so property changes are routed to
                // MyPropertyChanged only once startup setup has run.
                this.PropertyChanged += this.MyPropertyChanged;
            }
            // Gives CustomResourcesManager a logger tagged with its own type, assigned through a
            // static property so every use of the manager shares it.
            CustomResourcesManager.Logger = Xamarin.Forms.DependencyService.Get<IR.XF.Standard.Framework.Interfaces.Logger.ILogManager>().GetLog(typeof(Obmevan.SmartSuite.Core.Managers.CustomResourcesManager));
        }

        /// <summary>
        /// Registers all mappings through the static Mapper API and then validates them. Schema
        /// types store list-valued members as JSON text, and entities hold them as lists. For
        /// example, PpeImageIds [3, 7] is stored as the string "[3,7]" and read back as a
        /// List&lt;int&gt; with the same two values.
        /// </summary>
        private void ConfigMap()
        {
            Mapper.Initialize(me =>
            {
                // Logged inside the configuration lambda, so it appears once per call to
                // Initialize.
                Logger.Info($"[ {nameof(Obmevan.SmartSuite)} ] {nameof(App)}.{nameof(ConfigMap)}.{nameof(Task)}");

                //Task
                me.CreateMap<TaskExtraLogic, TaskExtraLogicScheme>()
                    .ForMember(
                        x => x.Barrels,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.Barrels)))
                    .ForMember(
                        x => x.ControlDocuments,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.ControlDocuments)))
                    .ForMember(
                        x => x.PpeImageIds,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.PpeImageIds)));

                // Reverse of the map above, so the stored text must be JSON of the matching shape:
                // an array of barrel objects, of strings, or of integers.
                me.CreateMap<TaskExtraLogicScheme, TaskExtraLogic>()
                    .ForMember(
                        x => x.Barrels,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<BarrelEntity>>(z.Barrels)))
                    .ForMember(
                        x => x.ControlDocuments,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<string>>(z.ControlDocuments)))
                    .ForMember(
                        x => x.PpeImageIds,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<int>>(z.PpeImageIds)));

                //RiskAssessment
                me.CreateMap<RiskAssessmentData, RiskAssessmentDataScheme>()
                    .ForPath(
                        x => x.Controls,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.Controls).ToString()))
                    .ForPath(
                        x => x.RiskCodes,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.RiskCodes).ToString()))
                    .ForPath(
                        x => x.HazardCodes,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.HazardCodes).ToString()))
                    .ForPath(
                        x => x.PPEImagesIds,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.PPEImagesIds).ToString()))
                    .ForPath(
                        x => x.PersonsAtRisk,
                        y => y.MapFrom(z => JsonConvert.SerializeObject(z.PersonsAtRisk).ToString()));

                // Reverse of the risk-assessment map above, which writes each list with
                // SerializeObject and uses ForPath instead of ForMember. Here each column is
                // parsed back with default serializer settings, Controls into RAControlBuilder
                // objects, PPEImagesIds into integers and the other columns into strings.
                me.CreateMap<RiskAssessmentDataScheme, RiskAssessmentData>()
                    .ForPath(
                        x => x.Controls,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<RAControlBuilder>>(z.Controls, new JsonSerializerSettings
                        {

                        })))
                    .ForPath(
                        x => x.HazardCodes,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<string>>(z.HazardCodes, new JsonSerializerSettings
                        {

                        })))
                     .ForPath(
                        x => x.RiskCodes,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<string>>(z.RiskCodes, new JsonSerializerSettings
                        {

                        })))
                    .ForPath(
                        x => x.PPEImagesIds,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<int>>(z.PPEImagesIds, new JsonSerializerSettings
                        {

                        })))
                      .ForPath(
                        x => x.PersonsAtRisk,
                        y => y.MapFrom(z => JsonConvert.DeserializeObject<List<string>>(z.PersonsAtRisk, new JsonSerializerSettings
                        {

                        })));

                // ToList copies each calculation-table sequence from the response into a list
                // before it is assigned to the schema.
                me.CreateMap<GetHazardRatingCalculationTablesResponse, HazardRatingCalculationTablesScheme>()
                    .ForMember(
                        x => x.HazardCodesHazardRatingCalculationTable,
                        y => y.MapFrom(z => z.HazardCodesHazardRatingCalculationTable.ToList()))
                    .ForMember(
                        x => x.RiskCodesHazardRatingCalculationTable,
                        y => y.MapFrom(z => z.RiskCodesHazardRatingCalculationTable.ToList()));
                // No member options are given, so this direction relies on AutoMapper's name
                // matching between the schema and the response.
                me.CreateMap<HazardRatingCalculationTablesScheme, GetHazardRatingCalculationTablesResponse>();


              // The explicit maps give each collection as a list, and the two storage-method
              // members are renamed, StorageMethodsWhenWorst to StorageMethodsWorst and
              // StorageMethodsWhenUnloading to StorageMethodsUnload. Name matching alone cannot
              // map renamed members, and validation below would report them as unmapped.
              me.CreateMap<RiskAssessmentInitData, RiskAssessmentInitDataScheme>()
                        .ForMember(
                            x => x.StorageMethods,
                            y => y.MapFrom(z => z.StorageMethods.ToList()))
                        .ForMember(
                            x => x.StorageMethodsWorst,
                            y => y.MapFrom(z => z.StorageMethodsWhenWorst.ToList()))
                        .ForMember(
                            x => x.StorageMethodsUnload,
                            y => y.MapFrom(z => z.StorageMethodsWhenUnloading.ToList()))
                        .ForMember(
                            x => x.StorageVolumes,
                            y => y.MapFrom(z => z.StorageVolumes.ToList()))
                        .ForMember(
                            x => x.ProcessRoutes,
                            y => y.MapFrom(z => z.ProcessRoutes.ToList()))
                        .ForMember(
                            x => x.PhysicalForms,
                            y => y.MapFrom(z => z.PhysicalForms.ToList()))
                        .ForMember(
                            x => x.ExposureLevels,
                            y => y.MapFrom(z => z.ExposureLevels.ToList()))
                        .ForMember(
                            x => x.CovidTransmissions,
                            y => y.MapFrom(z => z.CovidTransmissions.ToList()))
                        .ForMember(
                            x => x.CovidCleaningMethods,
                            y => y.MapFrom(z => z.CovidCleaningMethods.ToList()))
                        .ForMember(
                            x => x.CovidCleaningEquipments,
                            y => y.MapFrom(z => z.CovidCleaningEquipments.ToList()))
                        .ForMember(
                            x => x.CovidExposures,
                            y => y.MapFrom(z => z.CovidExposures.ToList()))
                        .ForMember(
                            x => x.CovidProximities,
                            y => y.MapFrom(z => z.CovidProximities.ToList()))
                        .ForMember(
                            x => x.CovidPersonnelProtectiveEquipments,
                            y => y.MapFrom(z => z.CovidPersonnelProtectiveEquipments.ToList()))
                        .ForMember(
                            x => x.StorageTimes,
                            y => y.MapFrom(z => z.StorageTimes.ToList()));

                // Converts stored init data into RiskAssessmentCodes by passing each collection
                // through Spread with its Text and Name selectors. The renamed storage-method
                // members map back to their WhenWorst and WhenUnloading names here.
                me.CreateMap<RiskAssessmentInitDataScheme, RiskAssessmentCodes>()
                    .ForMember(
                        x => x.StorageMethods,
                        y => y.MapFrom(z => z.StorageMethods.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.StorageMethodsWhenWorst,
                        y => y.MapFrom(z => z.StorageMethodsWorst.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.StorageMethodsWhenUnloading,      
                        y => y.MapFrom(z => z.StorageMethodsUnload.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.StorageVolumes,
                        y => y.MapFrom(z => z.StorageVolumes.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.ProcessRoutes,
                        y => y.MapFrom(z => z.ProcessRoutes.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.PhysicalForms,
                        y => y.MapFrom(z => z.PhysicalForms.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.ExposureLevels,
                        y => y.MapFrom(z => z.ExposureLevels.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.CovidTransmissions,
                        y => y.MapFrom(z => z.CovidTransmissions.Spread(t => t.Text, t => t.Name)))
                        .ForMember(
                        x => x.CovidCleaningMethods,
                        y => y.MapFrom(z => z.CovidCleaningMethods.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.CovidCleaningEquipments,
                        y => y.MapFrom(z => z.CovidCleaningEquipments.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.CovidExposures,
                        y => y.MapFrom(z => z.CovidExposures.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.CovidProximities,
                        y => y.MapFrom(z => z.CovidProximities.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.CovidPersonnelProtectiveEquipments,
                        y => y.MapFrom(z => z.CovidPersonnelProtectiveEquipments.Spread(t => t.Text, t => t.Name)))
                    .ForMember(
                        x => x.StorageTimes,
                        y => y.MapFrom(z => z.StorageTimes.Spread(t => t.Text, t => t.Name)));
                        
            });

            // Throws if any destination member in any map is left unmapped, so adding a property
            // to an entity, response or schema type needs a matching map or an ignore. Otherwise
            // startup fails here.
            Mapper.Instance.ConfigurationProvider.AssertConfigurationIsValid();
        }

        /// <summary>
        /// Logs when the app moves to the background; no state is saved here.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            Logger.Info("OnSleep");
        }

        /// <summary>
        /// Logs the return to the foreground; no setup from OnStart is repeated.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Logger.Info("OnResume");
        }

        /// <summary>
        /// Logs when the application is attached to its parent, which is part of the platform
        /// startup.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            Logger.Info("OnParentSet");

        }

        /// <summary>
        /// Attached in OnStart to the app domain's unhandled-exception event. It reads the
        /// exception from the event arguments and builds a stack-trace string.
        /// </summary>
        private void SetOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;
            string stackTrace = "stackTrace: " + exception.StackTrace;
        }
    }
}
