/*
 * Declares the application-facing service contract, with each remote operation exposed as an
 * awaitable call. Apart from AuthenticateAsync, CanDomainAuthBySso and AuthenticateSsoAsync,
 * results come wrapped in GeneralResponse<T>, so callers get a status alongside the payload
 * instead of the bare server type. Most members share a name and request type with an endpoint of
 * IServiceRefitClient, but several differ in shape. GetProductsAsync and
 * GetProductsByBarcodesAsync return a List where those endpoints return ListResult.
 * GetAllProductsCatalogue adds a timeout, and AuthenticateAsync takes separate fields and yields a
 * bool where the endpoint takes Credentials and returns AuthResponse. Token revocation is reported
 * through an event rather than through any call's return value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Services.Responses;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Files;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Obmevan.SMA.Entities.Source.Sisot.ContainerHistory;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Stocktake;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Ugd.CredoSuggestions;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Ugd.Search;
using Obmevan.SMA.Entities.Source.Vendors;

namespace Obmevan.SMA.Services
{
    public interface IServiceClient
    {
        /// <summary>
        /// Carries the exception that signalled a revoked token, so subscribers can react no matter
        /// which call ran into it.
        /// </summary>
        event EventHandler<Exception> AccessTokenRevoked;

        /// <summary>
        /// Yields only success or failure; the finer reasons listed in AuthenticationResponseStatus
        /// cannot travel through this signature.
        /// </summary>
        Task<bool> AuthenticateAsync(string account, string userName, string password, int appCode, string version);

        /// <summary>
        /// Returned as a bare bool, not wrapped in GeneralResponse like the data calls.
        /// </summary>
        Task<bool> CanDomainAuthBySso(string domainName);

        Task<AuthSsoResponse> AuthenticateSsoAsync(SsoCredentials credentials);

        /// <summary>
        /// The GetProducts endpoint takes the same request type but returns
        /// ListResult&lt;ProductModel&gt;; here callers get a plain List inside GeneralResponse.
        /// </summary>
        Task<GeneralResponse<List<ProductModel>>> GetProductsAsync(SisotSearchRequest request);

        Task<GeneralResponse<List<ProductModel>>> GetProductsByBarcodesAsync(GetContainersRequest request);

        Task<GeneralResponse<List<Node>>> GetFoldersAsync();

        Task<GeneralResponse<List<Item>>> GetUsersLookupAsync();

        /// <summary>
        /// folderIds limits which folders the owner lookup covers; the endpoint of the same name
        /// posts this list.
        /// </summary>
        Task<GeneralResponse<List<OwnersByFolder>>> GetListOfOwnersLimitedByFolder(List<int> folderIds);

        Task<GeneralResponse<InventoryResult>> ProcessInventoryAsync(List<InvetoryItem> items);

        Task<GeneralResponse<List<Country>>> GetAllCountriesAsync();

        Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineProductsAsync();

        Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineContainersByBarcodesAsync(GetContainersRequest request);

        Task<GeneralResponse<UserSettings>> GetUserSettingsAsync();

        Task<GeneralResponse<DomainSettings>> GetDomainSettingsAsync();

        Task<GeneralResponse<bool>> SaveUserSettingsAsync(UserSettings user);

        Task<GeneralResponse<bool>> SaveDomainSettingsAsync(DomainSettings domain);

        Task<GeneralResponse<bool>> CheckBarcodeExist(string barcode);

        Task<GeneralResponse<VendorDocumentResponse>> GetVendorDocument(VendorDocumentRequest request);

        Task<GeneralResponse<SynchronizationInfo>> GetSynchronizationInfo();

        /// <summary>
        /// Unlike GetProductsAsync, this keeps the ListResult shape in its result.
        /// </summary>
        Task<GeneralResponse<ListResult<ProductModel>>> GetProductsByPageAsync(GetContainersByPageRequest request);

        Task<GeneralResponse<ListResult<CatNumberAutoCompleteResponce>>> GetProductsByVendorBarcodeAutocompleteAsync(ProductsByVendorBarcodeRequest request);

        /// <summary>
        /// Returns a plain List although it takes the same paging request type as
        /// GetProductsByPageAsync.
        /// </summary>
        Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineProductsByPageAsync(GetContainersByPageRequest request);

        Task<GeneralResponse<int>> SaveQuarantineProduct(QuarantineProductModel request);

        /// <summary>
        /// The timeout has no counterpart in the GetAllProductsCatalogue endpoint declaration,
        /// which takes no parameters.
        /// </summary>
        Task<GeneralResponse<ProductCatalogue>> GetAllProductsCatalogue(TimeSpan timeout);

        Task<GeneralResponse<GetContainerHistoryResponse>> GetContainerHistory(GetContainerHistoryRequest request);

        Task<GeneralResponse<SearchDocumentsResponse>> SearchDocuments(SearchDocumentsRequest request);

        Task<GeneralResponse<GetVendorsListResponse>> GetVendors();

        Task<GeneralResponse<GetVendorsListResponse>> GetVendorsByName(string vendorName);

        /// <summary>
        /// Both catalogue autocomplete lookups return a whole ProductCatalogue rather than a list
        /// of matches.
        /// </summary>
        Task<GeneralResponse<ProductCatalogue>> GetProductByCatNumberAutocomplete(string catNumber);

        Task<GeneralResponse<ProductCatalogue>> GetProductByCatNameAutocomplete(string catName);

        Task<GeneralResponse<IEnumerable<NuclideDataModel>>> GetRadiationNuclideInformation();

        Task<GeneralResponse<AttachmentFileResponse>> SaveAttachmentFile(Stream stream);

        Task<GeneralResponse<bool>> SaveContainerPhotoAsync(Stream request);

        /// <summary>
        /// Container ids are long here, while the full-photo lookup below takes an int photo id.
        /// </summary>
        Task<GeneralResponse<List<ContainerThumbPhotoResponce>>> GetThumbContainerPhotosAsync(long containerId);

        Task<GeneralResponse<byte[]>> GetFullContainerPhotoAsync(int photoId);

        /// <summary>
        /// The endpoint of the same name takes both values as query parameters of a GET.
        /// </summary>
        Task<GeneralResponse<bool>> DeleteAttachmentFile(int documentId, bool withThumb);

        Task<GeneralResponse<List<AutoCompleteData>>> SearchIngredients(SearchIngredientsRequest request);

        /// <summary>
        /// GhsCode is fully qualified here because its namespace is not imported in this file.
        /// </summary>
        Task<GeneralResponse<List<Entities.Source.Ugd.Codes.Ghs.GhsCode>>> GetGhsCodes();

        Task<GeneralResponse<List<CredoSuggestion>>> SearchCredoSuggestions(SearchCredoSuggestionRequest request);

        Task<GeneralResponse<UgdData>> GetUgdByMaterialId(long materialId);

        Task<GeneralResponse<List<StocktakeServerContainer>>> GetStocktakeContainers(StocktakeRequest request);

        Task<GeneralResponse<ReconciliationResponse>> UpdateReconciliationInventory(ReconciliationRequest request);

        Task<GeneralResponse<bool>> IsFolderInStocktake(int folderId);

        Task<GeneralResponse<string>> GenerateBarcodeAutomatically();
        /// <summary>
        /// The RFID members have no matching endpoint in IServiceRefitClient; this overload takes
        /// no credentials, while the next takes domain, user name and password explicitly.
        /// </summary>
        Task<GeneralResponse<bool>> AuthenticateForRfid();
        Task<GeneralResponse<bool>> AuthenticateForRfid(string domain, string username, string password);
        /// <summary>
        /// Sends a single tag string and reports the outcome as a bool inside GeneralResponse.
        /// </summary>
        Task<GeneralResponse<bool>> SendRfidTag(string tag);
    }
}
