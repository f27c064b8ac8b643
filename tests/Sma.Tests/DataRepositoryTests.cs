/*
 * Exercises DataRepository against a database that each test builds through the repository itself,
 * then reads back through the repository's getters. Fixtures come from two helpers that fill only
 * the fields the tests rely on. Most tests save server data with SaveServerProductsWithContainers,
 * run one edit or removal, and then check which rows remain and which product each container
 * points to. ApplicationSettings.UseUniqueBarcodes is a static setting, so tests whose outcome
 * depends on it set it before saving anything.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Xunit;

namespace Sma.Tests
{
    /// <summary>
    /// xUnit creates a new instance of this class for every Fact and for every InlineData row of a
    /// Theory, so the constructor runs before each case.
    /// </summary>
    public class DataRepositoryTests
    {
        readonly DataRepository _repository;

        /// <summary>
        /// Headless.Init runs before the repository is constructed, and the tables are created
        /// before any test body saves data.
        /// </summary>
        public DataRepositoryTests()
        {
            Headless.Init();
            _repository = new DataRepository();
            _repository.CreateDatabaseIfNotExist();
        }

        /// <summary>
        /// Builds a registered product keyed by its server id and folder; two products may share a
        /// server id and differ only in FolderId, which several tests use to model copies of one
        /// product in different folders.
        /// </summary>
        static Product NewProduct(long serverId, int folderId, string name) =>
            new Product { ProductIdFromServer = serverId, FolderId = folderId, CatalogueName = name, Quantity = 1 };

        /// <summary>
        /// Builds a registered container with a fixed generation rule; its folder is set apart from
        /// the product's, though the tests keep them equal.
        /// </summary>
        static Container NewContainer(long id, string barcode, int folderId) =>
            new Container { ContainerId = id, Barcode = barcode, FolderId = folderId, GenerationRule = "Default" };

        [Fact]
        public void SaveInitData_ThenFoldersOwnersAndProductsReadBack()
        {
            // Every collection of InitDataSchema is supplied, the unused ones as empty lists.
            _repository.SaveInitData(new InitDataSchema
            {
                Owners = new List<Owners> { new Owners { OwnerId = 7, OwnerName = "Lab" } },
                OwnersByFolder = new List<AllOwnersByFolder> { new AllOwnersByFolder { FolderId = 2, ListOfOwners = "[]" } },
                Countries = new List<CountryModel> { new CountryModel { Id = 1, Name = "Land" } },
                Folders = new List<NodeModel> { new NodeModel { Id = 1, ParentId = 0, Title = "Root" }, new NodeModel { Id = 2, ParentId = 1, Title = "Shelf" } },
                RegistredContainers = new Dictionary<Product, List<Container>> { [NewProduct(42, 2, "Acid")] = new List<Container> { NewContainer(100, "R1", 2) } },
                UnregistredContainers = new Dictionary<QuarantineProduct, List<QuarantineContainer>>(),
                Catalogue = new List<CatalogueItemOffline>(),
                Nuclides = new List<NuclideDataModelScheme>(),
                HCodes = new List<Hcode>()
            });

            // Only Shelf has ParentId 1, so folder 1's content is that single node; Root, with
            // ParentId 0, is not listed.
            Assert.Equal("Shelf", _repository.GetFolderContent(1).Single().Title);
            Assert.Equal("Lab", _repository.GetAllOwners().Single().OwnerName);
            var product = _repository.GetAllProducts().Single();
            Assert.Equal("Acid", product.CatalogueName);
            // The container saved under the product in the dictionary must come back linked to
            // that product's local ProductId.
            Assert.Equal(product.ProductId, _repository.GetContainerByBarcode("R1").ProductId);
        }

        [Theory]
        [InlineData("T1", "temp")]
        [InlineData("R1", "registered")]
        [InlineData("Q1", "quarantine")]
        [InlineData("X1", null)]
        public void ContainerIsFoundByBarcodeOnlyInItsOwnTable(string barcode, string table)
        {
            // Each barcode is stored in exactly one of the three container tables, and X1 in none,
            // so every lookup is expected to find it only in its own table.
            var tempProductId = _repository.SaveTempProduct(new TempProduct { CatalogueName = "Draft" });
            _repository.SaveTempContainer(new TempContainer { ContainerId = 1, ProductId = tempProductId, Barcode = "T1" });
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>> { [NewProduct(42, 2, "Acid")] = new List<Container> { NewContainer(2, "R1", 2) } }, false);
            _repository.SaveServerQuarantineProductsWithContainers(new Dictionary<QuarantineProduct, List<QuarantineContainer>>
                { [new QuarantineProduct { CatalogueName = "Unknown" }] = new List<QuarantineContainer> { new QuarantineContainer { ContainerId = 3, Barcode = "Q1" } } }, false);

            // Each assertion compares whether a lookup found something with whether the row's
            // table names that lookup; for X1 all three comparisons expect false.
            Assert.Equal(table == "temp", _repository.GetTempContainerByBarcode(barcode) != null);
            Assert.Equal(table == "registered", _repository.GetContainerByBarcode(barcode) != null);
            Assert.Equal(table == "quarantine", _repository.GetQuarantineContainerByBarcode(barcode) != null);
        }

        [Theory]
        [InlineData(false, new[] { "A1", "A2" })]
        [InlineData(true, new[] { "A1", "A2", "B1" })]
        public void OtherContainersOfAServerProduct_AreListedInTheFolderOrEverywhereWithUniqueBarcodes(bool unique, string[] expected)
        {
            // Products 42 in folders 1 and 2 are copies of one server product; product 43 is
            // unrelated, so C1 is never expected. Without unique barcodes only folder 1's
            // containers A1 and A2 are listed; with them, B1 from folder 2 is listed too.
            ApplicationSettings.UseUniqueBarcodes = unique;
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>>
            {
                [NewProduct(42, 1, "Acid")] = new List<Container> { NewContainer(1, "A1", 1), NewContainer(2, "A2", 1) },
                [NewProduct(42, 2, "Acid")] = new List<Container> { NewContainer(3, "B1", 2) },
                [NewProduct(43, 1, "Base")] = new List<Container> { NewContainer(4, "C1", 1) }
            }, false);

            // Results are sorted before comparing, so the order the repository returns them in
            // does not matter.
            Assert.Equal(expected, _repository.IsOtherContainersWithTheSameProductExist(42, 1, false).OrderBy(x => x));
        }

        [Fact]
        public void AutocompleteResponseWithNoState_ConvertsToEveryProductTableAsToTheTempOne()
        {
            // A single space counts as blank for string.IsNullOrWhiteSpace, so every converter
            // maps it to AggregateState 0 without calling Enum.Parse.
            var response = new CatNumberAutoCompleteResponce { CatalogueName = "Acid", AggregateState = " " };

            Assert.Equal(new[] { 0, 0, 0 }, new[] { new TempProduct().ConvertAutocompleteResponseToProduct(response).AggregateState,
                new Product().ConvertAutocompleteResponseToProduct(response).AggregateState, new QuarantineProduct().ConvertAutocompleteResponseToProduct(response).AggregateState });
        }

        [Fact]
        public void RemovalOfNonUniqueBarcodesInAFolder_KeepsTheSameBarcodeInOtherFolders()
        {
            // Barcode A exists in folders 1 and 2; the removal is scoped to folder 1, so the copy
            // in folder 2 must remain the one found by barcode.
            ApplicationSettings.UseUniqueBarcodes = false;
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>>
            {
                [NewProduct(42, 1, "Acid")] = new List<Container> { NewContainer(1, "A", 1) },
                [NewProduct(42, 2, "Acid")] = new List<Container> { NewContainer(2, "A", 2) }
            }, false);

            _repository.RemoveContainersByBarcodesNonUniq(new List<string> { "A" }, 1, true);

            Assert.Equal(2, _repository.GetContainerByBarcode("A").FolderId);
            Assert.Null(_repository.GetContainerByBarcodeAndFolderId("A", 1));
        }

        [Fact]
        public void DomainEditWithUniqueBarcodes_FindsTheContainerByItsBarcodeBeforeTheEdit()
        {
            // The edit changes the barcode from A to B, so the repository must locate the
            // container by initialBarcode; after the edit A is gone from the registered table and
            // B is found in the temp table.
            ApplicationSettings.UseUniqueBarcodes = true;
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>> { [NewProduct(42, 1, "Acid")] = new List<Container> { NewContainer(1, "A", 1) } }, false);

            _repository.EditProductAndContainerOnDomain(42, new TempProduct { ProductIdFromServer = 42, FolderId = 1, CatalogueName = "Acid 2" },
                new TempContainer { ContainerId = 1, Barcode = "B", FolderId = 1, GenerationRule = "Default" }, initialBarcode: "A");

            Assert.Null(_repository.GetContainerByBarcode("A"));
            Assert.Equal("Acid 2", _repository.GetTempProductByProductId(_repository.GetTempContainerByBarcode("B").ProductId).CatalogueName);
        }

        [Fact]
        public void EditOfAnUnsyncedProduct_ChangesTheEditedContainerAndKeepsTheOthers()
        {
            // Two temp containers share one unsynced product; only T1's owner is edited, so T2
            // must keep owner 1 while both see the renamed product.
            long productId = _repository.SaveTempProduct(new TempProduct { CatalogueName = "Draft" });
            _repository.SaveTempContainer(new TempContainer { ContainerId = 1, ProductId = productId, Barcode = "T1", OwnerId = 1 });
            _repository.SaveTempContainer(new TempContainer { ContainerId = 2, ProductId = productId, Barcode = "T2", OwnerId = 1 });
            var edited = _repository.GetTempContainerByBarcode("T1");
            edited.OwnerId = 2;

            _repository.EditNotSynchedProductAndContainerOnDomain(productId, new TempProduct { ProductId = productId, CatalogueName = "Draft 2" }, edited);

            var containers = _repository.GetTempContainers().OrderBy(x => x.Barcode).ToList();
            // OwnerId is nullable, so it is read with GetValueOrDefault before comparing the
            // tuples.
            Assert.Equal(new[] { ("T1", 2), ("T2", 1) }, containers.Select(x => (x.Barcode, x.OwnerId.GetValueOrDefault())));
            Assert.All(containers, x => Assert.Equal("Draft 2", _repository.GetTempProductByProductId(x.ProductId).CatalogueName));
        }

        [Fact]
        public void ChangeOfProduct_ReplacesTheCopyInAnotherFolderAndKeepsItsContainers()
        {
            // The stored copy sits in folder 2 with vendor barcode V1, while the edited product
            // targets folder 1 with V2.
            var outsider = NewProduct(42, 2, "Old");
            outsider.VendorBarcode = "V1";
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>> { [outsider] = new List<Container> { NewContainer(1, "B", 2) } }, false);
            var edited = NewProduct(42, 1, "New");
            edited.VendorBarcode = "V2";

            _repository.EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProduct(1, "V2", editedProduct: edited, previousProductId: 42);

            // Afterwards a single product is expected: it carries the new name but stays in folder
            // 2, and container B is relinked to its new ProductId.
            var product = _repository.GetAllProducts().Single();
            Assert.Equal(("New", 2), (product.CatalogueName, product.FolderId));
            Assert.Equal(product.ProductId, _repository.GetContainerByBarcode("B").ProductId);
        }

        [Fact]
        public void EditAfterSync_RewritesEachProductWithSameServerIdFromACopy()
        {
            // The copy in folder 3 has no containers and is expected to disappear, while the
            // copies in folders 1 and 2 are rewritten.
            _repository.SaveServerProductsWithContainers(new Dictionary<Product, List<Container>>
            {
                [NewProduct(42, 1, "Old")] = new List<Container> { NewContainer(1, "A", 1) },
                [NewProduct(42, 2, "Old")] = new List<Container> { NewContainer(2, "B", 2) },
                [NewProduct(42, 3, "Old")] = new List<Container>()
            }, false);
            // FolderId 9 matches none of the stored copies; the last two assertions expect the
            // passed object itself to keep ProductId null and FolderId 9, so the repository writes
            // the changes through copies of it.
            var edited = NewProduct(42, 9, "New");

            _repository.EditAllProductsWithSameIdFromServerAfterSync(edited);

            var products = _repository.GetAllProducts().OrderBy(x => x.FolderId).ToList();
            Assert.Equal(new[] { 1, 2 }, products.Select(x => x.FolderId));
            Assert.All(products, x => Assert.Equal("New", x.CatalogueName));
            // After sorting by folder, products[1] is the folder 2 copy, so container B must still
            // point to it.
            Assert.Equal(products[1].ProductId, _repository.GetContainerByBarcode("B").ProductId);
            Assert.Null(edited.ProductId);
            Assert.Equal(9, edited.FolderId);
        }
    }
}
