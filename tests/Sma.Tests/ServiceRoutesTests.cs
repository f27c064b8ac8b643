/*
 * Calls BaseServiceClient routes directly on the server that SmaJobs starts and checks the answers
 * against the server's seed. The tests cover batch inventory processing followed by a resync into
 * SQLite, SSO sign-in, and saving and reading user and domain settings. They also cover barcode
 * and vendor-barcode lookups, folder searches, attachment and photo storage, and ingredient and
 * material lookups. Only the inventory test syncs first; the others talk to the server alone, so
 * their expectations rest on the seed and on earlier calls in the same test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Ugd.Search;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Services.Enums;
using Xunit;

namespace Sma.Tests
{
    /// <summary>
    /// The BaseServiceClient calls that no Obmevan.SMA.BL job makes, against the started server.
    /// </summary>
    public class ServiceRoutesTests : SmaJobs
    {
        [Fact]
        public async Task ProcessInventory_AppliesEachItem_AndTheNextSyncSeesIt()
        {
            // The sync fills SQLite so that Item can build each request from a stored product
            // model.
            await SyncDownAsync();
            // Item loads the product model for a barcode, lets the caller change its only
            // container, and wraps it with a fresh Guid that later keys its result.
            InvetoryItem Item(InventoryAction action, string barcode, Action<ContainerModel> change = null)
            {
                var model = Storage.GetProductModelByBarcode(barcode);
                change?.Invoke(model.Containers.Single());
                return new InvetoryItem { Guid = Guid.NewGuid(), Action = action, ProductModel = model };
            }
            // Clearing ContainerId marks a container as new: the first new one gets the fresh
            // barcode 100100, and the second keeps 100005, which already exists.
            var items = new List<InvetoryItem>
            {
                Item(InventoryAction.Move, "100003", c => c.FolderId = 4),
                Item(InventoryAction.Delete, "100002"),
                Item(InventoryAction.New, "100004", c => { c.ContainerId = null; c.Barcode = "100100"; }),
                Item(InventoryAction.New, "100005", c => c.ContainerId = null),
                Item(InventoryAction.Edit, "999999")
            };

            var results = (await Client.ProcessInventoryAsync(items)).Result.Results;

            // Results are keyed by each item's Guid, so selecting through the list lines the
            // expected errors up with the list order.
            Assert.Equal(new[] { SisotError.None, SisotError.None, SisotError.None, SisotError.BarcodeAlreadyExists, SisotError.ItemNotFound },
                items.Select(i => results[i.Guid]));
            // LoadAllContainers pulls the server state back into SQLite, so the checks below see
            // what the processing changed.
            Assert.True(await UserData.LoadAllContainers());
            Assert.Equal(4, Storage.GetContainerByBarcode("100003").FolderId);
            Assert.Null(Storage.GetContainerByBarcode("100002"));
            // Container 100100 was built from 100004's product model, so both belong to the same
            // product.
            Assert.Equal(Storage.GetContainerByBarcode("100004").ProductId, Storage.GetContainerByBarcode("100100").ProductId);
        }

        [Fact]
        public async Task Sso_SignsInAUserOfAnSsoDomainByTokenOnly()
        {
            // SSO is allowed per domain: the seeded domain accepts it and an unknown one does not.
            Assert.True(await Client.CanDomainAuthBySso("demo"));
            Assert.False(await Client.CanDomainAuthBySso("nowhere"));

            var signedIn = await Client.AuthenticateSsoAsync(new SsoCredentials { Domain = "demo", Username = "jane", Token = "jane-sso-token" });
            var refused = await Client.AuthenticateSsoAsync(new SsoCredentials { Domain = "demo", Username = "jane", Token = "guess" });

            // Only the exact token signs the user in; a wrong token is refused with a different
            // code and a false result.
            Assert.Equal((0, true, "jane"), (signedIn.Code, signedIn.Result, signedIn.Username));
            Assert.Equal((3, false), (refused.Code, refused.Result));
        }

        [Fact]
        public async Task SavedSettings_AreWhatTheSettingsRoutesReturn()
        {
            // Each save reports success through Result, and the reads that follow must return the
            // same values.
            Assert.True((await Client.SaveUserSettingsAsync(new UserSettings { BarcodeInputType = BarcodeInputType.Camera, CountryId = 235 })).Result);
            Assert.True((await Client.SaveDomainSettingsAsync(new DomainSettings { UseUniqueBarcodes = false, BarcodeValidateMinLength = 6 })).Result);

            var user = (await Client.GetUserSettingsAsync()).Result;
            var domain = (await Client.GetDomainSettingsAsync()).Result;

            // The casts match the nullable types of CountryId and BarcodeValidateMinLength, so the
            // tuple types agree and compare equal.
            Assert.Equal((BarcodeInputType.Camera, (long?)235), (user.BarcodeInputType, user.CountryId));
            Assert.Equal((false, (int?)6), (domain.UseUniqueBarcodes, domain.BarcodeValidateMinLength));
        }

        [Fact]
        public async Task Barcodes_FindTheirContainers_AndVendorBarcodesTheirProducts()
        {
            // The list mixes registered barcodes, a quarantined one and one found nowhere, and
            // each lookup returns only its own kind.
            var asked = new GetContainersRequest { Barcodes = new List<string> { "100002", "100005", "200001", "999999" } };

            var registered = (await Client.GetProductsByBarcodesAsync(asked)).Result;
            var quarantine = (await Client.GetQuarantineContainersByBarcodesAsync(asked)).Result;

            Assert.Equal(new[] { "100002", "100005" }, registered.SelectMany(p => p.Containers).Select(c => c.Barcode));
            Assert.Equal("200001", quarantine.Single().Containers.Single().Barcode);
            // An unknown barcode on its own gives an empty list, not an error status.
            Assert.Empty((await Client.GetProductsByBarcodesAsync(new GetContainersRequest { Barcodes = new List<string> { "999999" } })).Result);
            // The fragment 930 finds exactly one product, while 12 finds none.
            var byVendor = await Client.GetProductsByVendorBarcodeAutocompleteAsync(new ProductsByVendorBarcodeRequest { VendorBarcode = "930" });
            Assert.Equal("Sodium chloride", byVendor.Result.Rows.Single().CatalogueName);
            Assert.Empty((await Client.GetProductsByVendorBarcodeAutocompleteAsync(new ProductsByVendorBarcodeRequest { VendorBarcode = "12" })).Result.Rows);
        }

        [Fact]
        public async Task Containers_AreSearchedByFolderAndBelow_QuarantineAndVendorsListed()
        {
            // Without IncludeChilds, only containers directly in folder 2 come back; with it,
            // subfolders are searched too, here also filtered by a material name fragment.
            var inLab = (await Client.GetProductsAsync(new SisotSearchRequest { FolderId = 2 })).Result;
            var belowLab = (await Client.GetProductsAsync(new SisotSearchRequest { FolderId = 2, IncludeChilds = true, MaterialName = "eth" })).Result;

            Assert.Equal(new[] { "100003" }, inLab.SelectMany(p => p.Containers).Select(c => c.Barcode));
            // 100004 lies below folder 2 rather than in it, so it shows up only in the second
            // search.
            Assert.Equal(new[] { "100003", "100004" }, belowLab.SelectMany(p => p.Containers).Select(c => c.Barcode));
            Assert.Single((await Client.GetQuarantineProductsAsync()).Result);
            Assert.Equal(3, (await Client.GetVendors()).Result.Vendors.Count);
        }

        /// <summary>
        /// The save routes take a Stream, so Upload serializes the request to JSON and wraps the
        /// bytes in a MemoryStream.
        /// </summary>
        static Stream Upload(int containerId, string path, params byte[] data) =>
            new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new AttachmentFileRequest { ContainerId = containerId, FullPath = path, Data = data })));

        [Fact]
        public async Task AttachmentsAndPhotos_AreStoredAndRemovedById()
        {
            // Saving the same path for the same container a second time updates document 1 rather
            // than creating a new document.
            var saved = (await Client.SaveAttachmentFile(Upload(5003, "docs/coa.pdf", 1, 2))).Result;
            var again = (await Client.SaveAttachmentFile(Upload(5003, "docs/coa.pdf", 3))).Result;
            Assert.Equal((1, false, 1002L), (saved.DocumentId, saved.IsFileUpdated, saved.ProductId));
            Assert.Equal((1, true), (again.DocumentId, again.IsFileUpdated));
            // An unknown container id makes the save fail with UnexpectedError.
            Assert.Equal(GeneralResponseStatus.UnexpectedError, (await Client.SaveAttachmentFile(Upload(404, "x.pdf", 1))).Status);
            Assert.True((await Client.DeleteAttachmentFile(1, false)).Result);
            // Deleting an id that is already gone returns false.
            Assert.False((await Client.DeleteAttachmentFile(1, false)).Result);

            Assert.True((await Client.SaveContainerPhotoAsync(Upload(5001, "shelf.png", 7, 8))).Result);
            // There are two thumbnails after one upload, so container 5001 already had a photo; in
            // these calls the flag true is used for photos and false for attachments.
            Assert.Equal(2, (await Client.GetThumbContainerPhotosAsync(5001)).Result.Count);
            // The full photo comes back as exactly the bytes that were uploaded.
            Assert.Equal(new byte[] { 7, 8 }, (await Client.GetFullContainerPhotoAsync(2)).Result);
            Assert.True((await Client.DeleteAttachmentFile(2, true)).Result);
            Assert.Single((await Client.GetThumbContainerPhotosAsync(5001)).Result);
        }

        [Fact]
        public async Task Ugd_IngredientsSuggestionsAndMaterialDataComeFromTheSeed()
        {
            // The fragment hydro matches one seeded ingredient, whose H-codes come back as one
            // space-separated string.
            var ingredients = (await Client.SearchIngredients(new SearchIngredientsRequest { SearchValue = "hydro", Count = 5, IsGenerateHCodes = true })).Result;
            var suggestions = (await Client.SearchCredoSuggestions(new SearchCredoSuggestionRequest { DGC = "3", PageSize = 10, PageNumber = 1 })).Result;

            Assert.Equal(("Hydrogen chloride", "H314 H335"), (ingredients.Single().Name, ingredients[0].HCodes));
            Assert.Equal(new[] { "1090", "1170" }, suggestions.Select(s => s.UN));
            // Material 2004's proportions come back as strings, and an unknown material id fails
            // with UnexpectedError instead of giving an empty result.
            Assert.Equal(new[] { "37%", "63%" }, (await Client.GetUgdByMaterialId(2004)).Result.Ingredients.Select(i => i.Proportion));
            Assert.Equal(GeneralResponseStatus.UnexpectedError, (await Client.GetUgdByMaterialId(9)).Status);
        }
    }
}
