/*
 * Declares the contract for adding, editing and deleting inventory containers with their products
 * and photos, plus the lookups the container screens draw on. GetContainerAndProductForAddAndEdit
 * returns a TempProduct and TempContainer pair for a barcode and folder. That same pair is what
 * SaveContainer and EditContainer accept, alongside lists of photos to keep and photos removed.
 * The other members cover catalogue, vendor, nuclide, country, document and history data. All but
 * GetAllCountries, GetVendorSdsDocumentOffline and the write methods return tasks.
 */
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Files;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.Vendors;
using Obmevan.SMA.Entities.Source.Documents;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces.ContainerWizard
{
    public interface IContainerWizardManager
    {
        string SaveContainer(TempProduct tempProduct, TempContainer tempContainer, bool isThisItemCanBeSynched, List<ContainerPhoto> containerPhotos, List<RemovedContainerPhoto> removedContainerPhotos);

        /// <summary>
        /// When callers omit them, the trailing parameters mean no registration change, and the
        /// item is treated as one that can be synched.
        /// </summary>
        void EditContainer(TempProduct tempProduct, TempContainer tempContainer, List<ContainerPhoto> containerPhotos, List<RemovedContainerPhoto> removedContainerPhotos, bool isRedactServerProduct, UpdateInvetoryItemInfo updateInvetoryItemInfo, int folderId, bool isUnregMadeReg = false, bool isRegMadeUnreg = false, string initialVendorBarcode = "", bool isThisItemCanBeSynched = true, string initialBarcode = "");

        void DeleteInventoryItem(InventoryItemModel inventoryItemModel);

        void RemoveTempItemsByBarcodeAndLocalProductId(string barcode, long productId, long containerId);

        Task<Tuple<TempProduct, TempContainer>> GetContainerAndProductForAddAndEdit(string barcode, int folderId, string folderName);

        Task<List<ContainerPhoto>> GetContainerPhotos(long? containerId);

        Task<List<ProductCatalogueItem>> SearchProductsByCatalogueNumber(string catalogNumber);

        Task<List<ProductCatalogueItem>> SearchProductsByContainerName(string containerName);

        /// <summary>
        /// When omitted, requestedPage is -1 and mode is SmaMode.
        /// </summary>
        Task<List<CatalogueVendor>> SearchDocuments(SearchDocumentParametersEnum searchParam, string searchTerm, bool isFullSearch, int requestedPage = -1, UserModeEnum mode = UserModeEnum.SmaMode);

        Task<List<VendorNameAutoCompleteResponce>> GetVendors(string vendorName);

        Task<List<NuclideDataModelScheme>> GetNuclides();

        Task<VendorDocumentResponse> GetVendorSdsDocument(long materialId);

        /// <summary>
        /// This is the synchronous counterpart of GetVendorSdsDocument for the same material id,
        /// and it returns a string rather than a VendorDocumentResponse.
        /// </summary>
        string GetVendorSdsDocumentOffline(long materialId);

        Task<int> DownloadContainerHistory(string barcode, long containerId);

        List<CountryModel> GetAllCountries();

        Task<List<ContainerThumbPhotoResponce>> GetThumbContainerPhotosAsync(long containerId);

        Task<byte[]> GetFullContainerPhotoAsync(int photoId);
    }
}
