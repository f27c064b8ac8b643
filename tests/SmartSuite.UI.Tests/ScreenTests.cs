/*
 * Walks through the screens as a user would, driving page models through their commands on the
 * main thread against the local server, with UiApp helpers such as LoginAsync, SyncAsync, Select,
 * Model, Top and Until. Each test logs in, usually syncs, opens a menu entry, and then waits with
 * Until for the page or state the app reaches later, since a command returns before its async work
 * is done. Results are checked both on the page models and through services resolved from
 * FreshIOC.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FreshMvvm;
using Obmevan.SmartSuite;
using Obmevan.SmartSuite.Controls.Items;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Login;
using Obmevan.SmartSuite.PageModels.Settings;
using Obmevan.SmartSuite.Pages;
using Obmevan.SmartSuite.Resources;
using Xamarin.Forms;
using Xunit;
using MenuItem = Obmevan.SmartSuite.MenuItem;

namespace SmartSuite.UI.Tests
{
    /// <summary>
    /// The screens as a user goes through them: the page models the app's pages and menu join,
    /// against the replacement server.
    /// </summary>
    public class ScreenTests : UiApp
    {
        [Theory]
        [InlineData("demo", "demo123", new[] { Mode.Smart_Sds, Mode.Smart_V, Mode.Smart_Mini, Mode.Smart_Cobra, Mode.Smart_Er })]
        [InlineData("viewer", "viewer123", new[] { Mode.Smart_Sds })]
        public void Login_ReachesTheMenuWithTheModesThePrivilegesGrant(string user, string password, Mode[] granted) => OnMainThread(async () =>
        {
            await LoginAsync(user, password);

            // Rows with a click handler are the enabled ones; their modes must be the granted
            // modes followed by two Message entries.
            var open = MenuRows.Where(x => x.ItemClicked != null).Select(x => ((MenuItem)x.BindingContext).Mode);
            Assert.Equal(granted.Append(Mode.Message).Append(Mode.Message), open);
            // Rows without a handler are disabled and drawn at 0.2 opacity.
            Assert.All(MenuRows.Where(x => x.ItemClicked == null), x => Assert.Equal(.2, x.Opacity));
            // One page per granted mode plus two more.
            Assert.Equal(granted.Length + 2, Menu.Pages.Count);
            // After login the detail shows the Smart_Sds home page.
            Assert.IsType<SmartSdsPage>(((NavigationPage)Menu.Detail).CurrentPage);
        });

        [Fact]
        public void Login_WithAWrongPasswordShowsTheErrorAndStays() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "wrong");

            // A wrong password leaves the login page on top, with an error message and the state
            // back at Idle.
            var login = Model<LoginPageModel>();
            Assert.IsType<Obmevan.SmartSuite.Pages.Login.LoginPage>(Top);
            Assert.False(string.IsNullOrEmpty(login.ErrorMessage));
            Assert.Equal(LoggingInState.Idle, login.LoggingInState);
        });

        [Fact]
        public void Sync_FillsTheOwnBaseAndTheLastSyncDate() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");

            await SyncAsync();

            // Only the date part of the last sync time is compared.
            Assert.Equal(DateTime.Today, Model<SyncPageModel>().LastSyncDate.Date);
            Assert.True(await FreshIOC.Container.Resolve<IChemicalManager>().IsUserDataDownloaded());
            // No alert may have been raised during login and sync.
            Assert.Empty(Alerts);
        });
    
        [Fact]
        public void SearchInTheOwnBase_OpensTheChemicalsDocumentFromItsFolder() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_Sds);
            var home = Model<SmartSdsPageModel>();

            home.SearchValue = "acet";
            home.FilterChemicalsCommand.Execute(null);
            // Filtering runs in the background; Until waits for the Result state before the single
            // hit is tapped.
            await Until(() => home.SearchingState == SearchingState.Result);
            home.FilteredOwnBaseChemicalTapCommand.Execute(home.FilteredChemicalsList.Single());
            await Until(() => Top is ChemicalFoldersPage);
            var folders = Model<ChemicalFoldersPageModel>();
            // The folder list fills after the page opens, so the tap waits for the first folder.
            await Until(() => folders.FoldersList?.Count > 0);
            folders.ItemTapCommand.Execute(folders.FoldersList[0]);
            // The document page is ready once its model has a DocumentPath.
            await Until(() => (Top.BindingContext as WebViewPageModel)?.DocumentPath != null);

            Assert.Equal("Acetone", home.FilteredChemicalsList.Single().MaterialName);
            Assert.True(File.Exists(Model<WebViewPageModel>().DocumentPath));
            // The downloaded file must carry the name local storage keeps for material 1001 in the
            // user's UI language.
            Assert.Equal(Path.GetFileName(Model<WebViewPageModel>().DocumentPath),
                await FreshIOC.Container.Resolve<ILocalStorage>().GetDocumentName(FreshIOC.Container.Resolve<IDownloadAllDocumentsManager>().BuildFileName(1001), ApplicationSettings.UserUILanguageId));
        });

        [Fact]
        public void Folders_AreBrowsedFromTheRootIntoASubfolder() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_Sds);

            Model<SmartSdsPageModel>().OpenFoldersPageCommand.Execute(null);
            await Until(() => Top is ChemicalsTreePage);
            var tree = Model<ChemicalsTreePageModel>();
            await Until(() => tree.ItemsList?.Count > 0);
            Assert.Equal(new[] { "Laboratory", "Storage", "Workshop" }, tree.ItemsList.OfType<FolderModel>().Select(x => x.Folder.Name).OrderBy(x => x));
            tree.ItemTapCommand.Execute(tree.ItemsList.OfType<FolderModel>().Single(x => x.Folder.Name == "Laboratory"));

            // After the tap the list is reloaded with a parent-level row first, which marks that
            // the tree is now inside Laboratory.
            await Until(() => tree.ItemsList[0] is ParentLevelModel);
            Assert.Equal(new[] { "Acetone", "Ethanol", "Toluene" }, tree.ItemsList.OfType<MaterialModel>().Select(x => x.MaterialName).OrderBy(x => x));
        });

        [Fact]
        public void SdsSettings_ChangedCountryIsKeptWhenTheSettingsPageIsLeft() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.MenuItemSettings);

            Model<SettingsPageModel>().OpenMsdsSettingsCommand.Execute(null);
            await Until(() => Top is Obmevan.SmartSuite.Pages.Settings.MsdsSettingsPage);
            var page = Top;
            // SendAppearing is raised by hand so the settings page model loads as it would when
            // the page is shown.
            page.SendAppearing();
            var msds = Model<MsdsSettingsPageModel>();
            msds.SelectCountryCommand.Execute(null);
            // The country picker is ready when its three countries are listed.
            await Until(() => (Top.BindingContext as SelectCountryPageModel)?.Items?.Count == 3);
            Model<SelectCountryPageModel>().ItemSelectedCommand.Execute(Model<SelectCountryPageModel>().Items.Single(x => x.Caption == "Germany"));
            // Once Germany is chosen, the test waits for the language to become German as well.
            await Until(() => msds.SelectedCountry?.Name == "Germany" && msds.SelectedLanguage?.Name == "German");
            // SendDisappearing plays leaving the page, which is the step the test expects to store
            // the choice.
            page.SendDisappearing();

            var settings = FreshIOC.Container.Resolve<ISettingsManager>();
            var stored = await settings.GetSdsSettingsAsync();
            // The stored settings are polled up to 100 times at 50 ms, about five seconds, because
            // the save may finish after the page has gone.
            for (var i = 0; i < 100 && stored.Country.Name != "Germany"; i++)
                stored = await Task.Delay(50).ContinueWith(_ => settings.GetSdsSettingsAsync()).Unwrap();
            Assert.Equal(new[] { "Germany", "German" }, new[] { stored.Country.Name, stored.Language.Name });
        });
    
        [Fact]
        public void RiskAssessment_IsRecalculatedWhenABarrelChangesAndSaved() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_Cobra);
            var home = Model<SmartCobraPageModel>();
            home.SearchValue = "sodium";
            home.FilterChemicalsCommand.Execute(null);
            await Until(() => home.SearchingState == SearchingState.Result);
            home.FilteredOwnBaseChemicalTapCommand.Execute(home.FilteredChemicalsList.Single());
            await Until(() => Top is ChemicalRiskAssessmentPage);
            var ra = Model<ChemicalRiskAssessmentPageModel>();
            // The page is ready once the scales are loaded and a risk rating is calculated; for
            // sodium hydroxide it starts at 4.
            await Until(() => ra.Scales?.Count > 0 && ra.RiskRating != null);
            Assert.Equal(4, ra.RiskRating);

            // The screen opens locked; the lock command toggles it so the barrels can be changed.
            ra.LockScreenCommand.Execute(null);
            await Until(() => !ra.IsLock);
            // Choosing the last scale and applying it raises the calculated rating from 4 to 5.
            ra.ScaleIndex = ra.Scales.Count - 1;
            ra.SetScaleOfUseBarrelValueCommand.Execute(null);
            await Until(() => ra.RiskRating == 5);
            // Saving on back returns to the Cobra home page.
            ra.SaveRiskAssessmentWhenBackCommand.Execute(null);
            await Until(() => Top is SmartCobraPage);

            var saved = await FreshIOC.Container.Resolve<IRiskAssessmentManager>().GetRiskAssessmentDataById(home.FilteredChemicalsList.Single().RiskAssessmentData.TableId);
            // The stored assessment must hold the last scale's database value and the new rating.
            Assert.Equal(new[] { ra.Scales.Last().DatabaseValue, ra.RiskRating }, new[] { saved.ScaleOfUse, saved.RiskRating });
        });
    }
}
