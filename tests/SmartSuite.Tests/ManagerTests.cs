/*
 * Runs the business managers together as the app wires them, against a real SQLite file in a
 * per-test temp folder and the local server on a port the OS picks. The constructor calls
 * Headless.Init first, so the database path exists before SqliteStorage creates its tables, then
 * starts the server and points the static service client address at it; Dispose stops that server.
 * Several tests first run a full synchronization, which fills the local store from the server, and
 * then read the data back offline through a manager. xUnit builds a new instance per test, so each
 * test gets its own folder and server.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Obmevan.SmartSuite.BL.Managers;
using Obmevan.SmartSuite.BL.Managers.Synchronization;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Migrations;
using Obmevan.SmartSuite.SL;
using SQLite;
using Xunit;

namespace SmartSuite.Tests
{
    /// <summary>
    /// The managers as the app joins them: SQLite in a temp folder, the service on a free loopback port.
    /// </summary>
    public class ManagerTests : IDisposable
    {
        private readonly WebApplication _server;
        private readonly SqliteStorage _sqliteStorage;
        private readonly LocalStorage _localStorage;
        private readonly BaseServiceClient _serviceClient;

        public ManagerTests()
        {
            Headless.Init();
            // Port 0 lets the server bind any free port; the real address is then read back from
            // Urls.
            _server = SmartSuiteServer.Program.Start("http://127.0.0.1:0");
            BaseServiceClient.BaseAddress = _server.Urls.First();
            _serviceClient = new BaseServiceClient();
            _sqliteStorage = new SqliteStorage();
            _sqliteStorage.CreateDatabaseIfNotExist();
            // LocalStorage joins the SQLite store with a key-value cache store, and the managers
            // below read and write through it.
            _localStorage = new LocalStorage(_sqliteStorage, new AkavacheStorage());
        }

        public void Dispose() => _server.DisposeAsync().AsTask().Wait();

        private async Task Synchronize()
        {
            // A non-null ErrorMessage means the synchronization failed, so each caller stops at
            // the first failing run.
            var result = await new SynchronizationManager(_localStorage, new SynchronizationLogManager()).StartSynchronizationAsync();
            Assert.Null(result.ErrorMessage);
        }

        [Fact]
        public async Task SynchronizedChemicals_AreBrowsedAndFilteredOffline()
        {
            await Synchronize();
            var chemicals = new ChemicalManager(_localStorage, _serviceClient);

            Assert.True(await chemicals.IsUserDataDownloaded());
            var root = await chemicals.GetRootFolder("enterprise");
            // Each folder is printed as name, subfolder count, slash, material count: "Workshop
            // 1/2" has one subfolder and two materials.
            Assert.Equal(new[] { "Laboratory 0/3", "Storage 0/2", "Workshop 1/2" },
                (await chemicals.GetChildsFolderModelById(root.FolderId)).Select(x => $"{x.Name} {x.SubFoldersCount}/{x.MaterialsCount}"));
            Assert.Equal(new[] { "Acetone", "Ethanol", "Toluene" }, (await chemicals.GetMaterialsByFolderIdAsync(2)).Select(x => x.Name));
            // "OL" matches Ethanol and Toluene but not Acetone, so the test expects matching that
            // ignores case; each hit is shown with its hazard rating.
            Assert.Equal(new[] { "Ethanol 2", "Toluene 4" }, (await chemicals.FilterMaterialsAsync(0, 10, "OL")).Select(x => $"{x.Name} {x.HazardRating}"));
            // Material 1001 lies in two folders; the order of the result is not relied on, hence
            // the OrderBy.
            Assert.Equal(new long[] { 2, 4 }, (await chemicals.GetFoldersByMaterialIdAsync(1001)).Select(x => x.FolderId).OrderBy(x => x));
            Assert.Equal(4, (await chemicals.GetMaterialsHazardRatingsAsync()).Single(x => x.MaterialId == 1006).HazardRating);
        }

        [Fact]
        public async Task Synchronization_RunsWhenTheServerAllowsASingleThread()
        {
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            // The copy differs from the shipped seed only in MaxParallelThreadsCount, which
            // becomes 1.
            seed["Synchronization"]["MaxParallelThreadsCount"] = 1;
            var seedPath = Path.Combine(Headless.Folder, "seed.json");
            File.WriteAllText(seedPath, seed.ToJsonString());
            // A second server on another port; the static address moves to it, and await using
            // stops it at the end of the test while the constructor's server runs until Dispose.
            await using var server = SmartSuiteServer.Program.Start("http://127.0.0.1:0", seedPath);
            BaseServiceClient.BaseAddress = server.Urls.First();

            await Synchronize();
        }

        [Fact]
        public async Task SettingsLists_AreCachedAndReadBackWithoutTheService()
        {
            var settings = new SettingsManager(_serviceClient, _localStorage);
            Assert.Equal(new[] { "Australia", "Canada", "Germany" }, (await settings.GetCountriesListAsync()).Select(x => x.Name));
            Assert.Equal(new[] { "English", "French", "German" }, (await settings.GetLanguagesListAsync()).Select(x => x.Name));

            // After the stop, calls reach a closed port, so the second reads must come from what
            // the first calls cached.
            await _server.StopAsync();

            Assert.Equal(new[] { "Australia", "Canada", "Germany" }, (await settings.GetCountriesListAsync()).Select(x => x.Name));
            Assert.Equal(3, (await settings.GetLanguagesListAsync()).Count);
            // No MSDS format list was fetched before the stop, so nothing is cached; a null result
            // is taken as empty.
            Assert.Empty(await settings.GetMsdsFormatsListAsync() ?? new());
        }

        [Fact]
        public async Task RiskAssessmentInitData_IsReadAndTurnedIntoCalculationInitData()
        {
            await Synchronize();

            var init = await new RiskAssessmentManager(_localStorage, _serviceClient).GetRiskAssessmentInitData();

            // Codes are grouped by kind and then by code: R35 in the Risk group carries hazard 4,
            // and the Hazard group holds 14 codes.
            Assert.Equal(4, init.Codes["Risk"]["R35"].Hazard);
            Assert.Equal(14, init.Codes["Hazard"].Count);
            Assert.Equal(2, init.Barrels["Volatility"].Values["high"].CalculationValue);
            Assert.Equal("21", init.Barrels["Scale of use hours"].Values["unknown"].BarrelId);
            Assert.Equal(3, init.RiskTableForSolidChemicalCalculationTable.Length);
            // Control types are cast to int and sorted, so the check counts types only: five saved
            // controls of type 1 and one of type 2.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 2 }, init.SavedControls.Select(x => (int)x.Type).OrderBy(x => x));
        }

        [Theory]
        [InlineData("demo", "demo123", true)]
        [InlineData("demo", "wrong", false)]
        [InlineData("locked", "locked123", false)]
        public async Task Login_IsKeptOverARestartAndClearedByLogout(string user, string password, bool isLoggedIn)
        {
            // Logout first clears what a previous case left in the settings file, which Headless
            // keeps for the whole run.
            new UserManager(_serviceClient).Logout();
            var response = await new UserManager(_serviceClient).LoginAsync("demo", user, password, true);

            // A new UserManager reads the state saved to settings, as after an app restart.
            var restarted = new UserManager(_serviceClient);
            Assert.Equal(isLoggedIn, response.IsSuccess);
            // The login asked to be remembered, so success must leave both IsLoggedIn and
            // RememberMe set; the locked user fails the same way as a wrong password.
            Assert.Equal(isLoggedIn, restarted.IsLoggedIn && ApplicationSettings.RememberMe);
            Assert.Equal(isLoggedIn, restarted.UserHasAccessToAnyMode);
            Assert.Equal(isLoggedIn, ApplicationSettings.Token.Length > 0);
            Assert.Equal(isLoggedIn, ApplicationSettings.IsManageFoldersAllowed);

            restarted.Logout();
            Assert.False(restarted.IsLoggedIn || restarted.UserHasAccessToAnyMode || ApplicationSettings.IsManageFoldersAllowed);
        }

        [Theory]
        [InlineData(3)]
        [InlineData(1)]
        public void OlderDatabase_IsMigratedToVersion4(int version)
        {
            // A second Init gives a new empty folder, so the constructor's current database is
            // left behind and this file holds only the old Folder table.
            Headless.Init();
            using (var conn = new SQLiteConnection(TempSqlite.Path))
            {
                conn.Execute("create table Folder (FolderId integer, ParentFolderId integer, Name varchar, IsSystemFolder integer, IsReadOnly integer, Permission integer)");
                // user_version is the SQLite header field that GetDatabaseVersion is expected to
                // read back as the starting version.
                conn.Execute($"pragma user_version = {version}");
            }
            var storage = new SqliteStorage();

            // Migration runs from the stored version up to 4; starting from 1 it passes steps that
            // a start from 3 skips, and either way Folder must gain a Latitude column.
            new DatabaseUpdateService(storage).Update(storage.GetDatabaseVersion(), 4);

            Assert.Equal(4, storage.GetDatabaseVersion());
            using (var conn = new SQLiteConnection(TempSqlite.Path))
            {
                Assert.Contains(conn.GetTableInfo("Folder"), x => x.Name == "Latitude");
            }
        }
    }
}
