/*
 * Prepares the off-device setting the manager tests share. Init makes a new temp folder, starts
 * Xamarin.Forms without a device, registers SQLite and log-file services that write into that
 * folder, and rebuilds the global AutoMapper configuration. The static constructor fixes the
 * settings file path once, so settings last across tests while each Init call gives a fresh
 * database and logs. TempSqlite and TempLogFiles read Headless.Folder on every call, so Init must
 * run before they are used, and a later Init moves them to the new folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using AutoMapper.Configuration;
using IR.XF.Standard.Framework.Interfaces.Logger;
using IR.XF.Standard.Framework.Services.Logger;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.Database.Schema.Tasks;
using ServiceStack;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SmartSuite.Tests
{
    /// <summary>
    /// Lets the managers run off-device: a headless Forms platform, the SQLite file, log files and
    /// sync log in a fresh temp folder, and the AutoMapper maps the app sets up. Settings are kept in
    /// one file for the test run.
    /// </summary>
    static class Headless
    {
        /// <summary>
        /// Null until Init runs; every path built by TempSqlite and TempLogFiles starts from it.
        /// </summary>
        public static string Folder;

        /// <summary>
        /// Runs once, before the first use of Headless; its GUID differs from any Init folder, so
        /// the settings file lies outside the per-test folders.
        /// </summary>
        static Headless()
        {
            Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE",
                Path.Combine(Path.GetTempPath(), "smartsuite-tests-" + Guid.NewGuid().ToString("N"), "settings.json"));
        }

        public static void Init()
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "smartsuite-tests-" + Guid.NewGuid().ToString("N"))).FullName;
            Forms.Init(null, null);
            // The database and sync-log services are registered by type, while the logger is one
            // instance bound to this Init's Log.txt; a later Init registers a new logger for its
            // own folder.
            DependencyService.Register<ISQLite, TempSqlite>();
            DependencyService.Register<IFilesStorageService, TempLogFiles>();
            DependencyService.RegisterSingleton<ILogManager>(new FileLogManager(Path.Combine(Folder, "Log.txt")));

            // The maps of App.ConfigurationMapper (Obmevan.SmartSuite) that synchronization and the init-data read use.
            Mapper.Reset();
            Mapper.Initialize(cfg =>
            {
                // AutoMapper 8.0.0 also tries .NET 10's non-public Enumerable helpers, whose generic
                // constraints make it throw while sealing the maps; App needs this line too.
                ((List<MethodInfo>)((IProfileConfiguration)cfg).SourceExtensionMethods).RemoveAll(m => !m.IsPublic);
                cfg.CreateMap<NewTask, NewTaskScheme>();
                cfg.CreateMap<SubTask, SubTaskScheme>();
                cfg.CreateMap<TaskExtraLogic, TaskExtraLogicScheme>();
                cfg.CreateMap<RiskAssessmentInfo, RiskAssessmentInfoScheme>();
                cfg.CreateMap<RiskAssessmentFolderData, RiskAssessmentFolderDataScheme>();
                // List properties are stored as JSON text in the scheme: each is serialized with
                // ToJson, so Controls [3, 4] becomes the string "[3,4]".
                cfg.CreateMap<RiskAssessmentData, RiskAssessmentDataScheme>()
                    .ForPath(x => x.Controls, y => y.MapFrom(x => x.Controls.ToJson()))
                    .ForPath(x => x.RiskCodes, y => y.MapFrom(x => x.RiskCodes.ToJson()))
                    .ForPath(x => x.HazardCodes, y => y.MapFrom(x => x.HazardCodes.ToJson()))
                    .ForPath(x => x.PPEImagesIds, y => y.MapFrom(x => x.PPEImagesIds.ToJson()))
                    .ForPath(x => x.PersonsAtRisk, y => y.MapFrom(x => x.PersonsAtRisk.ToJson()));
                // The reverse map parses those JSON strings with ConvertTo back into typed lists,
                // so a round trip keeps the list contents.
                cfg.CreateMap<RiskAssessmentDataScheme, RiskAssessmentData>()
                    .ForPath(x => x.Controls, y => y.MapFrom(x => x.Controls.ConvertTo<List<int>>()))
                    .ForPath(x => x.RiskCodes, y => y.MapFrom(x => x.RiskCodes.ConvertTo<List<string>>()))
                    .ForPath(x => x.HazardCodes, y => y.MapFrom(x => x.HazardCodes.ConvertTo<List<string>>()))
                    .ForPath(x => x.PPEImagesIds, y => y.MapFrom(x => x.PPEImagesIds.ConvertTo<List<int>>()))
                    .ForPath(x => x.PersonsAtRisk, y => y.MapFrom(x => x.PersonsAtRisk.ConvertTo<List<PersonsAtRiskInfo>>()));
                // Towards the scheme, Codes takes the inner Codes collection of the entity's Codes
                // object; on the way back the scheme's Codes is mapped straight onto the entity's
                // Codes.
                cfg.CreateMap<RiskAssessmentInitData, RiskAssessmentInitDataScheme>().ForMember(x => x.Codes, y => y.MapFrom(z => z.Codes.Codes));
                cfg.CreateMap<RiskAssessmentInitDataScheme, RiskAssessmentInitData>().ForMember(x => x.Codes, y => y.MapFrom(z => z.Codes));
                // ReverseMap adds the opposite direction, so these pairs map both ways, for
                // writing and for reading the local tables.
                cfg.CreateMap<CodesInfo, CodeScheme>().ReverseMap();
                cfg.CreateMap<CodeModel, CodeModelScheme>().ReverseMap();
                cfg.CreateMap<GetHazardRatingCalculationTablesResponse, HazardRatingCalculationTablesScheme>().ReverseMap();
                cfg.CreateMap<HazardRatingCode, HazardCodesHazardRatingCalculationTableScheme>().ReverseMap();
                // HazardRatingCode feeds two scheme types, and RiskLevelMatrix below does the
                // same.
                cfg.CreateMap<HazardRatingCode, RiskCodesHazardRatingCalculationTableScheme>().ReverseMap();
                cfg.CreateMap<RiskLevelMatrix, RiskLevelMatrixScheme>().ReverseMap();
                cfg.CreateMap<RiskLevelMatrix, RiskLevelMatrixUserDefinedScheme>().ReverseMap();
                cfg.CreateMap<RiskParameter, RiskParameterSheme>().ReverseMap();
                cfg.CreateMap<RiskParameterValue, RiskParameterValueScheme>().ReverseMap();
                cfg.CreateMap<RiskAssessmentDomainInfo, RiskAssessmentDomainInfoScheme>().ReverseMap();
            });
        }
    }

    class TempSqlite : ISQLite
    {
        /// <summary>
        /// Computed on every access from the current Headless.Folder, so it follows the latest
        /// Init.
        /// </summary>
        public static string Path => System.IO.Path.Combine(Headless.Folder, "SmartSuite.db3");

        public bool CheckDatabaseExistance() => File.Exists(Path);

        /// <summary>
        /// Wraps the same file check in an already completed task.
        /// </summary>
        public Task<bool> CheckDatabaseExistanceAsync() => Task.FromResult(CheckDatabaseExistance());

        /// <summary>
        /// A new connection is opened on each call; sqlite-net creates the file if it does not
        /// exist yet.
        /// </summary>
        public SQLiteConnection GetConnection() => new SQLiteConnection(Path);
    }

    class TempLogFiles : IFilesStorageService
    {
        public Task<bool> SaveSynchronizationLogFile(string text, string fileName, bool isAppend)
        {
            // Appends to the file in the current folder, creating it on the first write, and
            // reports success.
            File.AppendAllText(Path.Combine(Headless.Folder, fileName), text);
            return Task.FromResult(true);
        }

        public Task<bool> DeleteSynchronizationLogFile(string fileName)
        {
            // File.Delete does not throw for a missing file, so deleting a log that was never
            // written still reports success.
            File.Delete(Path.Combine(Headless.Folder, fileName));
            return Task.FromResult(true);
        }
    }
}
