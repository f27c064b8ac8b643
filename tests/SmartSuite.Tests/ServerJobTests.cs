/*
 * Exercises the jobs that need the server through the managers and the service client: online
 * search, document links, saving a risk assessment, the report and folder geo-tags. Setup matches
 * the manager tests: Headless.Init for a fresh database folder, a server on a free loopback port
 * whose address goes into the static client setting, and one ChemicalManager over the shared
 * LocalStorage. Some tests synchronize first so the local tables hold folders and assessments,
 * then change data on the server and synchronize again to see it come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.BL.Managers.Synchronization;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Folders;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.SL;
using Xunit;

namespace SmartSuite.Tests
{
    /// <summary>
    /// The online jobs of the app through its managers and service client against the service on a
    /// free loopback port, with SQLite in a temp folder.
    /// </summary>
    public class ServerJobTests : IDisposable
    {
        private readonly WebApplication _server;
        private readonly LocalStorage _localStorage;
        private readonly BaseServiceClient _serviceClient;
        private readonly ChemicalManager _chemicals;

        public ServerJobTests()
        {
            Headless.Init();
            _server = SmartSuiteServer.Program.Start("http://127.0.0.1:0");
            BaseServiceClient.BaseAddress = _server.Urls.First();
            _serviceClient = new BaseServiceClient();
            var sqliteStorage = new SqliteStorage();
            sqliteStorage.CreateDatabaseIfNotExist();
            _localStorage = new LocalStorage(sqliteStorage, new AkavacheStorage());
            _chemicals = new ChemicalManager(_localStorage, _serviceClient);
        }

        public void Dispose() => _server.DisposeAsync().AsTask().Wait();

        private async Task Synchronize() =>
            Assert.Null((await new SynchronizationManager(_localStorage, new SynchronizationLogManager()).StartSynchronizationAsync()).ErrorMessage);

        [Fact]
        public async Task OnlineMaterialSearch_PagesThroughAllMaterials()
        {
            // Pages start at 1 and hold two rows: three names contain "anol", so page 1 has two
            // and page 2 the last one, material 1007.
            var first = await _chemicals.SearchMaterialsByNameAsync("anol", 1, 2);
            var second = await _chemicals.SearchMaterialsByNameAsync("anol", 2, 2);

            Assert.Equal(new[] { "Ethanol", "Isopropanol" }, first.Rows.Select(x => x.Name));
            Assert.Equal(3, first.TotalCount);
            Assert.Equal(new[] { 1007L }, second.Rows.Select(x => x.MaterialId));
            // A search without hits gives null Rows rather than an empty list.
            Assert.Null((await _chemicals.SearchMaterialsByNameAsync("no such", 1, 2)).Rows);
        }

        [Fact]
        public async Task DocumentUrl_IsBuiltForTheSettingsServedAndKeptForOffline()
        {
            // AppContext.Mode is static and decides which document link is built, so each document
            // test sets it first.
            Obmevan.SmartSuite.BL.AppContext.Mode = Mode.Routine;

            // Only Item1 of the returned pair, the document, is used.
            var document = (await _chemicals.GetCorrectDocumentAsync(1001, 2, 1, 1, 2, false, true)).Item1;

            Assert.EndsWith("/DocumentService.svc/Download/1?cn=1&ln=1&msdsFormat=2&mtt=1", document.ExternalUrl);
            // Latin1 maps each byte to one char, so the PDF bytes can be searched as text without
            // decoding errors.
            var sheet = Encoding.Latin1.GetString(await new HttpClient().GetByteArrayAsync(document.ExternalUrl));
            Assert.StartsWith("%PDF", sheet);
            Assert.Contains("Material: Acetone", sheet);
            Assert.Contains("Format: REACH", sheet);

            // Setting ESSENTIALS_NETWORK_ACCESS to None makes the app see no connection; the
            // finally block clears it so later tests are online again.
            Environment.SetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS", "None");
            try
            {
                // Offline, different arguments still return the link saved by the online call,
                // which shows it was kept locally.
                Assert.Equal(document.ExternalUrl, (await _chemicals.GetCorrectDocumentAsync(1001, 2, 3, 3, 3, false, true)).Item1.ExternalUrl);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS", null);
            }
        }

        [Fact]
        public async Task DocumentUrl_IsBuiltForTheMiniAndErHomesAndTheRiskAssessmentSheet()
        {
            // In Smart_Mini mode material 1003 gets document 7, and the link has no mtt parameter.
            Obmevan.SmartSuite.BL.AppContext.Mode = Mode.Smart_Mini;

            var mini = (await _chemicals.GetCorrectDocumentAsync(1003, 2, 1, 1, 2, false, true)).Item1;
            // Here the mode is passed to the call itself; with it material 1001 gets document 1,
            // also without mtt.
            var ra = (await _chemicals.GetCorrectDocumentAsync(1001, 2, 1, 1, 2, false, true, Mode.MaterialByMaterialIdWithSdsFormat)).Item1;

            Assert.EndsWith("/DocumentService.svc/Download/7?cn=1&ln=1&msdsFormat=2", mini.ExternalUrl);
            Assert.EndsWith("/DocumentService.svc/Download/1?cn=1&ln=1&msdsFormat=2", ra.ExternalUrl);
        }

        [Fact]
        public async Task SavedRiskAssessment_IsReadBackAfterTheNextSync()
        {
            await Synchronize();
            var manager = new RiskAssessmentManager(_localStorage, _serviceClient);
            // Folder 3 must hold exactly one assessed material; its TableId is the local key the
            // manager reads by.
            var tableId = (await _chemicals.GetRiskAssessmentMaterialsByFolderIdAsync(3)).Single().TableId;
            var data = await manager.GetRiskAssessmentDataById(tableId);
            data.RiskRating = 3;
            data.OperatingTemperature = 45;
            data.Controls = new List<int> { 1, 2 };

            // The request is filled field by field from the stored data, with numbers turned into
            // strings where the request takes text.
            var saved = await manager.SaveRiskAssessment(new SaveRiskAssessmentRequest
            {
                Id = data.Id.Value, FolderId = (int)data.FolderId, Task = (int?)data.TaskId, MaterialId = data.MaterialId, MsdsId = data.MsdsId,
                RiskRating = data.RiskRating, HazardRating = data.HazardRating, OperatingTemperature = data.OperatingTemperature,
                Controls = data.Controls, Dustiness = data.Dustiness.ToString(), ScaleOfUse = data.ScaleOfUse.ToString(),
                FrequencyOfUseInDays = data.FrequencyOfUseDaily.ToString(), FrequencyOfUseInHours = data.FrequencyOfUseHour.ToString(),
                MaterialState = data.State, PPEImages = data.PPEImagesIds
            }, data);
            // The second sync is what brings the saved assessment back from the server into the
            // local table.
            await Synchronize();

            // The save returns 1, while the record read back has Id 2.
            Assert.Equal(1, saved);
            var read = await manager.GetRiskAssessmentDataById(tableId);
            Assert.Equal((2, 3, 45, "Sodium hydroxide"), (read.Id, read.RiskRating, read.OperatingTemperature, read.ChemicalName));
            Assert.Equal(new[] { 1, 2 }, read.Controls);
        }

        [Fact]
        public async Task RiskAssessmentReport_IsMadeFromTheStoredAssessment()
        {
            // No sync beforehand: the report is built from the task chemical id and the texts
            // given in the request.
            var report = await new RiskAssessmentManager(_localStorage, _serviceClient).GetReport(new RiskAssessmentReportRequest
            {
                TaskChemicalId = 1, TaskName = "Decanting", ScaleOfUse = "Small", PersonAtRisk = new List<string> { "Visitors" }
            });

            var text = Encoding.Latin1.GetString(report);
            Assert.StartsWith("%PDF", text);
            Assert.Contains("Chemical: Acetone", text);
            Assert.Contains("Task: Decanting", text);
            Assert.Contains("Persons at risk: Visitors", text);
        }

        [Fact]
        public async Task FolderGeoTag_IsSetAndResetOnTheServerAndStoredOnce()
        {
            await Synchronize();
            var folder = await _chemicals.GetFolderById(3);

            // As GoogleMapsPageModel saves a pin and then resets it.
            foreach (var (latitude, longitude) in new[] { (48.2, 16.37), (0d, 0d) })
            {
                var request = new SetGeoTagRequest { FolderId = folder.FolderId, Latitude = latitude, Longitude = longitude };
                var result = latitude != 0 ? await _serviceClient.SetGeoTagToFolder(request) : await _serviceClient.ResetFolderGeoTag(request, folder.FolderId);
                Assert.True(result.Result);
                folder.Latitude = latitude;
                folder.Longitude = longitude;
                // The folder is also saved locally, so the first check sees the new latitude
                // before any sync.
                await _localStorage.SaveFoldersAsync(new List<Folder> { folder });

                Assert.Equal(latitude, (await _chemicals.GetFolderById(3)).Latitude);
                // Saving one folder again must not add a copy: there are still five folders.
                Assert.Equal(5, (await _chemicals.GetAllFoldersAsync()).Count);
                await Synchronize();
                // After a sync the server's value is read: the pin comes back as 48.2, and a reset
                // comes back as null, not 0.
                Assert.Equal(latitude == 0 ? null : latitude, (await _chemicals.GetFolderById(3)).Latitude);
            }
        }
    }
}
