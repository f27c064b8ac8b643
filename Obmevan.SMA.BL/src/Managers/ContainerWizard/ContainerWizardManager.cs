/*
 * Runs the add/edit container wizard's data work by combining local storage, a remote service
 * client, a file-storage service and logging. Saving and editing write temp product and container
 * rows, photo lists and an inventory item to local storage in a fixed order. Lookups that only
 * touch local storage run on the thread pool through Task.Run. Searches either call the service or
 * read the local copy, depending on the user mode. Successful online document and vendor searches
 * are written to local storage, which the offline branches later read.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Interfaces.ContainerWizard;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Managers;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Files;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Sisot.ContainerHistory;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.Vendors;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Enums;
using Xamarin.Forms;

namespace Obmevan.SMA.BL.Managers.ContainerWizard
{
    public class ContainerWizardManager : IContainerWizardManager
    {


        private readonly IUserDataManager _userDataManager;
        private readonly ILocalStorage _localStorage;
        private readonly IServiceClient _client;
        private readonly ILogging _logging;
        /// <summary>
        /// Resolved through the Xamarin DependencyService when the object is built rather than
        /// passed to the constructor. Only DownloadContainerHistory uses it.
        /// </summary>
        private readonly IFilesStorageService _foldersService = DependencyService.Get<IFilesStorageService>();

        /// <summary>
        /// Search-type values passed to IUserDataManager.SearchProducts by ResultCatalogueItems to
        /// pick which field is matched.
        /// </summary>
        private const string SearchByContainerName = "name";
        private const string SearchByCatalogueNumber = "number";

        public ContainerWizardManager(IUserDataManager userDataManager, ILocalStorage localStorage, IServiceClient client, ILogging logging)
        {
            _userDataManager = userDataManager;
            _localStorage = localStorage;
            _client = client;
            _logging = logging;
        }

        /// <summary>
        /// Returns null on success and an error message otherwise. The ProductId check runs after
        /// SaveTempProduct. So when ProductId is still empty, the temp rows and photos are already
        /// stored but no inventory item is created.
        /// </summary>
        public string SaveContainer(TempProduct tempProduct, TempContainer tempContainer, bool isThisItemCanBeSynched, List<ContainerPhoto> containerPhotos,
            List<RemovedContainerPhoto> removedContainerPhotos)
        {
            _localStorage.SaveTempProduct(tempProduct, tempContainer, containerPhotos, removedContainerPhotos);

            if (!tempContainer.ProductId.HasValue)
            {
                return "Save temp container error";
            }

            // Barcode prefers the vendor barcode and falls back to the container barcode, while
            // CwBarcode always keeps the container barcode. A null FolderId becomes 0.
            // LocalContainerId comes from the temp container's ProductId. Quantity is at least 1,
            // so 0 or -3 give 1 and 5 stays 5.
            _localStorage.SaveInventoryItemModel(new InventoryItemModel()
            {
                IsServerContainer = false,
                Barcode =
                    string.IsNullOrEmpty(tempProduct.VendorBarcode) ? tempContainer.Barcode : tempProduct.VendorBarcode,
                FolderId = tempContainer.FolderId ?? 0,
                FolderName = tempContainer.FolderName,
                Location = tempContainer.FolderName,
                CatalogName = tempProduct.CatalogueName,
                ContainerId = tempContainer.ContainerId,
                LocalContainerId = tempContainer.ProductId.Value,
                IsNonRegContainer = tempProduct.NonRegisteredContainer,
                IsFolderChanged = false,
                IsOwnerChanged = false,
                IsStatusChanged = false,
                IsNewRequest = true,
                IsNewContainer = true,
                CwBarcode = tempContainer.Barcode,
                VendorBarcode = tempProduct.VendorBarcode,
                IsThisItemCanBeSynched = isThisItemCanBeSynched,
                Quantity = tempProduct.Quantity >= 1 ? tempProduct.Quantity : 1
            });
            return null;
        }

        /// <summary>
        /// Chooses the storage edit from the product's ids. A server id uses the domain edit with
        /// the reg/unreg flags and both initial barcodes. Otherwise a local ProductId uses the
        /// not-synched edit, which gets only the initial vendor barcode. With neither id no product
        /// edit happens, but photos and the inventory item are still updated.
        /// </summary>
        public void EditContainer(TempProduct tempProduct, TempContainer tempContainer, List<ContainerPhoto> containerPhotos, List<RemovedContainerPhoto> removedPhotos, bool isEditServerContainer,
            UpdateInvetoryItemInfo updateInvetoryItemInfo, int folderId, 
            bool isUnregMadeReg = false, bool isRegMadeUnreg = false,
            string initialVendorBarcode = "", bool isThisItemCanBeSynched = true, string initialBarcode = "")
        {
            // An ActivityUnits value of "0" is replaced with "Bq" before anything is stored.
            if (tempProduct.ActivityUnits == "0")
            {
                tempProduct.ActivityUnits = "Bq";
            }

            if (tempProduct.ProductIdFromServer.HasValue)
            {
                _localStorage.EditProductAndContainerOnDomain(tempProduct.ProductIdFromServer.Value, tempProduct, tempContainer, isUnregMadeReg, isRegMadeUnreg, initialVendorBarcode, initialBarcode);
            }

            if (!tempProduct.ProductIdFromServer.HasValue)
            {
                if (tempProduct.ProductId.HasValue)
                {
                    _localStorage.EditNotSynchedProductAndContainerOnDomain(tempProduct.ProductId.Value, tempProduct, tempContainer, initialVendorBarcode);
                }
            }

            // Each photo is stamped with the container's id, which may stay null here, before the
            // list is saved.
            if (containerPhotos != null && containerPhotos.Count > 0)
            {
                foreach (var item in containerPhotos)
                {
                    item.ContainerId = tempContainer.ContainerId;
                }

                _localStorage.SaveContainerPhotos(containerPhotos);
            }

            // Removed-photo records get ContainerId 0 when the container has no id, unlike added
            // photos.
            if (removedPhotos != null && removedPhotos.Count > 0)
            {
                foreach (var x in removedPhotos)
                {
                    x.ContainerId = tempContainer.ContainerId ?? 0;
                }

                _localStorage.AddRemovedContainerPhotos(removedPhotos);
            }

            // Runs in every case and last, so the inventory item reflects the edits above.
            _localStorage.UpdateInventoryItem(tempProduct, tempContainer, updateInvetoryItemInfo, isThisItemCanBeSynched);
        }


        public void DeleteInventoryItem(InventoryItemModel inventoryItemModel)
        {
            _localStorage.RemoveInventoryItemsModel(inventoryItemModel);
        }

        /// <summary>
        /// Clears the temp rows matched by barcode and product id, then both the added and the
        /// removed photo records of the given container.
        /// </summary>
        public void RemoveTempItemsByBarcodeAndLocalProductId(string barcode, long productId, long containerId)
        {
            _localStorage.RemoveTempItemsByBarcodeAndLocalProductId(barcode, productId);
            _localStorage.DeleteContainerPhotos(containerId);
            _localStorage.DeleteRemovedContainerPhotos(containerId);
        }

        /// <summary>
        /// Looks up the barcode in the given folder on a background thread. When nothing is found,
        /// it returns a fresh empty TempProduct and TempContainer pair so the wizard can start a
        /// new entry. A TempContainer match is tested before quarantine and regular containers. Any
        /// other container type yields null, so callers must handle both the empty pair and null.
        /// </summary>
        public async Task<Tuple<TempProduct, TempContainer>> GetContainerAndProductForAddAndEdit(string barcode,
            int folderId, string folderName)
        {
            var result = await Task.Run(() =>
            {
                var reuslt = _localStorage.FindContainerByBarcode(barcode, folderId, folderName,
                    ApplicationSettings.UseUniqueBarcodes, false, false);

                if (reuslt?.Product == null || reuslt.Container == null)
                {
                    return new Tuple<TempProduct, TempContainer>(new TempProduct(), new TempContainer());
                }

                if (reuslt.Container is TempContainer)
                {
                    return new Tuple<TempProduct, TempContainer>((TempProduct)reuslt.Product, (TempContainer)reuslt.Container);
                }

                if (reuslt.Container is Database.Schema.Quarantine.QuarantineContainer)
                {
                    // The quarantine product and container are cast from the lookup result and
                    // then returned as the tuple's temp types.
                    return new Tuple<TempProduct, TempContainer>((Database.Schema.Quarantine.QuarantineProduct)reuslt.Product, (Database.Schema.Quarantine.QuarantineContainer)reuslt.Container);
                }

                if (reuslt.Container is Container)
                {
                    return new Tuple<TempProduct, TempContainer>((Product)reuslt.Product, (Container)reuslt.Container);
                }

                return null;
            });


            return result;
        }

        public Task<List<ContainerPhoto>> GetContainerPhotos(long? containerId)
        {
            // A null container id is passed to storage as 0.
            return Task.Run(() => _localStorage.GetContainerPhotos(containerId ?? 0));
        }

        public async Task<List<ProductCatalogueItem>> SearchProductsByCatalogueNumber(string catalogNumber)
        {
            return await ResultCatalogueItems(catalogNumber, SearchByCatalogueNumber);
        }

        public async Task<List<ProductCatalogueItem>> SearchProductsByContainerName(string containerName)
        {
            return await ResultCatalogueItems(containerName, SearchByContainerName);
        }

        public async Task<List<CatalogueVendor>> SearchDocuments(SearchDocumentParametersEnum searchParam,
            string searchTerm, bool isFullSearch, int requestedPage = -1, UserModeEnum mode = UserModeEnum.Online)
        {
            // Only the field named by searchParam gets the term; the other two stay null. A page
            // of 0 or below becomes 1, and each page holds 100 items.
            var request = new SearchDocumentsRequest
            {
                DocumentName = searchParam == SearchDocumentParametersEnum.DocumentName ? searchTerm : null,
                DocumentNo = searchParam == SearchDocumentParametersEnum.DocumentNo ? searchTerm : null,
                CASNo = searchParam == SearchDocumentParametersEnum.CASNo ? searchTerm : null,
                IsFull = isFullSearch,
                Page = requestedPage <= 0 ? 1 : requestedPage,
                PageSize = 100
            };
            // Uses the mode argument rather than the global app mode. On an online failure the
            // error is logged and the method falls through to the final null, because the offline
            // branch is skipped.
            if (mode == UserModeEnum.Online)
            {
                var response = await _client.SearchDocuments(request);
                if (response.Status == GeneralResponseStatus.Ok && response.Result != null)
                {
                    // The documents are stored with the full-search flag so the offline branch can
                    // answer a later request.
                    _localStorage.SaveDocumentSearchItems(response.Result.Documents, isFullSearch);
                    return response.Result.Documents;
                }

                await _logging.LogAsync(
                    $"SearchDocuments error. Service call status: {response.Status}");
            }

            if (mode == UserModeEnum.Offline)
            {
                // The offline path receives the same request object, so paging and field selection
                // match the online call.
                return _localStorage.GetDocumentSearchOffline(request);
            }

            // Reached after a failed online call or for a mode that is neither Online nor Offline.
            return null;
        }

        /// <summary>
        /// Reads the global app mode. Any mode other than Online goes to the local vendor cache.
        /// </summary>
        public async Task<List<VendorNameAutoCompleteResponce>> GetVendors(string vendorName)
        {

            if (ApplicationSettings.CurrentAppMode == UserModeEnum.Online)
            {
                var serviceResult = await _client.GetVendorsByName(vendorName);

                // A failed call returns null after logging and does not fall back to the offline
                // cache.
                if (serviceResult.Status != GeneralResponseStatus.Ok || serviceResult.Result == null)
                {
                    await _logging.LogAsync(
                        $"GetVendors error. Service call status: {serviceResult.Status}");
                    return null;
                }
                else
                {
                    // Only a non-empty list is cached, but the returned Vendors may still be null
                    // or empty.
                    if (serviceResult.Result.Vendors != null && serviceResult.Result.Vendors.Count > 0)
                    {
                        _localStorage.SaveVendorAutoCompleteSearch(serviceResult.Result.Vendors);
                    }
                }

                return serviceResult.Result.Vendors;
            }

            return _localStorage.GetVendorAutoCompleteSearchOffline(vendorName);
        }

        public async Task<List<NuclideDataModelScheme>> GetNuclides()
        {

            // Reads the nuclide list from local storage on the thread pool.
            return await Task.Run(() => _localStorage.GetNuclides());

        }

        public async Task<VendorDocumentResponse> GetVendorSdsDocument(long materialId)
        {
            var serviceResult = await _client.GetVendorDocument(new VendorDocumentRequest
            {
                MaterialId = materialId
            });
            // A null service result is also treated as failure here, and the material id is
            // logged.
            if (serviceResult == null || serviceResult.Status != GeneralResponseStatus.Ok || serviceResult.Result == null)
            {
                await _logging.LogAsync(
                    $"Get vendor SDS error. MaterialId: {materialId}");
                return null;
            }

            return serviceResult.Result;
        }

        /// <summary>
        /// Returns the stored SDS file name for a vendor document, looked up by material id.
        /// </summary>
        public string GetVendorSdsDocumentOffline(long materialId)
        {
            return _localStorage.GetDocumentSdsFileName(DocumentTypeEnum.Vendor, materialId);
        }

        /// <summary>
        /// Returns 0 on success, -1 when the service call fails or gives no result, and -2 when the
        /// file-storage service cannot save the returned file.
        /// </summary>
        public async Task<int> DownloadContainerHistory(string barcode, long containerId)
        {
            var serviceResult = await _client.GetContainerHistory(new GetContainerHistoryRequest
            {
                Barcode = barcode,
                ContainerId = containerId
            });

            if (serviceResult.Status != GeneralResponseStatus.Ok || serviceResult.Result == null)
            {
                return -1;
            }

            if (!await _foldersService.SaveContainerHistory(serviceResult.Result.FileContent,
                serviceResult.Result.FileName))
            {
                return -2;
            }

            return 0;
        }

        public List<CountryModel> GetAllCountries()
        {
            return _localStorage.GetAllCountries();
        }


        /// <summary>
        /// Failure gives an empty list rather than null.
        /// </summary>
        public async Task<List<ContainerThumbPhotoResponce>> GetThumbContainerPhotosAsync(long containerId)
        {
            var serviceResult = await _client.GetThumbContainerPhotosAsync(containerId);
            if (serviceResult != null && serviceResult.Status == GeneralResponseStatus.Ok)
            {
                return serviceResult.Result;
            }

            return new List<ContainerThumbPhotoResponce>();
        }

        /// <summary>
        /// Failure gives null, so callers must check before using the bytes.
        /// </summary>
        public async Task<byte[]> GetFullContainerPhotoAsync(int photoId)
        {
            var serviceResult = await _client.GetFullContainerPhotoAsync(photoId);
            if (serviceResult != null && serviceResult.Status == GeneralResponseStatus.Ok)
            {
                return serviceResult.Result;
            }

            return null;
        }

        /// <summary>
        /// Uses the current global app mode and returns only the Products list from the search
        /// result.
        /// </summary>
        private async Task<List<ProductCatalogueItem>> ResultCatalogueItems(string searchValue, string searchType)
        {
            var result = await _userDataManager.SearchProducts(searchValue, searchType, ApplicationSettings.CurrentAppMode);

            return result.Products;
        }

    }
}
