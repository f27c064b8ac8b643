/*
 * Downloads chemical safety documents, vendor documents and risk assessment reports for offline
 * use, and removes them from the local cache again. Batch downloads split their input into
 * numberOfThreads + 1 groups, start one task per group with its index as the web client slot, wait
 * for all of them, then run redownload passes over whatever the downloader reports as missed.
 * Cache keys come from BuildFileName, which prefixes the current AppContext.Mode. Because of that
 * prefix, the clear-all paths switch AppContext.Mode through five modes, and
 * RemoveAllCachedDocuments finally sets it to Default. OnDocumentDownloaded links the shared
 * downloader to local storage by recording each saved file name.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database;
using Newtonsoft.Json;
using Obmevan.SmartSuite.Core.Entities.Documents;
using System.IO;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;

namespace Obmevan.SmartSuite.BL.Managers
{
    public class DownloadAllDocumentsManager : IDownloadAllDocumentsManager
    {
        /// <summary>
        /// Number of redownload passes run after a batch download, and the retry limit for risk
        /// reports.
        /// </summary>
        private const int RedownloadCircles = 3;

        private readonly ILocalStorage _localStorage;
        private readonly ISettingsManager _settingsManager;
        private readonly IChemicalManager _chemicalManager;
        private readonly IRiskAssessmentManager _raManager;
        /// <summary>
        /// Resolved through the Xamarin.Forms DependencyService rather than the constructor, so it
        /// is the platform's downloader instance.
        /// </summary>
        private readonly IDocumentDownloader _documentDownloader = DependencyService.Get<IDocumentDownloader>();

        /// <summary>
        /// Number of web clients initialised for batch downloads; the work is split into this count
        /// plus one groups.
        /// </summary>
        private int numberOfThreads = 3;


        public DownloadAllDocumentsManager(ILocalStorage localStorage, ISettingsManager settingsManager, IChemicalManager chemicalManager, IRiskAssessmentManager raManager)
        {
            _localStorage = localStorage;
            _settingsManager = settingsManager;
            _chemicalManager = chemicalManager;
            _raManager = raManager;
        }

        /// <summary>
        /// restrictedKey is the value stored for a document that could not be fetched, so
        /// IsDocumentCantBeDisplayedDyeToStatus can recognise it later. When the flag is true,
        /// documents already recorded in local storage are skipped. A null list does nothing.
        /// </summary>
        public async Task DownloadDocumentsForAllChemicals(List<Material> listOfMaterials, string restrictedKey, bool isDownloadedDocumentsShouldBeSaved = false)
        {
            if (listOfMaterials != null)
            {
                /*
                 * Because this app function may download a lot of chemicals' documents (depends of unic
                 * materialID in Favorites, SDS lib, as well as barcodes), some chemical may appear more 
                 * then one time. That is why it's
                 * important to avoid repeating of intersections, because they only slow down downloading 
                 * process and can create some other problems, including AV_Exceptions.
                 */

                ResetDownloaderEventHandlers();

                // Keeps the first Material for each MaterialId and drops later duplicates,
                // preserving input order.
                var cleanedList = listOfMaterials.GroupBy(x => x.MaterialId).Select(x => x.First()).ToList();

                var listOfMaterialLists = new List<List<Material>>();


                // Group size for a contiguous split. For example, 10 materials give 10 / 3 + 1 =
                // 4, so the groups hold 4, 4, 2 and 0 materials.
                int numberOfStepAtTask = cleanedList.Count / numberOfThreads + 1;
                _documentDownloader.InitializeWebClients(numberOfThreads);

                for (int i = 0; i < numberOfThreads + 1; i++)
                {
                    listOfMaterialLists.Add(new List<Material>());
                }

                int step = 0, externalCounter = 0;
                for (int i = 0; i < cleanedList.Count; i++)
                {
                    // Fills one group until it reaches numberOfStepAtTask items, then moves on to
                    // the next group.
                    listOfMaterialLists[externalCounter].Add(cleanedList[i]);

                    step++;

                    if (step == numberOfStepAtTask)
                    {
                        externalCounter++;
                        step = 0;
                    }
                }

                Task[] allTasks = new Task[numberOfThreads + 1];


                for (int i = 0; i < numberOfThreads + 1; i++)
                {
                    // StartNew returns a Task<Task>, and awaiting it yields the inner ActualTask
                    // once the delegate has returned it. The delegate reads i before the loop
                    // advances, while the groups' downloads go on running side by side.
                    allTasks[i] = await Task.Factory.StartNew(() => ActualTask(listOfMaterialLists[i], i));
                }

                // Waits until every group task has finished before the redownload passes read the
                // downloader's missed list.
                await Task.Factory.ContinueWhenAll(allTasks, (i) =>
                {
                    Console.WriteLine("Documents downloaded1");
                });



                // Runs three passes one after another; each pass retries whatever the downloader
                // still lists as not downloaded at that moment.
                for (int circle = 0; circle < RedownloadCircles; circle++)
                {
                    // method to redownload documents is "Redownload in case something isn't downloaded"
                    await IsRedownloadShouldBePerformed(circle);
                }

                // Handles one group in sequence, passing indexOfGroup on so the downloader uses
                // that group's client.
                async Task ActualTask(List<Material> currentList, int indexOfGroup)
                {
                    for (int i = 0; i < currentList.Count; i++)
                    {
                        var foldersList = await _chemicalManager.GetFoldersByMaterialIdAsync(currentList[i].MaterialId);

                        // GetAllUrlAndNames only ever looks at the first folder in foldersList.
                        var urlsAndNames = await GetAllUrlAndNames(foldersList, currentList[i].MaterialId, restrictedKey, isDownloadedDocumentsShouldBeSaved);

                        // A null first URL means the document was restricted, unavailable, or
                        // already saved, so there is nothing to fetch.
                        if (urlsAndNames.Item1[0] != null)
                        {
                            await _documentDownloader.DownloadAllDocumentsByUrl(urlsAndNames, indexOfGroup);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Downloads a single material's document on one client and always skips a document already
        /// recorded in storage. It attaches OnDocumentDownloaded itself, so it can be called
        /// outside a batch.
        /// </summary>
        public async Task DownloadAllDocumentsForChemicalMaterial(List<Folder> foldersList, long materialId, string restrictedKey, int indexOfGroup = 0)
        {
            _documentDownloader.ClearDocumentDownloadEventInvocationList(1);
            _documentDownloader.DocumentDownloaded += OnDocumentDownloaded;

            _documentDownloader.InitializeWebClients(1);

            var urlsAndNames = await GetAllUrlAndNames(foldersList, materialId, restrictedKey, true);
            if (urlsAndNames.Item1[0] != null)
            {
                await _documentDownloader.DownloadAllDocumentsByUrl(urlsAndNames, indexOfGroup);
            }
        }

        /// <summary>
        /// Returns one-element arrays holding the URL and the storage name of the matching document
        /// from foldersList[0]. Both elements stay null when nothing should be downloaded. The
        /// document is chosen by the SDS settings for country, language and format.
        /// </summary>
        private async Task<Tuple<string[], string[]>> GetAllUrlAndNames(List<Folder> foldersList, long materialId, string restrictedKey, bool isDownloadedDocumentsShouldBeSaved)
        {
            var arrayOfUrls = new string[1];
            var arrayOfNames = new string[1];

            var msdsSettings = await _settingsManager.GetSdsSettingsAsync();

            for (int i = 0; i < 1; i++)
            {
                long materialsFolderId = foldersList[i].FolderId;

                var searchedDocuments = await _chemicalManager.GetCorrectDocumentAsync(materialId, materialsFolderId, msdsSettings.Country.Id, msdsSettings.Language.Id, msdsSettings.MsdsFormat.Id, false, true);


                if (searchedDocuments != null)
                {
                    // A response with no document is recorded as the restricted marker under a key
                    // that includes the folder id.
                    if (searchedDocuments.Item1 == null)
                    {
                        // means that this document either was restricted or we don't have internet. Either way we need 
                        // to remember it in our local storage

                        await _localStorage.SaveDocumentNameAsync(BuildFileName(materialId, materialsFolderId, ""), restrictedKey, ApplicationSettings.UserUILanguageId);
                    }
                    else
                    {
                        // The download name leaves out the folder, e.g. mode Routine and material
                        // 42 give "Routine_42".
                        string docName = BuildFileName(materialId, -1, "");

                        if (!isDownloadedDocumentsShouldBeSaved || !await CheckIsFileDownloaded(docName))
                        {
                            arrayOfUrls[i] = searchedDocuments.Item1 != null ? searchedDocuments.Item1.ExternalUrl : "";
                            arrayOfNames[i] = docName;
                        }
                    }
                }
            }

            return new Tuple<string[], string[]>(arrayOfUrls, arrayOfNames);
        }

        /// <summary>
        /// Deletes each material's recorded document entry, then asks the downloader to delete the
        /// collected file paths in a single call. With clearAllCache, the entries of all five modes
        /// are removed, and AppContext.Mode is left at the last mode set.
        /// </summary>
        public async Task RemoveGMEDocksFromLocalStorage(List<long> listOfMaterialIds, bool clearAllCache = false)
        {
            // Shared by every InternalTask run, so the paths from all modes are removed together
            // at the end.
            List<string> listOfDockNames = new List<string>();

            async Task InternalTask()
            {
                for (int i = 0; i < listOfMaterialIds.Count; i++)
                {
                    // The key depends on AppContext.Mode, which is why the clear-all loop changes
                    // the mode before each run.
                    string dockName = BuildFileName(listOfMaterialIds[i]);
                    string filePath;

                    // An empty or missing recorded path means no document was saved for this
                    // material in this mode and language.
                    if (!string.IsNullOrEmpty(filePath = await _localStorage.GetDocumentName(dockName, ApplicationSettings.UserUILanguageId)))
                    {
                        listOfDockNames.Add(filePath);
                        // Removes the stored entry, whose key is the document name joined to the
                        // UI language id with a slash.
                        await _localStorage.RemoveObjectFomLocalStorageByKey(dockName + "/" + ApplicationSettings.UserUILanguageId);
                    }
                }
            }

            if (clearAllCache)
            {
                // Indexes 0 to 4 cover every case in SetAppropriateAppMode.
                for (int i = 0; i < 5; i++)
                {
                    SetAppropriateAppMode(i);
                    await InternalTask();
                }
            }
            else
            {
                await InternalTask();
            }

            if (listOfDockNames.Count > 0)
            {
                await _documentDownloader.RemoveDocumentsFromLocalStorage(listOfDockNames);
            }
        }

        /// <summary>
        /// foldersList and materialId are parallel lists: entry i of each belongs to the same
        /// material, so materialId must have at least as many items as foldersList. Uses the same
        /// split, wait and redownload pattern as DownloadDocumentsForAllChemicals.
        /// </summary>
        public async Task DownloadAllVDocuments(List<List<Folder>> foldersList, List<long> materialId, bool isDownloadedDocumentsShouldBeSaved = false)
        {
            ResetDownloaderEventHandlers();

            var listOfFoldersLists = new List<List<List<Folder>>>();
            var listOfMaterialsId = new List<List<long>>();

            int numberOfStepAtTask = foldersList.Count / numberOfThreads + 1;
            _documentDownloader.InitializeWebClients(numberOfThreads);

            for (int i = 0; i < numberOfThreads + 1; i++)
            {
                listOfFoldersLists.Add(new List<List<Folder>>());
                listOfMaterialsId.Add(new List<long>());
            }

            int step = 0, externalCounter = 0;
            for (int i = 0; i < foldersList.Count; i++)
            {
                listOfFoldersLists[externalCounter].Add(foldersList[i]);
                // Keeps the material id in the same group and position as its folder list.
                listOfMaterialsId[externalCounter].Add(materialId[i]);

                step++;

                if (step == numberOfStepAtTask)
                {
                    externalCounter++;
                    step = 0;
                }
            }

            Task[] allTasks = new Task[numberOfThreads + 1];

            for (int i = 0; i < numberOfThreads + 1; i++)
            {
                // Awaiting StartNew returns the inner task once the async delegate reaches its
                // first await, so i is read before the loop advances.
                allTasks[i] = await Task.Factory.StartNew(async () =>
                {
                    await ActualTask(listOfFoldersLists[i], i, listOfMaterialsId[i]);
                });
            }

            await Task.Factory.ContinueWhenAll(allTasks, (i) =>
            {
                Console.WriteLine("Documents downloaded1");
            });



            for (int circle = 0; circle < RedownloadCircles; circle++)
            {
                // method to redownload documents is "Redownload in case something isn't downloaded"
                await IsRedownloadShouldBePerformed(circle);
            }

            async Task ActualTask(List<List<Folder>> listOfFolders, int indexOfGroup, List<long> listOfMaterialIds)
            {
                for (int i = 0; i < listOfFolders.Count; i++)
                {
                    // Passes false for client initialisation because the batch already initialised
                    // numberOfThreads clients and set up the event handler.
                    await DownloadAllVDocumentsFromFolders(listOfFolders[i], indexOfGroup, listOfMaterialIds[i], false, isDownloadedDocumentsShouldBeSaved);
                }
            }

        }

        /// <summary>
        /// For each folder, takes the vendor document search response from cache, or fetches it
        /// when the device has internet access and caches it. It then downloads the matching
        /// documents one at a time. Set isClientShouldBeInitialized when calling this outside a
        /// batch.
        /// </summary>
        public async Task DownloadAllVDocumentsFromFolders(List<Folder> listOfFolders, int indexOfGroup, long materialId, bool isClientShouldBeInitialized = false, bool isDownloadedDocumentsShouldBeSaved = false)
        {
            if (isClientShouldBeInitialized)
            {
                _documentDownloader.InitializeWebClients(1);
                ResetDownloaderEventHandlers();
            }

            for (int j = 0; j < listOfFolders.Count; j++)
            {
                SearchVendorDocumentResponse searchVendorDocument;

                // The key combines mode, material and folder, e.g. "SmartV_42_7";
                // RemoveAllVDocksFromLocalStorage uses the same key to find the response.
                string key = BuildFileName(materialId, listOfFolders[j].FolderId);
                if ((searchVendorDocument = await _localStorage.GetVReportResponseAsync(key)) == null && Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet)
                {
                    // With no cached response and no internet, searchVendorDocument stays null and
                    // the folder is skipped.
                    searchVendorDocument = await _chemicalManager.SearchVendorDocuments(new SearchVendorDocumentRequest
                    {
                        FolderId = listOfFolders[j].FolderId,
                        MaterialId = (int)materialId,
                    });

                    // Whatever the search returns is cached under the key, so later calls read it
                    // instead of searching again.
                    await _localStorage.SaveVReportResponseAsync(key, searchVendorDocument);
                }

                if (searchVendorDocument?.Documents != null)
                {
                    // Keeps documents in the user's UI language, plus documents marked with
                    // country ANY, language ANY and source type "s".
                    Document[] documents = searchVendorDocument.Documents.Where(x => x.LanguageId == ApplicationSettings.UserUILanguageId || (x.CountryCode.Equals("ANY") && x.LanguageCode.Equals("ANY") && x.SourceType.Equals("s"))).ToArray();

                    // in this method, it's not necessary to save document into the localstorage, because it's already handled inside the "DocumentDownloader" class.
                    for (int i = 0; i < documents.Length; i++)
                    {
                        var currentDocument = documents[i];
                        // Includes the document number so that each document of a folder gets its
                        // own name, e.g. "SmartV_42_7_D15".
                        string docName = BuildFileName(Convert.ToInt64(currentDocument.MaterialId), currentDocument.FolderId.GetValueOrDefault(), currentDocument.DocNo);

                        if (!isDownloadedDocumentsShouldBeSaved || !await CheckIsFileDownloaded(docName))
                        {
                            Console.WriteLine($"Last operation — {currentDocument.MaterialId}_{currentDocument.FolderId.GetValueOrDefault()}_{currentDocument.DocNo}");
                            await _documentDownloader.DownloadAllDocumentsByUrl(new Tuple<string[], string[]>(new string[] { currentDocument.ExternalUrl }, new string[] { docName }), indexOfGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// foldersList and materialIds are parallel as in DownloadAllVDocuments. For every cached
        /// vendor response, it deletes the documents listed in it and then the response itself. A
        /// folder with no cached response is skipped.
        /// </summary>
        public async Task RemoveAllVDocksFromLocalStorage(List<List<Folder>> foldersList, List<long> materialIds, bool clearAllCache = false)
        {
            async Task InternalTask()
            {
                for (int i = 0; i < foldersList.Count; i++)
                {
                    List<Folder> currentFolders = foldersList[i];

                    long currentMaterialId = materialIds[i];

                    for (int j = 0; j < currentFolders.Count; j++)
                    {
                        string key = BuildFileName(currentMaterialId, currentFolders[j].FolderId);

                        var response = await _localStorage.GetVReportResponseAsync(key);

                        if (response != null)
                        {
                            // Have nead to remove all docks found as responses.
                            await RemoveDocuments(response.Documents?.ToArray());

                            await _localStorage.RemoveObjectFomLocalStorageByKey(key);
                        }
                    }
                }
            }

            // Collects the paths of documents that are recorded for the UI language, removes their
            // entries, and hands the paths to the downloader for deletion.
            async Task RemoveDocuments(Document[] documents)
            {
                if (documents != null && documents.Length != 0)
                {
                    var listOfDockNames = new List<string>();

                    for (int index = 0; index < documents.Length; index++)
                    {
                        var currentDocument = documents[index];
                        string dockName = BuildFileName(Convert.ToInt64(currentDocument.MaterialId), currentDocument.FolderId.GetValueOrDefault(), currentDocument.DocNo);
                        string filePath = await _localStorage.GetDocumentName(dockName, ApplicationSettings.UserUILanguageId);

                        if (!string.IsNullOrEmpty(filePath))
                        {
                            await _localStorage.RemoveObjectFomLocalStorageByKey(dockName + "/" + ApplicationSettings.UserUILanguageId);
                            listOfDockNames.Add(filePath);
                        }
                    }

                    if (listOfDockNames.Count > 0)
                    {
                        await _documentDownloader.RemoveDocumentsFromLocalStorage(listOfDockNames);
                    }
                }
            }

            // Vendor keys carry the mode prefix, so each of the five modes is cleared in turn.
            if (clearAllCache)
            {
                for (int i = 0; i < 5; i++)
                {
                    SetAppropriateAppMode(i);
                    await InternalTask();
                }
            }
            else
            {
                await InternalTask();
            }
        }

        /// <summary>
        /// Each request is serialised to JSON and used as its storage key. Requests that return no
        /// data are retried, up to RedownloadCircles more passes. When the flag is true, requests
        /// that already have cached data are skipped.
        /// </summary>
        public async Task DownloadAllRiskReports(List<RiskAssessmentReportRequest> requests, bool isDownloadedDocumentsShouldBeSaved = false)
        {
            // Shared by ActualTask and the retry passes; it collects the requests whose report
            // came back empty.
            var internalListOfRequestsToRedownload = new List<RiskAssessmentReportRequest>();

            // Fetches each report through the given client slot and saves data that is not empty;
            // empty or null results are queued for retry.
            async Task ActualTask(List<RiskAssessmentReportRequest> listOfRequests, int indexOfGroup)
            {
                for (int i = 0; i < listOfRequests.Count; i++)
                {
                    var request = listOfRequests[i];

                    if (isDownloadedDocumentsShouldBeSaved)
                    {
                        var cachedData = await _localStorage.GetRiskReportAsync(JsonConvert.SerializeObject(request));
                        if (cachedData != null && cachedData.Length != 0)
                        {
                            continue;
                        }
                    }

                    byte[] data = await _raManager.GetAllRiskReportsByMultipleClients(request, indexOfGroup);

                    if (data != null && data.Length > 0)
                    {
                        string keyRaw = JsonConvert.SerializeObject(request);

                        await _localStorage.SaveRiskReportAsync(keyRaw, data);
                    }
                    else
                    {
                        internalListOfRequestsToRedownload.Add(listOfRequests[i]);
                    }
                }

                Console.WriteLine(new string('_', 157) + $"Task number {indexOfGroup} finished its work!" + new string('_', 157));
            }

            // Each call runs one retry pass on client slot 0. It then calls itself with the next
            // circle while failures remain, and stops once the circle reaches RedownloadCircles.
            async Task RedownloadFilesForRA(List<RiskAssessmentReportRequest> listOfRequests, int circle)
            {
                if (circle >= RedownloadCircles)
                {
                    return;
                }

                // The list passed in is the same object as internalListOfRequestsToRedownload, so
                // it is copied before the Clear on the next line empties it.
                var requestsToRetry = new List<RiskAssessmentReportRequest>(listOfRequests);
                internalListOfRequestsToRedownload.Clear();

                await ActualTask(requestsToRetry, 0);

                if (internalListOfRequestsToRedownload.Count > 0)
                {
                    await RedownloadFilesForRA(internalListOfRequestsToRedownload, ++circle);
                }
            }

            if (requests != null)
            {
                // With one client, the group size is requests.Count + 1, so every request falls
                // into the first of the two groups.
                int numberOfThreadsForRATasks = 1;
                await _raManager.InitializeNumberOfClientsAsync(numberOfThreadsForRATasks);

                var listOfRequestsLists = new List<List<RiskAssessmentReportRequest>>();

                int numberOfStepAtTask = requests.Count / numberOfThreadsForRATasks + 1;
                _documentDownloader.InitializeWebClients(numberOfThreadsForRATasks);

                for (int i = 0; i < numberOfThreadsForRATasks + 1; i++)
                {
                    listOfRequestsLists.Add(new List<RiskAssessmentReportRequest>());
                }

                int step = 0, externalCounter = 0;
                for (int i = 0; i < requests.Count; i++)
                {
                    listOfRequestsLists[externalCounter].Add(requests[i]);

                    step++;

                    if (step == numberOfStepAtTask)
                    {
                        externalCounter++;
                        step = 0;
                    }
                }

                Task[] allTasks = new Task[numberOfThreadsForRATasks + 1];

                for (int i = 0; i < numberOfThreadsForRATasks + 1; i++)
                {
                    // The async lambda makes StartNew return a Task<Task>; awaiting it gives the
                    // inner task that ContinueWhenAll waits on.
                    allTasks[i] = await Task.Factory.StartNew(async () => await ActualTask(listOfRequestsLists[i], i));
                }

                await Task.Factory.ContinueWhenAll(allTasks, (i) =>
                {
                    Console.WriteLine("Documents downloaded1");
                });

                // Retries start only after all groups have finished adding their failures to the
                // shared list.
                if (internalListOfRequestsToRedownload.Count > 0)
                {
                    await RedownloadFilesForRA(internalListOfRequestsToRedownload, 0);
                }
            }
        }

        /// <summary>
        /// Removes each report stored under the request's JSON key, but only where non-empty data
        /// was found. A null requests list throws.
        /// </summary>
        public async Task RemoveAllRaReportsFromLocalStorage(List<RiskAssessmentReportRequest> requests, bool clearAllCache = false)
        {
            async Task InternalTask()
            {
                for (int i = 0; i < requests.Count; i++)
                {
                    string key = JsonConvert.SerializeObject(requests[i]);

                    var data = await _localStorage.GetRiskReportAsync(key);
                    if(data != null && data.Length > 0)
                    {
                        await _localStorage.RemoveObjectFomLocalStorageByKey(key);
                    }
                }
            }

            if (clearAllCache)
            {
                for (int i = 0; i < 5; i++)
                {
                    SetAppropriateAppMode(i);
                    await InternalTask();
                }
            }
            else
            {
                await InternalTask();
            }
        }

        /// <summary>
        /// Splits the downloader's current missed list into numberOfThreads + 1 fixed-size groups
        /// and downloads them side by side. Circles at or above RedownloadCircles do nothing.
        /// </summary>
        private async Task IsRedownloadShouldBePerformed(int currentCircle)
        {
            // currentCircle has to be in range(0...3)

            if (currentCircle >= RedownloadCircles)
            {
                // no redownloading action is needed. Just return.
                return;
            }

            // The tuple pairs a list of URLs (Item1) with a list of storage names (Item2) at
            // matching indexes.
            var listOfDocuments = _documentDownloader.ListToRedownload();

            // A null tuple makes the comparison false, so no pass runs.
            if (listOfDocuments?.Item1.Count > 0)
            {
                // Clients are re-created before each pass, because the first download may have
                // ended with a different client count.
                _documentDownloader.InitializeWebClients(numberOfThreads);

                string[] items1 = new string[listOfDocuments.Item1.Count], items2 = new string[items1.Length];

                for (int i = 0; i < items1.Length; i++)
                {
                    items1[i] = listOfDocuments.Item1[i];
                    items2[i] = listOfDocuments.Item2[i];
                }

                var listOfDocument = new List<Tuple<string[], string[]>>();

                // Slots per group. For example, 5 missed documents give 5 / 3 + 1 = 2, laid out as
                // [a,b], [c,d], [e,null] and [null,null].
                int distance = items1.Length / numberOfThreads + 1;

                for (int i = 0; i < numberOfThreads + 1; i++)
                {
                    listOfDocument.Add(new Tuple<string[], string[]>(new string[distance], new string[distance]));
                }

                int step = 0, externalCounter = 0;
                for (int i = 0; i < listOfDocuments.Item1.Count; i++)
                {
                    listOfDocument[externalCounter].Item1[step] = items1[i];
                    listOfDocument[externalCounter].Item2[step] = items2[i];

                    step++;

                    if (step == distance)
                    {
                        externalCounter++;
                        step = 0;
                    }
                }


                Task[] allTasks = new Task[numberOfThreads + 1];

                for (int i = 0; i < numberOfThreads + 1; i++)
                {
                    allTasks[i] = await Task.Factory.StartNew(async () =>
                    {
                        await DownloadGroup(listOfDocument[i], i);
                    });
                }

                await Task.Factory.ContinueWhenAll(allTasks, (i) => { Console.WriteLine($"Redownload completed! {currentCircle} circle"); });
            }

            // Downloads the group's documents one at a time on that group's client.
            async Task DownloadGroup(Tuple<string[], string[]> data, int indexOfGroup)
            {
                for (int j = 0; j < data.Item1.Length; j++)
                {
                    // Slots not filled stay null and hold nothing to download.
                    if (data.Item1[j] == null)
                    {
                        continue;
                    }

                    await _documentDownloader.DownloadAllDocumentsByUrl(new Tuple<string[], string[]>(new string[] { data.Item1[j] }, new string[] { data.Item2[j] }), indexOfGroup);
                }
            }
        }

        /// <summary>
        /// True when a non-empty file name is recorded for docName in the current UI language;
        /// OnDocumentDownloaded writes these records.
        /// </summary>
        private async Task<bool> CheckIsFileDownloaded(string docName)
        {
            return !string.IsNullOrEmpty(await _localStorage.GetDocumentName(docName, ApplicationSettings.UserUILanguageId));
        }

        /// <summary>
        /// Provides with unic string name for every folder
        /// </summary>
        public string BuildFileName(long materialId, long folderId = -1, string docNumber = "")
        {
            // The mode goes first so the same material gets separate keys in each mode.
            string currentMode = $"{AppContext.Mode}_{materialId}";

            // Negative folder ids, such as the default of -1, leave out the folder part; 0 is
            // kept.
            if (folderId >= 0)
            {
                currentMode += $"_{folderId}";
            }

            if (!string.IsNullOrEmpty(docNumber))
            {
                currentMode += "_" + docNumber;
            }

            return currentMode;
        }

        /// <summary>
        /// True when the stored name is the restricted marker that GetAllUrlAndNames saves for
        /// documents it could not get.
        /// </summary>
        public bool IsDocumentCantBeDisplayedDyeToStatus(string name, string restrictedKey)
        {
            return name.Equals(restrictedKey);
        }


        /// <summary>
        /// Records the file name part of the downloaded path (Item1) under the document name
        /// (Item2) for the current UI language. This record is what CheckIsFileDownloaded and the
        /// remove methods read.
        /// </summary>
        private async void OnDocumentDownloaded(object sender, Tuple<string, string, bool> e)
        {
            await _localStorage.SaveDocumentNameAsync(e.Item2, Path.GetFileName(e.Item1), ApplicationSettings.UserUILanguageId);
        }

        /// <summary>
        /// Called at the start of each batch so the downloader's completion event reaches
        /// OnDocumentDownloaded.
        /// </summary>
        private void ResetDownloaderEventHandlers()
        {
            _documentDownloader.ClearDocumentDownloadEventInvocationList(1);
            _documentDownloader.DocumentDownloaded += OnDocumentDownloaded;
        }

        /// <summary>
        /// Maps 0 to 4 onto the five modes the clear-all loops walk through; any other index leaves
        /// the mode unchanged.
        /// </summary>
        private void SetAppropriateAppMode(int index)
        {
            switch (index)
            {
                case 0:
                    AppContext.Mode = Core.Enums.Mode.Routine;
                    break;
                case 1:
                    AppContext.Mode = Core.Enums.Mode.SmartV;
                    break;
                case 2:
                    AppContext.Mode = Core.Enums.Mode.RiskAssessment;
                    break;
                case 3:
                    AppContext.Mode = Core.Enums.Mode.Smart_Mini;
                    break;
                case 4:
                    AppContext.Mode = Core.Enums.Mode.Smart_Er;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears SDS documents, vendor documents and, when requests are given, risk reports across
        /// all modes, then sets the mode to Default. The clear-all loops leave the mode at
        /// Smart_Er, so this final step is needed.
        /// </summary>
        public async Task RemoveAllCachedDocuments(List<long> listOfMaterialIds, List<List<Folder>> foldersList, List<long> materialIds, List<RiskAssessmentReportRequest> requests = null)
        {
            await RemoveGMEDocksFromLocalStorage(listOfMaterialIds, true);
            await RemoveAllVDocksFromLocalStorage(foldersList, materialIds, true);
            if (requests != null)
            {
                await RemoveAllRaReportsFromLocalStorage(requests, true);
            }

            AppContext.Mode = Core.Enums.Mode.Default;
        }
    }
}
