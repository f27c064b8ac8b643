/*
 * UI tests that drive the app through its page models as the demo user, after login and a sync.
 * Each test runs inside OnMainThread, so every page-model continuation returns to the one pumping
 * thread. The order in each test matters: log in, sync, pick a menu entry, then navigate to a
 * sheet. Assertions read Top, the page on top of the shown stack, and Alerts, where each answered
 * dialog message is kept in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FreshMvvm;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.PageModels.Settings;
using Obmevan.SmartSuite.Pages;
using Obmevan.SmartSuite.Resources;
using Xunit;

namespace SmartSuite.UI.Tests
{
    /// <summary>
    /// Sheets as the demo user opens and clears them through the screens, after a sync.
    /// </summary>
    public class SheetTests : UiApp
    {
        /// <summary>Searches the own base from the home page and taps the one chemical found.</summary>
        private async Task OpenChemicalAsync(string name)
        {
            // The cast assumes the selected menu entry shows a home page model; any other screen
            // throws InvalidCastException here.
            var home = (BaseHomePageModel)Top.BindingContext;
            home.SearchValue = name;
            home.FilterChemicalsCommand.Execute(null);
            // Until polls up to 200 times at 50 ms, about ten seconds, then fails with the
            // collected alerts as its message.
            await Until(() => home.SearchingState == SearchingState.Result);
            // Single throws unless exactly one own-base chemical matches, so the search name must
            // be unique.
            home.FilteredOwnBaseChemicalTapCommand.Execute(home.FilteredChemicalsList.Single());
        }

        /// <summary>Picks the one sheet the Smart V filter lists.</summary>
        private async Task PickSheetAsync()
        {
            // The is test stays false while the page model is missing or ItemsList is null or
            // holds another item type.
            await Until(() => (Top.BindingContext as SmartVFilterPageModel)?.ItemsList is IEnumerable<SmartVFilterPDFModel>);
            var filter = Model<SmartVFilterPageModel>();
            filter.SelectItemCommand.Execute(((IEnumerable<SmartVFilterPDFModel>)filter.ItemsList).Single());
        }

        [Fact]
        public void ClearStorage_RemovesTheSheetOpenedInSmartSds() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_Sds);
            await OpenChemicalAsync("ethanol");
            // Tapping index 0 needs the folder list loaded first, so the wait guards against an
            // empty list.
            await Until(() => (Top.BindingContext as ChemicalFoldersPageModel)?.FoldersList?.Count > 0);
            Model<ChemicalFoldersPageModel>().ItemTapCommand.Execute(Model<ChemicalFoldersPageModel>().FoldersList[0]);
            await Until(() => (Top.BindingContext as WebViewPageModel)?.DocumentPath != null);
            var storage = FreshIOC.Container.Resolve<ILocalStorage>();
            var key = FreshIOC.Container.Resolve<IDownloadAllDocumentsManager>().BuildFileName(1004);
            // A non-empty name shows that opening the sheet stored it under this key for the
            // user's UI language.
            Assert.NotEmpty(await storage.GetDocumentName(key, ApplicationSettings.UserUILanguageId));

            // Model reads the modal stack first, so the document view must be popped before Model
            // can reach the settings page.
            await Top.Navigation.PopModalAsync();
            Select(SmartSuiteRes.MenuItemSettings);
            var settings = Model<SettingsPageModel>();
            settings.RemoveAllCachedDocumentsCommandAsync.Execute(null);
            // Both the mode and the loading flag are waited for, so the removal has ended before
            // the storage is read again.
            await Until(() => Obmevan.SmartSuite.BL.AppContext.Mode == Mode.Default && !settings.IsLoading);

            Assert.True(string.IsNullOrEmpty(await storage.GetDocumentName(key, ApplicationSettings.UserUILanguageId)));
        });

        [Fact]
        public void SmartVFilter_RefusesAPrivateVendorSheetAndOpensAPublicOne() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_V);
            Model<SmartVPageModel>().OpenFoldersPageCommand.Execute(null);
            await Until(() => (Top.BindingContext as ChemicalsTreePageModel)?.ItemsList?.Count > 0);
            var tree = Model<ChemicalsTreePageModel>();
            tree.ItemTapCommand.Execute(tree.ItemsList.OfType<FolderModel>().Single(x => x.Folder.Name == "Laboratory"));
            // A parent-level row first shows that the tree now lists the folder's contents, where
            // Acetone is searched.
            await Until(() => tree.ItemsList[0] is ParentLevelModel);
            tree.ItemTapCommand.Execute(tree.ItemsList.OfType<MaterialModel>().Single(x => x.MaterialName == "Acetone"));
            await PickSheetAsync();
            await Until(() => Alerts.Count > 0);

            // Exactly one alert, the private vendor message, is expected, and the filter page
            // stays on top, so no document opened.
            Assert.Equal(new[] { SmartSuiteRes.IsPrivateVendorDocumentMessage }, Alerts);
            Assert.IsType<SmartVFilterPage>(Top);

            await Top.Navigation.PopToRootAsync();
            await OpenChemicalAsync("toluene");
            await PickSheetAsync();
            await Until(() => (Top.BindingContext as WebViewPageModel)?.DocumentPath != null);
        });

        [Fact]
        public void RiskAssessmentReport_OpensThePdfOfTheChemicalsAssessment() => OnMainThread(async () =>
        {
            await LoginAsync("demo", "demo123");
            await SyncAsync();
            Select(SmartSuiteRes.Smart_Cobra);
            await OpenChemicalAsync("acetone");
            // A non-null rating marks the assessment as loaded, and the single toolbar item is
            // then expected to be enabled.
            await Until(() => (Top.BindingContext as ChemicalRiskAssessmentPageModel)?.RiskRating != null);
            var item = Top.ToolbarItems.Single();
            Assert.True(item.IsEnabled);

            ((Xamarin.Forms.IMenuItemController)item).Activate();
            await Until(() => (Top.BindingContext as WebViewPageModel)?.DocumentPath != null);

            // The downloaded file is read as text and must name the assessment.
            Assert.Contains("RA-0001", System.IO.File.ReadAllText(Model<WebViewPageModel>().DocumentPath));
        });
    }
}
