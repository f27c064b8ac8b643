/*
 * Contract for the app's local database, covering its lifecycle, settings, folders, owners and
 * countries, and three kinds of product and container records: regular, temporary and quarantine.
 * It also holds inventory items, container photos, product catalogues, vendor documents,
 * ingredients and scan lookups. Many lookups and deletes come in pairs, one taking only a barcode
 * and one also taking a folder id. Conversion methods either split a model into a product plus an
 * out list of containers, or join a product and container back into a model. CurrentContainerId
 * and IsDomainContainerTypes are read-write state on the storage itself rather than values passed
 * per call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Entities.Source.Vendors;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface ILocalStorage
    {
        /// <summary>
        /// EliminateDatabase, RecreateDatabase and ClearAllDataBaseInfo are separate parameterless
        /// operations, so callers choose which to invoke.
        /// </summary>
        void EliminateDatabase();

        void RecreateDatabase();

        int CurrentContainerId { get; set; }

        QuarantineContainer GetQuarantineContainerById(long id);
        QuarantineProduct GetQuarantineProductById(long id);
        bool IsDomainContainerTypes { get; set; }
        /// <summary>
        /// The value is typed as object, so T cannot be inferred from it and the caller must always
        /// name T explicitly, for example SaveSetting&lt;bool&gt;("name", true).
        /// </summary>
        void SaveSetting<T>(string settingName, object value);
        void SaveFolders(List<Node> list);

        /// <summary>
        /// Both take the barcodes whose containers change, the new product id, an unregistered flag
        /// and a folder id; only the first one's name also mentions swapping types.
        /// </summary>
        void UpdateProductOfExistingCOntainersAndSwapTypes(List<string> listOFBarcodes, long newProductId, bool isUnreg, int folderId);
        void UpdateProductIdOfExistingContainers(List<string> listOFBarcodes, long newProductId, bool isUnreg, int folderId);

     

        /// <summary>
        /// previousProductIdFromServer defaults to 0 and barcodeToCheckOutsiders to an empty
        /// string, so callers that omit them pass those values; the clear-tables and equalization
        /// flags are required.
        /// </summary>
        void SaveProductModel(IEnumerable<ProductModel> productModels, bool needClearTables,bool isSystemOfProductsEqualizationShouldBeUsed, long previousProductIdFromServer = 0, string barcodeToCheckOutsiders = "");
        void SaveQuarantineProductModel(IEnumerable<QuarantineProductModel> productModels, bool needClearTables, bool isSystemOfProductsEqualizationShouldBeUsed, long previousProductIdFromServer = 0, string barcodeToCheckOutsiders = "");

        /// <summary>
        /// Both model lists default to null and previousIdFromServer to 0, so a caller may pass
        /// either list, both or neither.
        /// </summary>
        void UpdateQuarantineProductsAfterChangeOfProduct (int folderId, string barcodeToCompare, IEnumerable<QuarantineProductModel> productQuarantineModels = null, IEnumerable<ProductModel> productModels = null, long previousIdFromServer = 0);
        void SaveDeletedBarcodes(List<string> barcodes);

        List<QuarantineProduct> GetAllQuarantineProducts();

        List<QuarantineContainer> GetAllQuarantineContainers();

        QuarantineProduct GetQuarantineProductByProductId(long? productId);

        List<DeletedBarcodes> GetDeletedBarcodes();

        /// <summary>
        /// A temporary product and its container are saved in one call together with a list of
        /// photos to add and a list of photos to record as removed.
        /// </summary>
        void SaveTempProduct(TempProduct product, TempContainer container, List<ContainerPhoto> containerPhotos, List<RemovedContainerPhoto> removedContainerPhotos);

        void SaveContainerPhotos(List<ContainerPhoto> containerPhotos);

        List<ContainerPhoto> GetContainerPhotos(long containerId);

        /// <summary>
        /// Photos can be deleted for a whole container through its long id, or one at a time
        /// through an int photo id.
        /// </summary>
        void DeleteContainerPhotos(long containerId);

        void DeleteContainerPhotosById(int id);

        /// <summary>
        /// Removed photos are recorded, read back and deleted per container id, alongside the live
        /// photo list.
        /// </summary>
        void AddRemovedContainerPhotos(List<RemovedContainerPhoto> removed);

        List<RemovedContainerPhoto> GetRemovedContainerPhotos(long containerId);

        void DeleteRemovedContainerPhotos(long containerId);

        void ClearDataAboutContainerPhotos();

        List<NodeModel> GetFolderContent(int id);

        Product GetProductByBarcode(string barcode);

        void SaveOwners(List<Item> list);
        void SaveCountries(List<Country> list);

        List<CountryModel> GetAllCountries();
        List<Owners> GetAllOwners();
        AllOwnersByFolder GetAllOwnersByFolderId(int folderId);
        List<Owner> GetOwners();

        List<TempProduct> GetTempProducts();
        List<TempContainer> GetTempContainers();
        /// <summary>
        /// Two overloads: one updates a temp container by id with an error object, the other takes
        /// a whole temp container.
        /// </summary>
        void UpdateTempContainer(long containerId, SisotError error);

        List<int> GetFolderChild(int folderId);

        List<Product> GetAllProducts();
        List<TempProduct> GetAllTempProducts();

        /// <summary>
        /// Returns a list of strings, not a bool; the flag chooses whether quarantine products are
        /// also checked.
        /// </summary>
        List<string> IsOtherContainersWithTheSameProductExist(long productId, int folderId, bool isQuarantineProductShouldBeChecked);

        List<Container> GetAllContainers();

        void UpdateProduct(Product product);


        void UpdateContainer(Container container);

        void UpdateTempContainer(TempContainer tempContainer);

        void UpdateTempProduct(TempProduct tempProduct);

        /// <summary>
        /// Takes a collection of item models and returns a collection of inventory items.
        /// </summary>
        ObservableCollection<InvetoryItem> GetInventoryItems(ObservableCollection<InventoryItemModel> inventoryItemsModel);
        InventoryItemModel SaveInventoryItemModel(InventoryItemModel inventoryItem);

        ObservableCollection<InventoryItemModel> GetAllInventoryItemModels();

        void RemoveInventoryItemsModel(InventoryItemModel inventoryItem);
        void RemoveTempItemsByBarcodeAndLocalProductId(string barcode, long productId);

        void RemoveInventoryItemModelById(int inventoryItemId);
        void RemoveInventoryItemModelByBarcode(string barcode);
        void RemoveBarcodeOutsiderByBarcode(string barcode);

        void EditInventoryItemModel(InventoryItemModel inventoryItem);

        bool CheckInventoryItemsExist();

        bool CheckAnyProductExist();

        void ClearInventoryItemModels();

        NodeModel GetFolderById(int id);

        /// <summary>
        /// The folder id is nullable and the caller supplies the id-to-folder dictionary used for
        /// the lookup.
        /// </summary>
        string GetFolderPathById(int? id, Dictionary<int, NodeModel> foldersDict);

        ProductModel GetProductModelByBarcode(string barcode);
        ProductModel GetProductModelByTempBarcode(string barcode);
        ProductModel GetProductModelByQuarantineBarcode(string barcode);

        ProductModel GetProductModelByBarcode(string barcode, int folderId);
        /// <summary>
        /// The temp overload can also take an already found temp container, which defaults to null.
        /// </summary>
        ProductModel GetProductModelByTempBarcode(string barcode, int folderId, TempContainer existedTempContainer = null);
        ProductModel GetProductModelByQuarantineBarcode(string barcode, int folderId);

        TempContainer GetTempContainerByBarcode(string barcode);
        Container GetContainerByBarcode(string barcode);

        /// <summary>
        /// Regular containers have two barcode-and-folder lookups: this named one and the
        /// GetContainerByBarcode overload that takes a folder id.
        /// </summary>
        Container GetContainerByBarcodeAndFolderId(string barcode, int folderId);

        QuarantineContainer GetQuarantineContainerByBarcode(string barcode);

        QuarantineContainer GetQuarantineContainerByBarcodeAndFolderId(string barcode, int folderId);

        TempContainer GetTempContainerByBarcode(string barcode, int folderId);

        Container GetContainerByBarcode(string barcode, int folderId);

        /// <summary>
        /// Ids here are nullable longs, so a missing id can be passed without unwrapping it first.
        /// </summary>
        Container GetContainerById(long? containerId);
        TempProduct GetTempProductById(long? productId);
        Product GetProductById(long? productId);

        /// <summary>
        /// Single-model conversion returns one product and delivers its containers through the out
        /// list.
        /// </summary>
        Product ConvertProductModelToProductAndContainers(ProductModel productModel, out List<Container> containers);

        ProductModel ConvertProductAndContainerToProductModel(Product product, Container container);
        QuarantineProduct ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(QuarantineProductModel productModel, out List<QuarantineContainer> containers);

        QuarantineProductModel ConvertTempProductAndTempContainersToQuarantineProductModel(TempProduct tempProduct, TempContainer tempContainer);

        QuarantineProductModel GetQuarantineProductByTempBarcode(string barcode);
        void UpdateQuarantineProduct(QuarantineProduct product);


        void UpdateQuarantineContainer(QuarantineContainer container);

        /// <summary>
        /// Deletes come per record kind, each with and without a folder id; only the last pair
        /// names both the temp container and its product.
        /// </summary>
        void DeleteRegistredContainerByBarcode(string barcode);

        void DeleteRegistredContainerByBarcode(int folderId, string barcode);

        void DeleteQuarantineContainerByBarcode(string barcode);
        void DeleteQuarantineContainerByBarcode(int folderId, string barcode);

        void DeleteTempContainerByBarcode(string barcode);
        void DeleteTempContainerByBarcode(int folderId, string barcode);

        void DeleteTempContainerAndProductByBarcode(string barcode);
        void DeleteTempContainerAndProductByBarcode(int folderId, string barcode);

        /// <summary>
        /// Catalogue data is saved here and read back offline by expression and search field, or
        /// per item by catalogue name.
        /// </summary>
        void SaveProductsCatalogue(ProductCatalogue responseResult);
        ProductCatalogue GetCatalogueResponseInOfflineMode(string expression, string searchField);
        ProductCatalogueItem GetCatalogueItemByCatalogName(string name);


        string GetDocumentSdsFileName(DocumentTypeEnum type, long materialId);

        void SaveDocumentSdsFileName(DocumentTypeEnum type, long materialId, string name, VendorDocumentResponse vendorDocument);

        void SaveServerProductAndContainers(ProductModel productModel);

        void SaveServerQuarantineProductAndContainers(QuarantineProductModel productModel);

        /// <summary>
        /// isUseUniq is required, while the multi-scanner and delete-mode flags default to false.
        /// </summary>
        SearchUserInputResult FindContainerByBarcode(string barcode, int folderId, string folderName, bool isUseUniq, bool isRequestFromMultiScannerManager = false, bool isDeleteModeEnabled = false);
        /// <summary>
        /// Returns a string rather than a bool for the given RFID.
        /// </summary>
        string IsCurrentRfidIsAlreadyUsed(string rfid);
        /// <summary>
        /// The RFID lookup mirrors the barcode lookup, with its own optional caller flag that
        /// defaults to false.
        /// </summary>
        SearchUserInputResult FindContainerByRfid(string rfid, int folderId, string folderName, bool isUseUniq, bool isRequestFromRfidPCrManager = false);

        /// <summary>
        /// isThisItemCanBeSynched defaults to true, and the method reports its outcome as a bool.
        /// </summary>
        bool UpdateInventoryItem(BaseProduct product, BaseContainer container,
            UpdateInvetoryItemInfo updateInvetoryItemInfo, bool isThisItemCanBeSynched = true);

        /// <summary>
        /// Takes the product and container packed in one tuple, plus a required delete-mode flag.
        /// </summary>
        void SaveInventoryItemByContainerAndProduct(Tuple<BaseProduct, BaseContainer> container, UpdateInvetoryItemInfo actualInfo,
            bool isDeleteMode);

        void SaveInitData(InitData initData);

        List<NuclideDataModelScheme> GetNuclides();

        void SaveAllContainers(InitData initData);

        void UpdateAttachmentInfoForProduct(AttachmentFileResponse attachmentFileInfo);

        List<CatalogueVendor> GetVendorDocumentsOffline(SearchDocumentsRequest request);

        void SaveVendorAutoCompleteSearch(List<VendorNameAutoCompleteResponce> vendors);

        List<VendorNameAutoCompleteResponce> GetVendorAutoCompleteSearchOffline(string vendorSearchExpression);

        void RemoveAttachmentInfoForProduct(long productId);

        void SaveDocumentSearchItems(List<CatalogueVendor> documents, bool isFullSearch);

        List<CatalogueVendor> GetDocumentSearchOffline(SearchDocumentsRequest request);

        List<Hcode> GetHcodes ();
        void AddOrUpdateIngredients(List<AutoCompleteData> ingredients);
        List<AutoCompleteData> GetUgdIngredientsByNameOffline(string name);
        void DeleteContainersByBarcodes(List<string> barcodes);
        void UpdateScanInfo(string barcode, ScanInfo scanInfo);

        /// <summary>
        /// Both edit methods take optional initial vendor barcode strings defaulting to empty; the
        /// first takes a server product id and two flags that default to false, and the second
        /// takes a local temp product id.
        /// </summary>
        void EditProductAndContainerOnDomain(long productIdFromServer, TempProduct product, TempContainer tempContainer, bool isUnregMadeReg = false, bool isRegMadeUnreg = false, string initialVendorBarcode = "", string initialBarcode = "");
        void EditNotSynchedProductAndContainerOnDomain(long localTempProductId, TempProduct product, TempContainer tempContainer, string initialVendorBarcode = "");

        /// <summary>
        /// The folder id here is a long, while most other folder parameters in this contract are
        /// int.
        /// </summary>
        void RemoveContainersByBarcodes(List<string> barcodes);

        void RemoveContainersByBarcodesAndFolderId(List<string> barcodes, long folderId);

        void ClearAllDataBaseInfo();



    }
}
