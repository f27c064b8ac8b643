/*
 * Exercises ContainerWizardManager against the server and SQLite file that SmaJobs sets up. One
 * test saves a draft container, reads it back, and edits its name, quantity and owner. It then
 * checks that the draft product, the draft container and the only inventory item all agree. The
 * other tests check that product and vendor searches go to the server in online mode and to local
 * data in offline mode.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Enums;
using Xunit;

namespace Sma.Tests
{
    public class ContainerWizardTests : SmaJobs
    {
        [Fact]
        public async Task SaveContainer_ThenEdit_UpdatesTheDraftAndItsInventoryItem()
        {
            await SyncDownAsync();

            // The test expects null back from SaveContainer before it goes on to read the draft
            // for barcode 300001 in folder 2.
            Assert.Null(Wizard.SaveContainer(new TempProduct { CatalogueName = "Buffer pH 7", VendorName = "Chem Direct", Quantity = 1 },
                new TempContainer { Barcode = "300001", FolderId = 2, FolderName = "Chemistry Lab", OwnerId = 1, Status = 1 }, true, null, null));
            var (product, container) = await Wizard.GetContainerAndProductForAddAndEdit("300001", 2, "Chemistry Lab");
            product.CatalogueName = "Buffer pH 7.4";
            var info = InChemistryLab(2);
            // The edit targets the one inventory item the save created, so the info needs that
            // item's id in place of InChemistryLab's -1.
            info.InventoryItemId = Storage.GetAllInventoryItemModels().Single().Id;
            info.IsEditContainer = true;
            info.CatalogueNameUpdated = product.CatalogueName;
            info.Quantity = 2;
            Wizard.EditContainer(product, container, null, null, false, info, 2);

            var item = Storage.GetAllInventoryItemModels().Single();
            // Single fails if the edit added a second item instead of rewriting the existing one.
            Assert.Equal(("300001", "Buffer pH 7.4", 2, false), (item.Barcode, item.CatalogName, item.Quantity, item.IsServerContainer));
            Assert.Equal("Buffer pH 7.4", Storage.GetTempProductById(Storage.GetTempContainerByBarcode("300001").ProductId).CatalogueName);
            // Owner 2 comes from InChemistryLab(2), which shows that the edit info replaces the
            // OwnerId of 1 given at save time.
            Assert.Equal(2, Storage.GetTempContainerByBarcode("300001").OwnerId);
        }

        [Theory]
        [InlineData(UserModeEnum.Online, "name", "Eth", "Ethanol absolute")]
        [InlineData(UserModeEnum.Offline, "number", "NACL", "Sodium chloride")]
        public async Task CatalogueSearch_AsksTheServerOnlineAndTheLocalCatalogueOffline(UserModeEnum mode, string field, string term, string found)
        {
            await SyncDownAsync();
            ApplicationSettings.CurrentAppMode = mode;
            // Stopping the server in offline mode shows that the search reads only the local data
            // filled by SyncDownAsync.
            if (mode == UserModeEnum.Offline)
                await Server.StopAsync();

            var products = field == "name" ? await Wizard.SearchProductsByContainerName(term) : await Wizard.SearchProductsByCatalogueNumber(term);

            Assert.Equal(found, products.Single().CatalogueName);
        }

        [Fact]
        public async Task GetVendors_OnlineKeepsTheHitsForOfflineUse()
        {
            ApplicationSettings.CurrentAppMode = UserModeEnum.Online;
            Assert.Equal(new[] { "Sigma Chemicals", "Chem Direct" }, (await Wizard.GetVendors("chem")).Select(x => x.VendorName));
            await Server.StopAsync();
            // With the server gone but the app still in online mode, GetVendors returns null
            // instead of falling back to a local copy.
            Assert.Null(await Wizard.GetVendors("chem"));

            ApplicationSettings.CurrentAppMode = UserModeEnum.Offline;
            // No sync runs in this test and the server is stopped, so the offline answer can only
            // come from what the online call stored.
            Assert.Equal(new[] { "Chem Direct" }, (await Wizard.GetVendors("Chem")).Select(x => x.VendorName));
        }
    }
}
