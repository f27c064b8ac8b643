/*
 * Describes the raw HTTP endpoints for Refit, which generates the implementation from these
 * attributes. Each attribute gives the verb and a path relative to the client's base address, and
 * the return type is the deserialized response. Placeholders in braces are filled from the
 * parameter of the same name, and Refit rejects a template whose placeholder matches no parameter,
 * so renaming one side alone breaks generation. Results are bare server types; IServiceClient
 * declares the GeneralResponse-wrapped operations that share their names and request types.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Entities.Source.Vendors;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Files;
using Obmevan.SMA.Entities.Source.Stocktake;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Obmevan.SMA.Entities.Source.Sisot.ContainerHistory;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Ugd.CredoSuggestions;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Ugd.Search;
using Refit;
using Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs;

namespace Obmevan.SMA.Services
{
    public interface IServiceRefitClient
    {
        /// <summary>
        /// Only the two authentication POSTs mark their argument with an explicit JSON Body
        /// attribute; the other POSTs declare their request parameters without one.
        /// </summary>
        [Post("/AuthenticateService.svc/json/Authenticate")]
        Task<AuthResponse> Authenticate([Body(BodySerializationMethod.Json)] Credentials credentials);

        /// <summary>
        /// domainName is escaped into the query string by Refit, so callers pass it unencoded.
        /// </summary>
        [Get("/AuthenticateService.svc/json/CanDomainAuthBySso?domainName={domainName}")]
        Task<bool> CanDomainAuthBySso(string domainName);

        [Post("/AuthenticateService.svc/json/AuthenticateSso")]
        Task<AuthSsoResponse> AuthenticateSso([Body(BodySerializationMethod.Json)] SsoCredentials credentials);

        /// <summary>
        /// A parameterless GET; the folder structure comes back as a list of Node.
        /// </summary>
        [Get("/FolderService.svc/json/Folders")]
        Task<List<Node>> GetFolders();

        /// <summary>
        /// Paths are sent exactly as written: the country and settings routes use CommonService
        /// without the .svc segment, while UsersLookup and the owners route include it.
        /// </summary>
        [Get("/CommonService/json/Countries")]
        Task<List<Country>> GetAllCountries();

        /// <summary>
        /// Returns ListResult, while IServiceClient.GetProductsAsync exposes the same kind of data
        /// as a plain List.
        /// </summary>
        [Post("/SisotService.svc/json/GetContainers")]
        Task<ListResult<ProductModel>> GetProducts(SisotSearchRequest request);

        [Post("/SisotService.svc/json/GetRegistredContainersByBarcodes")]
        Task<ListResult<ProductModel>> GetRegistredContainersByBarcodes(GetContainersRequest request);

        [Get("/CommonService.svc/json/UsersLookup")]
        Task<List<Item>> GetUsersLookup();

        /// <summary>
        /// The folder id list is the only parameter of this POST.
        /// </summary>
        [Post("/CommonService.svc/json/GetListOfOwnersLimitedByFolder")]
        Task<List<OwnersByFolder>> GetListOfOwnersLimitedByFolder(List<int> folderIds);

        [Post("/SisotService.svc/json/ProcessInventory")]
        Task<InventoryResult> ProcessInventory(List<InvetoryItem> items);

        [Get("/SisotService.svc/json/GetQuarantineContainers")]
        Task<List<QuarantineProductModel>> GetQuarantineProducts();

        [Post("/SisotService.svc/json/GetQuarantineContainersByBarcodes")]
        Task<List<QuarantineProductModel>> GetQuarantineProductsByBarcodes(GetContainersRequest request);

        [Get("/CommonService/json/GetUserSettings")]
        Task<UserSettings> GetUserSettings();

        [Get("/CommonService/json/GetDomainSettings")]
        Task<DomainSettings> GetDomainSettings();

        [Post("/CommonService/json/SaveUserSettings")]
        Task<bool> SaveUserSettings(UserSettings userSettings);

        [Post("/CommonService/json/SaveDomainSettings")]
        Task<bool> SaveDomainSettings(DomainSettings domainSettings);

        /// <summary>
        /// barcode goes into the query string, so characters such as spaces or &amp; are escaped by
        /// Refit rather than by the caller.
        /// </summary>
        [Get("/SisotService.svc/json/CheckBarcodeExist?barcode={barcode}")]
        Task<bool> CheckBarcodeExist(string barcode);

        [Post("/DocumentService.svc/json/GetVendorDocument")]
        Task<VendorDocumentResponse> GetVendorDocument(VendorDocumentRequest request);

        [Get("/SisotService.svc/json/GetSynchronizationInfo")]
        Task<SynchronizationInfo> GetSynchronizationInfo();

        /// <summary>
        /// Paged container search; the same request type is posted to the quarantine paging route
        /// below, which returns a plain List instead of ListResult.
        /// </summary>
        [Post("/SisotService.svc/json/GetContainersByPage")]
        Task<ListResult<ProductModel>> GetContainersByPage(GetContainersByPageRequest request);

        [Post("/SisotService.svc/json/GetProductsByVendorBarcodeAutocomplete")]
        Task<ListResult<CatNumberAutoCompleteResponce>> GetProductsByVendorBarcodeAutocomplete(ProductsByVendorBarcodeRequest request);

        [Post("/SisotService.svc/json/GetQuarantineContainersByPage")]
        Task<List<QuarantineProductModel>> GetQuarantineContainersByPage(GetContainersByPageRequest request);

        [Post("/SisotService.svc/json/SaveQuarantineProduct")]
        Task<int> SaveQuarantineProduct(QuarantineProductModel request);

        /// <summary>
        /// Declared without a timeout parameter, unlike IServiceClient's call of the same name.
        /// </summary>
        [Get("/SisotService.svc/json/GetAllProductsCatalogue")]
        Task<ProductCatalogue> GetAllProductsCatalogue();

        [Post("/SisotService.svc/json/GetContainerHistory")]
        Task<GetContainerHistoryResponse> GetContainerHistory(GetContainerHistoryRequest request);
        
        [Post("/SisotService.svc/json/SearchDocuments")]
        Task<SearchDocumentsResponse> SearchDocuments(SearchDocumentsRequest request);

        [Get("/SisotService.svc/json/GetVendors")]
        Task<GetVendorsListResponse> GetVendors();

        /// <summary>
        /// Vendor name, catalogue number and catalogue name searches all carry their text in the
        /// query string.
        /// </summary>
        [Get("/SisotService.svc/json/GetVendorsByName?vendorName={vendorName}")]
        Task<GetVendorsListResponse> GetVendorsByName(string vendorName);

        [Get("/SisotService.svc/json/GetProductByCatNumberAutocomplete?catNumber={catNumber}")]
        Task<ProductCatalogue> GetProductByCatNumberAutocomplete(string catNumber);

        [Get("/SisotService.svc/json/GetProductByCatNameAutocomplete?catName={catName}")]
        Task<ProductCatalogue> GetProductByCatNameAutocomplete(string catName);

        [Get("/SisotService.svc/json/GetRadiationNuclideInformation")]
        Task<IEnumerable<NuclideDataModel>> GetRadiationNuclideInformation();
        
        /// <summary>
        /// Both uploads take a raw Stream rather than a request model.
        /// </summary>
        [Post("/SisotService.svc/json/SaveAttachmentFile")]
        Task<AttachmentFileResponse> SaveAttachmentFile(Stream request);

        [Post("/SisotService.svc/json/SaveContainerPhoto")]
        Task<bool> SaveContainerPhotoAsync(Stream request);

        /// <summary>
        /// containerId is a long here, while photo and document ids below are int.
        /// </summary>
        [Get("/SisotService.svc/json/GetThumbContainerPhotos?containerId={containerId}")]
        Task<List<ContainerThumbPhotoResponce>> GetThumbContainerPhotosAsync(long containerId);

        [Get("/SisotService.svc/json/GetFullContainerPhoto?photoId={photoId}")]
        Task<byte[]> GetFullContainerPhotoAsync(int photoId);

        /// <summary>
        /// A GET whose query carries both the document id and the withThumb flag, formatted as text
        /// by Refit.
        /// </summary>
        [Get("/SisotService.svc/json/DeleteAttachmentFile?documentId={documentId}&withThumb={withThumb}")]
        Task<bool> DeleteAttachmentFile(int documentId, bool withThumb);

        [Post("/StocktakeService.svc/json/GetStocktakeContainers")]
        Task<List<StocktakeServerContainer>> GetStocktakeContainers(StocktakeRequest request);

        [Post("/ReconciliationService.svc/json/UpdateReconciliationInventory")]
        Task<ReconciliationResponse> UpdateReconciliationInventory(ReconciliationRequest request);

        [Get("/ReconciliationService.svc/json/IsFolderInStocktake?folderId={folderId}")]
        Task<bool> IsFolderInStocktake(int folderId);

        /// <summary>
        /// A POST with no parameters; the generated barcode comes back as the response string.
        /// </summary>
        [Post("/SisotService.svc/json/GenerateBarcodeAutomatically")]
        Task<string> GenerateBarcodeAutomatically();
        [Post("/UgdService.svc/json/SearchIngredients")]
        Task<List<AutoCompleteData>> SearchIngredients(SearchIngredientsRequest request);
        [Get("/UgdService.svc/json/GetGhsCodes")]
        Task<List<GhsCode>> GetGhsCodes();
        /// <summary>
        /// A GET with a request object that no path placeholder names, so Refit sends its
        /// properties as query parameters rather than as a body.
        /// </summary>
        [Get("/UgdService.svc/json/SearchCredoSuggestions")]
        Task<List<CredoSuggestion>> SearchCredoSuggestions(SearchCredoSuggestionRequest request);
        /// <summary>
        /// materialId is a long, matching IServiceClient.GetUgdByMaterialId.
        /// </summary>
        [Get("/UgdService.svc/json/GetUgdByMaterialId?materialId={materialId}")]
        Task<UgdData> GetUgdByMaterialId(long materialId);
    }
}
