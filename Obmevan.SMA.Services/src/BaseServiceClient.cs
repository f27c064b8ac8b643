/*
 * Puts the server and RFID endpoints behind IServiceClient. Each public method forwards to a Refit
 * client, and most route through Call, so failures come back as a GeneralResponse status instead
 * of an exception. Both clients are built once in the constructor from the addresses stored at
 * that moment; only GetAllProductsCatalogue builds a fresh client per call, with its own timeout.
 * Call order matters for RFID: AuthenticateAsync stores the account that the parameterless
 * AuthenticateForRfid reuses, and SendRfidTag sends whatever token the last RFID sign-in left in
 * the static field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Files;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Entities.Source.RFID;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.ContainerHistory;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Stocktake;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs;
using Obmevan.SMA.Entities.Source.Ugd.CredoSuggestions;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Ugd.Search;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Entities.Source.Vendors;
using Obmevan.SMA.Services.Enums;
using Obmevan.SMA.Services.Responses;
using Plugin.Settings;
using Refit;

namespace Obmevan.SMA.Services
{
    /// <summary>
    /// IServiceClient over the Refit clients. The service and RFID base addresses are read from the
    /// settings store (keys ServiceUrlKey and RfidServiceUrlKey). Every instance shares the RFID
    /// token and the account of the last sign-in.
    /// </summary>
    public class BaseServiceClient : IServiceClient
    {
        /// <summary>
        /// The settings keys are read when a client is built, so a changed stored address reaches
        /// the constructor-built clients only through a new instance.
        /// </summary>
        public const string ServiceUrlKey = "ServiceUrl";
        public const string RfidServiceUrlKey = "RfidServiceUrl";
        /// <summary>
        /// Fallback base address, used when the settings store holds no value for a key.
        /// </summary>
        const string DefaultUrl = "http://127.0.0.1:5000";

        /// <summary>
        /// Static, and replaced rather than edited by each AuthenticateAsync on any instance.
        /// </summary>
        static RfidCredentials _rfidCredentials = new RfidCredentials();
        /// <summary>
        /// Replaced by every RFID sign-in that gets a reply; if the sign-in throws before the
        /// assignment, the previous token stays.
        /// </summary>
        static string _rfidToken;

        /// <summary>
        /// One serializer configuration shared by both clients, so every request and reply goes
        /// through CustomResolver's contract rules.
        /// </summary>
        readonly RefitSettings _refitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer(new JsonSerializerSettings { ContractResolver = new CustomResolver() }));
        readonly IServiceRefitClient _client;
        readonly IRfidWebRefitClient _rfidClient;

        /// <summary>
        /// Raised only from Call on a 401; methods that bypass Call never raise it.
        /// </summary>
        public event EventHandler<Exception> AccessTokenRevoked;

        public BaseServiceClient()
        {
            // A null timeout leaves HttpClient's default timeout of 100 seconds in place.
            _client = CreateClient(null);
            // The RFID address is read once here; a stored value that is not an absolute URI makes
            // the Uri constructor throw, so construction fails.
            _rfidClient = RestService.For<IRfidWebRefitClient>(new HttpClient { BaseAddress = new Uri(CrossSettings.Current.GetValueOrDefault(RfidServiceUrlKey, DefaultUrl)) }, _refitSettings);
        }

        /// <summary>
        /// Builds a new HttpClient and Refit client on every call and keeps neither; only the
        /// constructor and GetAllProductsCatalogue use it.
        /// </summary>
        IServiceRefitClient CreateClient(TimeSpan? timeout)
        {
            var httpClient = new HttpClient { BaseAddress = new Uri(CrossSettings.Current.GetValueOrDefault(ServiceUrlKey, DefaultUrl)) };
            // Only a given timeout overrides the HttpClient default; the constructor passes null.
            if (timeout.HasValue)
                httpClient.Timeout = timeout.Value;
            return RestService.For<IServiceRefitClient>(httpClient, _refitSettings);
        }

        /// <summary>
        /// Runs one call and turns its outcome into a status: no connection is NoInternet, a
        /// timeout TimeoutError, a 5xx InternalServerError, anything else UnexpectedError. A 401
        /// also raises AccessTokenRevoked.
        /// </summary>
        async Task<GeneralResponse<T>> Call<T>(Func<Task<T>> call)
        {
            // Status is not set on success, so it keeps whatever a new GeneralResponse starts
            // with, and Result holds the call's return value, null included.
            var response = new GeneralResponse<T>();
            try
            {
                response.Result = await call();
            }
            catch (ApiException e)
            {
                // For example, a 503 gives InternalServerError, while a 404 or 401 gives
                // UnexpectedError.
                response.Status = (int)e.StatusCode >= 500 ? GeneralResponseStatus.InternalServerError : GeneralResponseStatus.UnexpectedError;
                // Prefers the response body as the message and falls back to the exception text
                // when the body is empty.
                response.ErrorMessage = string.IsNullOrEmpty(e.Content) ? e.Message : e.Content;
                // A 401 is still reported as UnexpectedError; the event is raised in addition to
                // that status.
                if (e.StatusCode == HttpStatusCode.Unauthorized)
                    AccessTokenRevoked?.Invoke(this, e);
            }
            catch (Exception e)
            {
                // Refit wraps send failures (no connection, timeout) in ApiRequestException.
                var cause = e is ApiRequestException ? e.InnerException : e;
                // HttpClient signals its own timeout with TaskCanceledException, an
                // OperationCanceledException, so it maps to TimeoutError; an HttpRequestException,
                // such as a refused connection, maps to NoInternet.
                response.Status = cause is OperationCanceledException ? GeneralResponseStatus.TimeoutError
                    : cause is HttpRequestException ? GeneralResponseStatus.NoInternet : GeneralResponseStatus.UnexpectedError;
                // Takes the message of the outer exception, not of the unwrapped cause.
                response.ErrorMessage = e.Message;
            }
            return response;
        }

        public async Task<bool> AuthenticateAsync(string account, string userName, string password, int appCode, string version)
        {
            // The credentials are stored before the call, so the RFID account changes even when
            // this sign-in fails.
            _rfidCredentials = new RfidCredentials { Domain = account, Username = userName, Password = password };
            var response = await Call(() => _client.Authenticate(new Credentials { Domain = account, Login = userName, Password = password, OperatingSystem = appCode, Version = version }));
            // True only when the transport succeeded and the server answered with Code 0; a null
            // reply counts as a failure.
            return response.Status == GeneralResponseStatus.OK && response.Result?.Code == 0;
        }

        /// <summary>
        /// These two bypass Call, so network and HTTP errors reach the caller as exceptions, and a
        /// 401 does not raise AccessTokenRevoked.
        /// </summary>
        public Task<bool> CanDomainAuthBySso(string domainName) => _client.CanDomainAuthBySso(domainName);

        public Task<AuthSsoResponse> AuthenticateSsoAsync(SsoCredentials credentials) => _client.AuthenticateSso(credentials);

        /// <summary>
        /// Unwraps Rows from the page; a null reply gives a null Result with no error status.
        /// </summary>
        public Task<GeneralResponse<List<ProductModel>>> GetProductsAsync(SisotSearchRequest request) => Call(async () => (await _client.GetProducts(request))?.Rows);

        public Task<GeneralResponse<List<ProductModel>>> GetProductsByBarcodesAsync(GetContainersRequest request) => Call(async () => (await _client.GetRegistredContainersByBarcodes(request))?.Rows);

        public Task<GeneralResponse<List<Node>>> GetFoldersAsync() => Call(() => _client.GetFolders());

        public Task<GeneralResponse<List<Item>>> GetUsersLookupAsync() => Call(() => _client.GetUsersLookup());

        public Task<GeneralResponse<List<OwnersByFolder>>> GetListOfOwnersLimitedByFolder(List<int> folderIds) => Call(() => _client.GetListOfOwnersLimitedByFolder(folderIds));

        public Task<GeneralResponse<InventoryResult>> ProcessInventoryAsync(List<InvetoryItem> items) => Call(() => _client.ProcessInventory(items));

        public Task<GeneralResponse<List<Country>>> GetAllCountriesAsync() => Call(() => _client.GetAllCountries());

        public Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineProductsAsync() => Call(() => _client.GetQuarantineProducts());

        public Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineContainersByBarcodesAsync(GetContainersRequest request) => Call(() => _client.GetQuarantineProductsByBarcodes(request));

        public Task<GeneralResponse<UserSettings>> GetUserSettingsAsync() => Call(() => _client.GetUserSettings());

        public Task<GeneralResponse<DomainSettings>> GetDomainSettingsAsync() => Call(() => _client.GetDomainSettings());

        public Task<GeneralResponse<bool>> SaveUserSettingsAsync(UserSettings user) => Call(() => _client.SaveUserSettings(user));

        public Task<GeneralResponse<bool>> SaveDomainSettingsAsync(DomainSettings domain) => Call(() => _client.SaveDomainSettings(domain));

        public Task<GeneralResponse<bool>> CheckBarcodeExist(string barcode) => Call(() => _client.CheckBarcodeExist(barcode));

        public Task<GeneralResponse<VendorDocumentResponse>> GetVendorDocument(VendorDocumentRequest request) => Call(() => _client.GetVendorDocument(request));

        public Task<GeneralResponse<SynchronizationInfo>> GetSynchronizationInfo() => Call(() => _client.GetSynchronizationInfo());

        /// <summary>
        /// Unlike GetProductsAsync, this returns the whole ListResult rather than its Rows.
        /// </summary>
        public Task<GeneralResponse<ListResult<ProductModel>>> GetProductsByPageAsync(GetContainersByPageRequest request) => Call(() => _client.GetContainersByPage(request));

        public Task<GeneralResponse<ListResult<CatNumberAutoCompleteResponce>>> GetProductsByVendorBarcodeAutocompleteAsync(ProductsByVendorBarcodeRequest request) => Call(() => _client.GetProductsByVendorBarcodeAutocomplete(request));

        public Task<GeneralResponse<List<QuarantineProductModel>>> GetQuarantineProductsByPageAsync(GetContainersByPageRequest request) => Call(() => _client.GetQuarantineContainersByPage(request));

        public Task<GeneralResponse<int>> SaveQuarantineProduct(QuarantineProductModel request) => Call(() => _client.SaveQuarantineProduct(request));

        /// <summary>
        /// Builds a client for this call alone and reads ServiceUrlKey again, so a changed address
        /// is used here while other calls keep the one read at construction.
        /// </summary>
        public Task<GeneralResponse<ProductCatalogue>> GetAllProductsCatalogue(TimeSpan timeout) => Call(() => CreateClient(timeout).GetAllProductsCatalogue());

        public Task<GeneralResponse<GetContainerHistoryResponse>> GetContainerHistory(GetContainerHistoryRequest request) => Call(() => _client.GetContainerHistory(request));

        public Task<GeneralResponse<SearchDocumentsResponse>> SearchDocuments(SearchDocumentsRequest request) => Call(() => _client.SearchDocuments(request));

        public Task<GeneralResponse<GetVendorsListResponse>> GetVendors() => Call(() => _client.GetVendors());

        public Task<GeneralResponse<GetVendorsListResponse>> GetVendorsByName(string vendorName) => Call(() => _client.GetVendorsByName(vendorName));

        public Task<GeneralResponse<ProductCatalogue>> GetProductByCatNumberAutocomplete(string catNumber) => Call(() => _client.GetProductByCatNumberAutocomplete(catNumber));

        public Task<GeneralResponse<ProductCatalogue>> GetProductByCatNameAutocomplete(string catName) => Call(() => _client.GetProductByCatNameAutocomplete(catName));

        public Task<GeneralResponse<IEnumerable<NuclideDataModel>>> GetRadiationNuclideInformation() => Call(() => _client.GetRadiationNuclideInformation());

        public Task<GeneralResponse<AttachmentFileResponse>> SaveAttachmentFile(Stream stream) => Call(() => _client.SaveAttachmentFile(stream));

        public Task<GeneralResponse<bool>> SaveContainerPhotoAsync(Stream request) => Call(() => _client.SaveContainerPhotoAsync(request));

        public Task<GeneralResponse<List<ContainerThumbPhotoResponce>>> GetThumbContainerPhotosAsync(long containerId) => Call(() => _client.GetThumbContainerPhotosAsync(containerId));

        public Task<GeneralResponse<byte[]>> GetFullContainerPhotoAsync(int photoId) => Call(() => _client.GetFullContainerPhotoAsync(photoId));

        public Task<GeneralResponse<bool>> DeleteAttachmentFile(int documentId, bool withThumb) => Call(() => _client.DeleteAttachmentFile(documentId, withThumb));

        public Task<GeneralResponse<List<AutoCompleteData>>> SearchIngredients(SearchIngredientsRequest request) => Call(() => _client.SearchIngredients(request));

        public Task<GeneralResponse<List<GhsCode>>> GetGhsCodes() => Call(() => _client.GetGhsCodes());

        public Task<GeneralResponse<List<CredoSuggestion>>> SearchCredoSuggestions(SearchCredoSuggestionRequest request) => Call(() => _client.SearchCredoSuggestions(request));

        public Task<GeneralResponse<UgdData>> GetUgdByMaterialId(long materialId) => Call(() => _client.GetUgdByMaterialId(materialId));

        public Task<GeneralResponse<List<StocktakeServerContainer>>> GetStocktakeContainers(StocktakeRequest request) => Call(() => _client.GetStocktakeContainers(request));

        public Task<GeneralResponse<ReconciliationResponse>> UpdateReconciliationInventory(ReconciliationRequest request) => Call(() => _client.UpdateReconciliationInventory(request));

        public Task<GeneralResponse<bool>> IsFolderInStocktake(int folderId) => Call(() => _client.IsFolderInStocktake(folderId));

        public Task<GeneralResponse<string>> GenerateBarcodeAutomatically() => Call(() => _client.GenerateBarcodeAutomatically());

        /// <summary>
        /// Signs in to the RFID service with the account of the last AuthenticateAsync.
        /// </summary>
        public Task<GeneralResponse<bool>> AuthenticateForRfid() => AuthenticateForRfid(_rfidCredentials.Domain, _rfidCredentials.Username, _rfidCredentials.Password);

        /// <summary>
        /// A reply with no token gives Result false under a success status; transport and HTTP
        /// failures come back through Call.
        /// </summary>
        public Task<GeneralResponse<bool>> AuthenticateForRfid(string domain, string username, string password) => Call(async () =>
        {
            // The token is static, so this sign-in replaces the one that any other instance set.
            _rfidToken = (await _rfidClient.AuthenticateAsync(new RfidCredentials { Domain = domain, Username = username, Password = password }))?.Token;
            return !string.IsNullOrEmpty(_rfidToken);
        });

        /// <summary>
        /// Sends the current static token unchanged; before any successful RFID sign-in it is null
        /// or empty, and the server's answer then comes back through Call.
        /// </summary>
        public Task<GeneralResponse<bool>> SendRfidTag(string tag) => Call(() => _rfidClient.SendRfidTag(_rfidToken, new RfidSendTag { Message = tag }));
    }
}
