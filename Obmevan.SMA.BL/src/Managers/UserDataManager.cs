/*
 * Downloads a user's working data from the remote service, reshapes it and stores it in local
 * storage, then answers folder, owner, catalogue and barcode queries from either the service or
 * that stored copy. LoadAllData is the full sync: it reads sync limits first, then folders,
 * owners, countries, settings, catalogue, nuclides and GHS codes one after another, then fetches
 * registered and quarantine containers in parallel and saves everything as one InitData. The
 * settings loaders write into the static ApplicationSettings and AppContext, and the container
 * loaders later read UseUniqueBarcodes from there, so the order of these calls matters. Save
 * failures caused by a missing column rebuild the database and retry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.BL.Helpers;
using Obmevan.SMA.BL.Managers.AnalyticsEvents;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Helpers;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Converters;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Entities.AnalyticsEvents;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Materials;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Enums;
using Obmevan.SMA.Services.Responses;
using IR.XF.Standard.Framework.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SMA.BL.Managers
{
    public class UserDataManager : IUserDataManager
    {
        /// <summary>
        /// Local database façade; every read and write of stored folders, containers, owners and
        /// catalogue data goes through it.
        /// </summary>
        private readonly ILocalStorage _localStorage;
        /// <summary>
        /// Remote API client used for sync info, lookups, settings, barcode checks and catalogue
        /// search.
        /// </summary>
        private readonly IServiceClient _serviceClient;
        private readonly ILogging _logger;
        /// <summary>
        /// Resolved from the Xamarin.Forms DependencyService in the constructor rather than passed
        /// in like the other dependencies.
        /// </summary>
        private readonly Obmevan.SMA.Core.Interfaces.AnalyticsEvents.IEventsSender _eventsSender;

        public static Action<string> ShowAlert;

        public UserDataManager(ILocalStorage localStorage, IServiceClient serviceClient, ILogging logger)
        {
            _localStorage = localStorage;
            _serviceClient = serviceClient;
            _logger = logger;
            _eventsSender = DependencyService.Get<Core.Interfaces.AnalyticsEvents.IEventsSender>();
        }

        private void LogSmth(string message)
        {

        }

        /// <summary>
        /// Answers from local storage only, so it reflects the last saved sync, not the server.
        /// </summary>
        public bool AreInventoryItemsExist => _localStorage.CheckInventoryItemsExist();

        public bool AreAnyProductExist => _localStorage.CheckAnyProductExist();

        public void ClearInventoryItems()
        {
            _localStorage.ClearInventoryItemModels();
        }

        public void SynchronizeContainers()
        {
        }

        /// <summary>
        /// Returns whatever Result the service response carries, without checking its status.
        /// </summary>
        public async Task<string> GenerateBarcodeAutomatically()
        {
            var barcodeResponse = await _serviceClient.GenerateBarcodeAutomatically();
            return barcodeResponse.Result;
        }

        /// <summary>
        /// Runs a full sync and returns whether it was saved plus the number of registered and
        /// quarantine containers fetched; on an early failure the count is 0.
        /// </summary>
        public async Task<(bool, int)> LoadAllData(bool isNeedSendEvent = true)
        {
            _ = Connectivity.NetworkAccess;
            var stopwatch = Stopwatch.StartNew();

            // Sync info supplies the thread budget and page sizes for the container downloads, so
            // nothing else is fetched if it is missing.
            var synchInfoResult = await _serviceClient.GetSynchronizationInfo();
            if (synchInfoResult.Status != GeneralResponseStatus.OK || synchInfoResult.Result == null)
                return (false, 0);

            // Integer division splits the thread budget, with any odd thread going to quarantine:
            // a budget of 5 gives 2 registered threads and 3 quarantine threads.
            var threadsToRegContainers = synchInfoResult.Result.MaxParallelThreadsCount / 2;
            var threadsToQuarantineContainers = synchInfoResult.Result.MaxParallelThreadsCount - threadsToRegContainers;

            var listOfNodes = await LoadAllFoldersAsync();
            var listOfUsers = await LoadUsersLookupAsync();
            // If the folder download failed, LoadAllOwnersByGolderId returns null and the sync
            // fails at the null checks below.
            var listOfOwnersByFolderId = await LoadAllOwnersByGolderId(listOfNodes);
            var listOfCountries = await LoadAllCountriesAsync();
            // Both settings loads must finish before the container downloads start, because
            // LoadDomainSettingsAsync sets ApplicationSettings.UseUniqueBarcodes, which decides
            // whether containers are regrouped by folder and barcode.
            var userSettings = await LoadUserSettingsAsync();
            var domainSettings = await LoadDomainSettingsAsync();
            var catalogue = await GetProductsCatalogueAsync();
            var nuclides = await GetAllNuclides();
            var ghsCodes = await GetAllGhsCodes();

            // Task.Run moves the two container downloads off the calling context so they run
            // concurrently; each returns its own list.
            var getAllProducts = Task.Run(() => LoadAllProductsAsync(threadsToRegContainers, synchInfoResult.Result.MaxRegisteredProductsCount, synchInfoResult.Result.RegistredProductsCount));
            var getQuarantineProducts = Task.Run(() => LoadQuarantineProductsAsync(threadsToQuarantineContainers, synchInfoResult.Result.MaxQuarantineContainersCount, synchInfoResult.Result.QuarantineContainersCount));

            await Task.WhenAll(new List<Task>
            {
                getAllProducts,
                getQuarantineProducts
            });
            stopwatch.Stop();
            var timeOfSend = stopwatch.ElapsedMilliseconds;
            // Counts fetched containers before the null checks below, so the figure also feeds the
            // analytics event when the sync later fails.
            var containersSendAll = getAllProducts.Result.Count + getQuarantineProducts.Result.Count;

            if (isNeedSendEvent)
            {
                // The analytics event is sent before the result checks, so it records the timing
                // of failed syncs too.
                _eventsSender.SendEvent(AnalyticsEventsEnum.TimeOfContainersSynchronization,
                    new Dictionary<string, string>
                    {
                        {"time", (stopwatch.Elapsed.TotalSeconds).ToString().Replace(',', '.') },
                        {"container_count", containersSendAll.ToString()}
                    }
                );
            }

            // Nuclides, GHS codes and owners-by-folder are not part of this check, so a null from
            // any of them does not stop the save.
            if (listOfNodes == null || getAllProducts.Result == null || listOfUsers == null || listOfCountries == null ||
                getQuarantineProducts.Result == null || userSettings == null || domainSettings == null ||
                catalogue == null)
                return (false, 0);

            var initData = new InitData
            {
                DomainSettings = domainSettings,
                UserSettings = userSettings,
                Owners = listOfUsers,
                OwnersByFolder = listOfOwnersByFolderId,
                Folders = listOfNodes,
                Countries = listOfCountries,
                Catalogue = catalogue,
                RegistredContainers = getAllProducts.Result,
                UnregistredContainers = getQuarantineProducts.Result,
                Nuclides = nuclides,
                GhsCodes = ghsCodes,
            };
            var result = await SaveInitialData(initData);

            return (result, containersSendAll);
        }

        /// <summary>
        /// Saves the snapshot and returns true on success; counter tracks how many database
        /// rebuilds have been attempted in this chain of recursive calls.
        /// </summary>
        private async Task<bool> SaveInitialData(InitData initData, int counter = 0)
        {
            try
            {
                _localStorage.SaveInitData(initData);
            }
            catch (Exception ex)
            {
                // A "has no column" error is taken to mean the stored schema does not match the
                // current model; with counter at 0, 1 and 2 the database is dropped and recreated,
                // so at most four save attempts are made before the error is logged.
                if (ex.Message.ToLower().Contains("has no column") && counter < 3)
                {
                    // The database is dropped before it is recreated, so any locally stored data
                    // not in initData is lost.
                    _localStorage.EliminateDatabase();
                    _localStorage.RecreateDatabase();

                    // Pre-increment passes the raised count into the retry, which is what stops
                    // the recursion after three rebuilds.
                    return await SaveInitialData(initData, ++counter);
                }
                await _logger.LogAsync("SynchProcessIssue! Issue is : " + ex.Message + " \n\n Stacktrace is: " + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the list shown for a folder: an optional ".." entry followed by the stored child
        /// folders, and records the folder as the current one.
        /// </summary>
        public List<RootNodeListItem> GetFolderContent(int folderId)
        {
            var result = new List<RootNodeListItem>();
            switch (folderId)
            {
                // Folder ids 0 and 866673 get no ".." entry; every other id starts the list with
                // an entry whose Id is -1.
                case 0:
                    break;
                case 866673:
                    break;
                default:
                    result.Add(new RootNodeListItem { Id = -1, Name = ".." });
                    break;
            }

            // Only child folders are added here, each flagged IsContainer false.
            var content = _localStorage.GetFolderContent(folderId);
            if (content.HasAny())
            {
                foreach (var node in content)
                {
                    result.Add(new RootNodeListItem
                    {
                        Id = node.Id,
                        ParentId = node.ParentId,
                        Name = node.Title,
                        IsContainer = false,
                        SisotFolderType = node.SisotFolderType,
                        DefaultOwnerId = node.DefaultOwnerId
                    });
                }
            }

            // Side effect: opening a folder updates the app-wide current folder id, even when it
            // has no content.
            ApplicationSettings.CurrentFolderId = folderId;
            return result;
        }

        public List<Owner> GetAllOwners()
        {
            return _localStorage.GetOwners();
        }

        /// <summary>
        /// Chooses the catalogue source by mode: the service when online, local storage in
        /// OfflineNormal, and an empty catalogue for any other mode.
        /// </summary>
        public async Task<ProductCatalogue> SearchProducts(string searchValue, string searchType, UserModeEnum mode)
        {
            var request = new SearchRequest
            {
                SearchExpressionName = searchValue,
                SearchFieldName = searchType
            };
            switch (mode)
            {
                case UserModeEnum.Online:
                    return await SearchCatalogueOnline(request);
                case UserModeEnum.OfflineNormal:
                    return await SearchCatalogueOffline(request);
                default:
                    return new ProductCatalogue
                    {
                        Products = new List<ProductCatalogueItem>()
                    };
            }
        }

        /// <summary>
        /// Returns null when the answer is unknown, either because the app is in OfflineNormal mode
        /// or because the service call did not return OK; true or false come only from the server.
        /// </summary>
        public async Task<bool?> CheckBarcodeExist(string barcode, UserModeEnum mode)
        {
            if (mode == UserModeEnum.OfflineNormal)
                return null;

            var response = await _serviceClient.CheckBarcodeExist(barcode);
            if (response.Status != GeneralResponseStatus.OK)
                return null;
            return response.Result;
        }

        public async Task<int> SaveQuarantineProduct(QuarantineProductModel model)
        {
            var response = await _serviceClient.SaveQuarantineProduct(model);
            // Yields 0 when either the response or its Result is null; otherwise the id returned
            // by the service.
            return response?.Result ?? 0;
        }

        /// <summary>
        /// Refreshes only the container tables: the same parallel download as LoadAllData, without
        /// re-reading settings, so the regrouping depends on whatever UseUniqueBarcodes value is
        /// already in ApplicationSettings.
        /// </summary>
        public async Task<bool> LoadAllContainers()
        {
            var synchInfoResult = await _serviceClient.GetSynchronizationInfo();
            if (synchInfoResult.Status != GeneralResponseStatus.OK || synchInfoResult.Result == null)
                return false;

            var threadsToRegContainers = synchInfoResult.Result.MaxParallelThreadsCount / 2;
            var threadsToQuarantineContainers = synchInfoResult.Result.MaxParallelThreadsCount - threadsToRegContainers;

            var getAllProducts = Task.Run(() => LoadAllProductsAsync(threadsToRegContainers, synchInfoResult.Result.MaxRegisteredProductsCount, synchInfoResult.Result.RegistredProductsCount));
            var getQuarantineProducts = Task.Run(() => LoadQuarantineProductsAsync(threadsToQuarantineContainers, synchInfoResult.Result.MaxQuarantineContainersCount, synchInfoResult.Result.QuarantineContainersCount));

            await Task.WhenAll(new List<Task> { getAllProducts, getQuarantineProducts });

            if (getAllProducts.Result == null || getQuarantineProducts.Result == null)
                return false;

            var initData = new InitData
            {
                RegistredContainers = getAllProducts.Result,
                UnregistredContainers = getQuarantineProducts.Result
            };

            // Uses SaveAllContainers, not SaveInitData, so other stored data is kept and there is
            // no schema-rebuild retry.
            _localStorage.SaveAllContainers(initData);

            return true;
        }

        /// <summary>
        /// Saves a fixed minimal snapshot with one owner, one folder, one country and no
        /// containers, through the same save path as a real sync, and always reports a container
        /// count of 0.
        /// </summary>
        public async Task<(bool, int)> LoadAllDataFake()
        {
            var initData = new InitData
            {
                DomainSettings = new DomainSettings(),
                UserSettings = new UserSettings
                {
                    BarcodeInputType = BarcodeInputType.UserInput,
                    CountryId = 86,
                    LanguageId = 300470,
                    TimeZoneId = null
                },
                Owners = new List<Item>
                {
                    new Item {Id = 1, Name = "Administrator" }
                },
                Folders = new List<Node>
                {
                    new Node
                    {
                        Id = 1,
                        Title = "testFolder"
                    }
                },
                Countries = new List<Country>
                {
                    new Country { Id = 86, Name = "Australia" }
                },
                Catalogue = new ProductCatalogue { Products = new List<ProductCatalogueItem>() },
                RegistredContainers = new List<ProductModel>(),
                UnregistredContainers = new List<QuarantineProductModel>(),
                Nuclides = new List<NuclideDataModel>(),
                GhsCodes = new List<GhsCode>(),
            };

            var result = await SaveInitialData(initData);

            return (result, 0);
        }

        /// <summary>
        /// Finds the container's folder in the registered table, then the quarantine table, and
        /// allows deletion only when that folder exists locally with Permission equal to 3.
        /// </summary>
        public async Task<bool> IsContainerDeleteAllowed(long containerId)
        {
            int? folderId = 0;

            var container = _localStorage.GetContainerById(containerId);
            if (container != null)
                folderId = container.FolderId;

            // Checked second, so if the id exists in both tables the quarantine container's folder
            // is the one used.
            var quarantineContainer = _localStorage.GetQuarantineContainerById(containerId);
            if (quarantineContainer != null)
                folderId = quarantineContainer.FolderId;

            // A null or zero folder id falls through to false.
            if (folderId > 0)
            {
                var folder = _localStorage.GetFolderById(folderId.Value);
                return await Task.FromResult(folder != null && folder.Permission == 3);
            }

            return await Task.FromResult(false);
        }

        private async Task<ProductCatalogue> SearchCatalogueOnline(SearchRequest request)
        {
            // Starts as NoData so that a search field other than "name" or "number" is logged and
            // returns an empty catalogue.
            var responseModel = new GeneralResponse<ProductCatalogue>{ Status = GeneralResponseStatus.NoData };
            switch (request.SearchFieldName)
            {
                case "name":
                    responseModel = await _serviceClient.GetProductByCatNameAutocomplete(request.SearchExpressionName);
                    break;
                case "number":
                    responseModel = await _serviceClient.GetProductByCatNumberAutocomplete(request.SearchExpressionName);
                    break;
            }
            // On a non-OK response the caller gets an empty catalogue instead of null, so search
            // results can always be enumerated.
            if(responseModel.Status != GeneralResponseStatus.OK)
            {
                await _logger.LogAsync($"SearchCatalogueOnline error. Search type: {request.SearchFieldName}. Status: {responseModel.Status}");
                return new ProductCatalogue { Products = new List<ProductCatalogueItem>() };
            }

            return responseModel.Result;
        }

        private Task<ProductCatalogue> SearchCatalogueOffline(SearchRequest request)
        {
            // Runs the local query on a worker thread so the caller can await it like the online
            // search.
            return Task.Run(() =>
            {
                return _localStorage.GetCatalogueResponseInOfflineMode(
                    request.SearchExpressionName,
                    request.SearchFieldName);
            });
        }

        /// <summary>
        /// Copies the domain settings into the static ApplicationSettings and AppContext before
        /// returning them; returns null when the response is not OK.
        /// </summary>
        private async Task<DomainSettings> LoadDomainSettingsAsync()
        {
            var responseSettings = await _serviceClient.GetDomainSettingsAsync();
            if (responseSettings.Status == GeneralResponseStatus.OK)
            {
                ApplicationSettings.IsDomainContainerTypes = responseSettings.Result.IsDomainContainerTypes;
                ApplicationSettings.UseUniqueBarcodes = responseSettings.Result.UseUniqueBarcodes;
                ApplicationSettings.VendorBarcodesSource = (int)responseSettings.Result.VendorBarcodesSource;
                ApplicationSettings.IsMultipleScanEnabled = responseSettings.Result.IsMultipleScanEnabled;
                ApplicationSettings.ScanditLicenseKey = responseSettings.Result.ScanditLicenseKey;
                ApplicationSettings.IsBarcodeValidateEnabled = responseSettings.Result.IsBarcodeValidateEnabled;
                // Missing length limits fall back to 0 for the minimum and 100 for the maximum.
                ApplicationSettings.BarcodeValidateMinLength = responseSettings.Result.BarcodeValidateMinLength ?? 0;
                ApplicationSettings.BarcodeValidateMaxLength = responseSettings.Result.BarcodeValidateMaxLength ?? 100;
                AppContext.IsUnicBarcodeModeActive = responseSettings.Result.UseUniqueBarcodes;
                return responseSettings.Result;
            }

            return null;
        }

        /// <summary>
        /// Downloads quarantine products in pages and, when unique barcodes are off, splits each
        /// product into one entry per folder and barcode pair.
        /// </summary>
        private async Task<List<QuarantineProductModel>> LoadQuarantineProductsAsync(int maxThreadsCount, int maxPageSize, int itemsCount)
        {
            var result = await SynchHelper.ReadUnregistredProductsAndContainers(maxThreadsCount, maxPageSize, itemsCount);

            if (!ApplicationSettings.UseUniqueBarcodes)
            {
                var newResult = new List<QuarantineProductModel>();
                foreach (var product in result)
                {
                    // Example: a product with five containers, two with barcode A and one with B
                    // in folder 10 and two with A in folder 20, becomes three entries: (10, A)
                    // with quantity 2, (10, B) with quantity 1 and (20, A) with quantity 2.
                    var subGroupByFolderId = product.Containers.GroupBy(u => u.FolderId).Select(grp => grp.ToList()).ToList();
                    foreach (var folderList in subGroupByFolderId)
                    {
                        var subgroups = folderList.GroupBy(u => u.Barcode).Select(grp => grp.ToList()).ToList();
                        var subgroupsCount = subgroups.Count;
                        // Counts the product's containers across all folders, so in the example
                        // above each of the three entries gets QuantityFromServer 5.
                        var containersQuantity = product.Containers.Count();

                        foreach (var containerList in subgroups)
                        {
                            // Each entry is a clone of the product carrying a single
                            // representative container; the group size goes into Quantity and
                            // InitialContainerQuantity.
                            var newOrigContainer = product.Clone();
                            
                            // The representative is the first container in the group with a
                            // non-blank Rfid, or the group's first container if none has one.
                            var proto = containerList.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Rfid));

                            // A null folder id becomes 0 on the entry.
                            newOrigContainer.FolderId = containerList[0].FolderId.GetValueOrDefault();
                            newOrigContainer.Containers = new List<QuarantineContainerModel> { proto ?? containerList[0] };
                            newOrigContainer.Quantity = containerList.Count;
                            newOrigContainer.InitialContainerQuantity = containerList.Count;
                            newOrigContainer.QuantityFromServer = containersQuantity;
                            newResult.Add(newOrigContainer);
                        }
                    }
                }
                result = new List<QuarantineProductModel>(newResult);
            }

            foreach (var res in result)
            {
                // PartNumber takes the barcode of the first remaining container, or null if the
                // entry has no containers.
                res.PartNumber = res.Containers.FirstOrDefault()?.Barcode;
            }

            if (result != null)
                return result;
            return null;
        }

        /// <summary>
        /// Copies the input type, time zone, country and language into ApplicationSettings; missing
        /// country or language ids are stored as 0.
        /// </summary>
        private async Task<UserSettings> LoadUserSettingsAsync()
        {
            var responseSettings = await _serviceClient.GetUserSettingsAsync();
            if (responseSettings.Status == GeneralResponseStatus.OK)
            {
                // Only the Camera input type turns on the camera-default flag; any other value
                // turns it off.
                ApplicationSettings.IsCameraDefaultInputType = responseSettings.Result.BarcodeInputType == BarcodeInputType.Camera;
                ApplicationSettings.TimeZoneId = responseSettings.Result.TimeZoneId;
                ApplicationSettings.CountryId = responseSettings.Result.CountryId.GetValueOrDefault();
                ApplicationSettings.LanguageId = responseSettings.Result.LanguageId.GetValueOrDefault();
                return responseSettings.Result;
            }

            return null;
        }

        private async Task<List<Country>> LoadAllCountriesAsync()
        {
            var responseCountries = await _serviceClient.GetAllCountriesAsync();
            if (responseCountries.Status == GeneralResponseStatus.OK)
            {
                return responseCountries.Result;
            }

            return null;
        }

        private async Task<List<Item>> LoadUsersLookupAsync()
        {
            var responseUsers = await _serviceClient.GetUsersLookupAsync();
            if (responseUsers.Status == GeneralResponseStatus.OK)
            {
                return responseUsers.Result;
            }

            return null;
        }

        /// <summary>
        /// Requests owners for every downloaded folder id in one service call; returns null when
        /// the folder list is null or the response is not OK.
        /// </summary>
        private async Task<List<OwnersByFolder>> LoadAllOwnersByGolderId(List<Node> listOfNodes)
        {
            if (listOfNodes == null)
                return null;

            var folderIds = new List<int>();
            foreach (var node in listOfNodes)
            {
                folderIds.Add(node.Id);
            }
            var responseData = await _serviceClient.GetListOfOwnersLimitedByFolder(folderIds);
            if (responseData.Status == GeneralResponseStatus.OK)
            {
                return responseData.Result;
            }

            return null;
        }

        /// <summary>
        /// Same download and folder-plus-barcode regrouping as LoadQuarantineProductsAsync, applied
        /// to registered products and ContainerModel containers.
        /// </summary>
        private async Task<List<ProductModel>> LoadAllProductsAsync(int maxThreadsCount, int maxPageSize, int itemsCount)
        {
            var result = await SynchHelper.ReadRegistredProductsAndContainers(maxThreadsCount, maxPageSize, itemsCount);

            // When unique barcodes are on, the downloaded products are kept as they are and only
            // PartNumber is set.
            if (!ApplicationSettings.UseUniqueBarcodes)
            {
                var newResult = new List<ProductModel>();
                foreach (var product in result)
                {
                    var subGroupByFolderId = product.Containers.GroupBy(u => u.FolderId).Select(grp => grp.ToList()).ToList();
                    foreach (var folderList in subGroupByFolderId)
                    {
                        var subgroups = folderList.GroupBy(u => u.Barcode).Select(grp => grp.ToList()).ToList();
                        var subgroupsCount = subgroups.Count;
                        // Product-wide container count, so every entry split from one product
                        // carries the same QuantityFromServer.
                        var containersQuantity = product.Containers.Count();

                        foreach (var containerList in subgroups)
                        {
                            var newOrigContainer = product.Clone();

                            var proto = containerList.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Rfid));

                            newOrigContainer.FolderId = containerList[0].FolderId.GetValueOrDefault();
                            // Only the representative container is kept; the rest of the group is
                            // reflected in Quantity only.
                            newOrigContainer.Containers = new List<ContainerModel> {proto ?? containerList[0]};
                            newOrigContainer.Quantity = containerList.Count;
                            newOrigContainer.InitialContainerQuantity = containerList.Count;
                            newOrigContainer.QuantityFromServer = containersQuantity;
                            newResult.Add(newOrigContainer);
                        }
                    }
                }
                result = new List<ProductModel>(newResult);
            }

            foreach (var res in result)
            {
                res.PartNumber = res.Containers.FirstOrDefault()?.Barcode;
            }

            if (result != null)
                return result;
            return null;
        }

        private async Task<List<Node>> LoadAllFoldersAsync()
        {
            var responseFolders = await _serviceClient.GetFoldersAsync();
            if (responseFolders.Status == GeneralResponseStatus.OK)
            {
                return responseFolders.Result;
            }

            return null;
        }

        private async Task<ProductCatalogue> GetProductsCatalogueAsync()
        {
            // Passes a 30-minute TimeSpan to the catalogue call, and returns null unless the
            // response is OK.
            var responseCatalogue = await _serviceClient.GetAllProductsCatalogue(TimeSpan.FromMinutes(30));
            if (responseCatalogue.Status == GeneralResponseStatus.OK)
            {
                return responseCatalogue.Result;
            }

            return null;
        }

        private async Task<List<NuclideDataModel>> GetAllNuclides()
        {
            var responseNuclides = await _serviceClient.GetRadiationNuclideInformation();
            // Requires both an OK status and a non-null result, then copies the result into a new
            // list.
            if (responseNuclides.Status == GeneralResponseStatus.OK && responseNuclides.Result != null)
            {
                return responseNuclides.Result.ToList();
            }

            return null;
        }

        private async Task<List<GhsCode>> GetAllGhsCodes()
        {
            // Same rule as the nuclide loader: null unless the status is OK and a result is
            // present.
            var responseGhsCodes = await _serviceClient.GetGhsCodes();
            if (responseGhsCodes.Status == GeneralResponseStatus.OK && responseGhsCodes.Result != null)
            {
                return responseGhsCodes.Result.ToList();
            }

            return null;
        }
    }
}
