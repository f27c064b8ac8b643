/*
 * Runs a full data synchronization against the service client and stores the result locally. It
 * fetches SDS settings and synchronization info, then downloads the risk assessment pages with a
 * bounded number of concurrent requests. Only after that does it fetch the risk assessment init
 * data and the remaining user data in parallel, merge everything into one UserData object and save
 * it. Progress comes from _tasksCount and _completedTaskCount, which StartSynchronizationAsync
 * resets and the request continuations advance through UpdateProgress. A failing step raises
 * Finished with its numbered code and returns a SynchronizationResult carrying that code; most
 * failing steps first log through HandleError, and success reports code 0.
 */
using Obmevan.SmartSuite.BL.Helpers;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.Settings;
using Obmevan.SmartSuite.Core.Entities.Synchronization;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.EventArguments;
using Obmevan.SmartSuite.Core.Interfaces.Synchronization;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Responses;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.BL.Managers
{
    public class SynchronizationManager : ISynchronizationManager
    {
        private readonly ILogger _logger;

        private readonly ILocalStorage _localStorage;

        private readonly ISynchronizationLogManager _synchronizationLogManager;

        /// <summary>
        /// Denominator for progress percentages: 2 for the init-data and data-without-RA requests,
        /// plus one per risk assessment page.
        /// </summary>
        private int _tasksCount;

        /// <summary>
        /// Numerator for progress; continuations on thread pool threads advance it through
        /// UpdateProgress.
        /// </summary>
        private int _completedTaskCount;

        /// <summary>
        /// Step codes passed to Finished and SynchronizationResult, numbered in the order the steps
        /// run; 0 at the end of StartSynchronizationAsync means success.
        /// </summary>
        private const int GetSdsSettingsErrorCode = 1;

        private const int GetSynchInfoErrorCode = 2;

        private const int GetDataWithoutRaErrorCode = 3;

        private const int GetDataWithoutRaControlsErrorCode = 4;

        private const int GetRiskAssessmentInitDataErrorCode = 5;

        private const int GetRiskAssessmentErrorCode = 6;

        private const int SaveToDatabaseErrorCode = 7;


        public SynchronizationManager(ILocalStorage localStorage, ISynchronizationLogManager synchronizationLogManager)
        {
            // DependencyService.Get returns null when nothing is registered, so an ILogManager
            // implementation must be registered before this manager is constructed.
            _logger = DependencyService.Get<IR.XF.Standard.Framework.Interfaces.Logger.ILogManager>().GetLog();
            _localStorage = localStorage;
            _synchronizationLogManager = synchronizationLogManager;
        }

        public event EventHandler Started;

        public event EventHandler<SyncProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<SyncFinishedEventArgs> Finished;

        public async Task<SynchronizationResult> StartSynchronizationAsync()
        {
            // Initialized before any request so that HandleError can write to the synchronization
            // log on every failure path below.
            await _synchronizationLogManager.InitilizeAsync();

            // Counters are reset on each run; the pages found below are added to the initial count
            // of 2.
            _completedTaskCount = 0;

            _tasksCount = 2;

            Task<GeneralResponse<Response<UserData>>> getAllDataWithoutRaTask;

            List<Task> getFullSynchronizationDataTasks = new List<Task>();

            Started?.Invoke(this, EventArgs.Empty);

            var service = new BaseServiceClient();

            var getSdsSettings = await service.GetSdsSettingsAsync();

            // A null response, a null Result or a non-Ok status all count as failure; the message
            // falls back to a fixed text when the response carries none.
            if (getSdsSettings?.Result == null || getSdsSettings.Status != SL.Enums.GeneralResponseStatus.Ok)
            {
                await HandleError(nameof(service.GetSdsSettingsAsync), "", getSdsSettings);
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetSdsSettingsErrorCode));
                return new SynchronizationResult(GetSdsSettingsErrorCode, getSdsSettings?.ErrorMessage ?? "Unable to get SDS settings.");
            }

            var getSynchInfo = await service.GetSynchronizationInfo();

            if (getSynchInfo.Status != SL.Enums.GeneralResponseStatus.Ok || getSynchInfo.Result == null)
            {
                await HandleError(nameof(service.GetSynchronizationInfo), "", getSynchInfo);
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetSynchInfoErrorCode));
                return new SynchronizationResult(GetSynchInfoErrorCode, getSynchInfo?.ErrorMessage ?? "Unable to get synchronization info.");
            }


            var getRiskAssessmentsTasks = new List<Task<GeneralResponse<RiskAssessmentInfo>>>();

            // Both checks keep CalculatePagesCount from dividing by zero; when either is zero no
            // pages are requested and the page list stays empty.
            if (getSynchInfo.Result.RiskAssessmentCount > 0 && getSynchInfo.Result.RiskAssessmentPageSize > 0)
            {
                var count = CalculatePagesCount(getSynchInfo.Result);

                // Example: 250 assessments with page size 100 give 3 pages, so _tasksCount becomes
                // 5 and each completed request adds 20 percent.
                _tasksCount += count;

                // Page requests are limited to MaxParallelThreadsCount - 1 at a time (at least one),
                // and all pages finish before the other two requests start.
                getRiskAssessmentsTasks = await ReadRiskAssessments(getSynchInfo.Result, Math.Max(1, getSynchInfo.Result.MaxParallelThreadsCount - 1));
            }
            // The continuation counts progress however the request ended; reading x.Result on a
            // faulted request rethrows its exception as an AggregateException.
            var getRiskAssessmentInitDataTask =
               service.GetRiskAssessmentInitData().ContinueWith(x =>
               {
                   UpdateProgress();

                   return x.Result;
               });

            getAllDataWithoutRaTask = service.GetAllDataWithoutRaAsync().ContinueWith(x =>
            {
                UpdateProgress();

                return x.Result;
            });

            getFullSynchronizationDataTasks.Add(getRiskAssessmentInitDataTask);

            getFullSynchronizationDataTasks.Add(getAllDataWithoutRaTask);

            // Both requests are awaited before either is checked, so failures are reported in this
            // order: data without RA, then controls, then init data.
            await Task.WhenAll(getFullSynchronizationDataTasks);

            if (getAllDataWithoutRaTask.Result == null || getAllDataWithoutRaTask.Result.Status != SL.Enums.GeneralResponseStatus.Ok ||
                getAllDataWithoutRaTask.Result.Result == null)
            {
                await HandleError(nameof(service.GetAllDataWithoutRaAsync), "", getAllDataWithoutRaTask.Result);
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetDataWithoutRaErrorCode));
                return new SynchronizationResult(GetDataWithoutRaErrorCode,
                    getAllDataWithoutRaTask.Result?.ErrorMessage ?? "Unable to read material data.");
            }

            var response = getAllDataWithoutRaTask.Result.Result;

            // The payload is wrapped twice: response is the inner Response and its Result is the
            // UserData that holds the controls, folders and materials.
            if (response.Result.Controls == null)
            {
                await HandleError(nameof(service.GetAllDataWithoutRaAsync), "", getAllDataWithoutRaTask.Result);
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetDataWithoutRaControlsErrorCode));
                return new SynchronizationResult(GetDataWithoutRaControlsErrorCode, "Unable to read controls data");
            }


            if (getRiskAssessmentInitDataTask.Result == null || getRiskAssessmentInitDataTask.Result.Status != SL.Enums.GeneralResponseStatus.Ok ||
                getRiskAssessmentInitDataTask.Result.Result == null)
            {
                await HandleError(nameof(service.GetRiskAssessmentInitData), "", getRiskAssessmentInitDataTask.Result);
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetRiskAssessmentInitDataErrorCode));
                return new SynchronizationResult(GetRiskAssessmentInitDataErrorCode,
                    getRiskAssessmentInitDataTask.Result?.ErrorMessage ?? "Unable to read init risk assessment data.");
            }

            var raInit = getRiskAssessmentInitDataTask.Result.Result;

            // Integer percentage, for example 4 of 5 completed gives 80.
            ProgressChanged?.Invoke(this, new SyncProgressChangedEventArgs(_completedTaskCount * 100 / _tasksCount, "Please wait. Data preparation in progress..."));

         // NewTasks is flattened into one list of subtasks used to resolve task names; a null
         // NewTasks gives a null list, which MakeRiskAssessmentInfo reports as an error.
         var raData = MakeRiskAssessmentInfo(raInit,
                getRiskAssessmentsTasks, 
                response.Result.NewTasks?.SelectMany(x=>x.Tasks).ToList(),
                out var isErr);
            // This path calls no HandleError, so nothing is written to or sent with the
            // synchronization log.
            if (isErr)
            {
                Finished?.Invoke(this, new SyncFinishedEventArgs(GetRiskAssessmentErrorCode));
                return new SynchronizationResult(GetRiskAssessmentErrorCode, "Unable to read risk assessment data.");
            }

            ProgressChanged?.Invoke(this, new SyncProgressChangedEventArgs(_completedTaskCount * 100 / _tasksCount, "Data preparation completed."));


            // A new UserData takes the server fields as they are, adds the SDS settings and
            // replaces the risk assessments with the merged, folder-grouped data.
            UserData userData = new UserData();
            userData.SdsSettings = getSdsSettings.Result;
            userData.Controls = response.Result.Controls;
            userData.FolderDocumentMaterialReferences = response.Result.FolderDocumentMaterialReferences;
            userData.Folders = response.Result.Folders;
            userData.HazardRatingMaterials = response.Result.HazardRatingMaterials;
            userData.Materials = response.Result.Materials;
            userData.NewTasks = response.Result.NewTasks;
            userData.RiskAssessmentsInfo = raData;
            var sync = userData;

            ProgressChanged?.Invoke(this, new SyncProgressChangedEventArgs(100, "Please wait. Save synchronization info..."));

            // The storage reports failure as a message string; null or empty means the save
            // succeeded.
            var savingResult = await _localStorage.SaveUserDataAsync(sync);

            if (!string.IsNullOrEmpty(savingResult))
            {
                // The message is wrapped in a GeneralResponse so that HandleError can format it
                // the same way as a server failure.
                await HandleError("SaveUserDataAsync", savingResult, new GeneralResponse<object>
                {
                    HttpStatusCode = HttpStatusCode.InternalServerError,
                    ErrorMessage = savingResult,
                    ExceptionMessage = savingResult
                });
                _logger.Error(savingResult);
                ProgressChanged?.Invoke(this, new SyncProgressChangedEventArgs(100, "Error writing sync data to database."));
                Finished?.Invoke(this, new SyncFinishedEventArgs(SaveToDatabaseErrorCode));

                return new SynchronizationResult(SaveToDatabaseErrorCode, "Error writing sync data to database.");
            }

            Finished?.Invoke(this, new SyncFinishedEventArgs(0));

            return new SynchronizationResult(sync);
        }

        /// <summary>
        /// Merges all page responses into one RiskAssessmentInfo grouped by folder, mutating the
        /// page objects in place. Any page with a non-Ok status stops the merge, sets isErr and
        /// returns an empty info. Example: page 1 holds folder 7 with 2 assessments and page 2
        /// holds folder 7 with 3, so the result has one entry for folder 7 with 5 assessments.
        /// </summary>
        private static RiskAssessmentInfo MakeRiskAssessmentInfo(
            RiskAssessmentInitData initInfo, 
            List<Task<GeneralResponse<RiskAssessmentInfo>>> raTasks, 
            IList<SubTask> tasks,
            out bool isErr)
        {
            isErr = false;
            if (initInfo == null || raTasks == null || tasks == null)
            {
                isErr = true;
                return new RiskAssessmentInfo();
            }

            var rowRaData = new RiskAssessmentInfo();

            rowRaData.RiskAssessmentParameters = initInfo;

            // The helper is built from the init risk parameters and supplies the resolved values
            // that ApplyNullHelper writes back.
            var helper = new NullBarrelValueHelper(rowRaData.RiskAssessmentParameters.RiskParameters);

            IDictionary<long, List<RiskAssessmentFolderData>> raById = new Dictionary<long, List<RiskAssessmentFolderData>>();

            foreach (var raTask in raTasks)
            {
                // Result does not block here because ReadRiskAssessments has already awaited every
                // page task.
                if (raTask.Result.Status == SL.Enums.GeneralResponseStatus.Ok)
                {
                    var response = raTask.Result;

                    if (response?.Result != null)
                    {
                        // Values are resolved first and task names set second, both on the objects
                        // received from the page response.
                        response.Result.RiskAssessments?.ForEach(item =>
                        {
                            ApplyNullHelper(item, helper);
                        });

                        if (tasks != null)
                        {
                            response.Result.RiskAssessments?.ForEach(item =>
                            {
                                UpdateTaskName(item, tasks);
                            });
                        }

                        if (response.Result.RiskAssessments != null)
                        {
                            foreach (var item in response.Result.RiskAssessments)
                            {
                                // Entries for one folder can arrive on several pages, so they are
                                // collected per FolderId before being combined.
                                if (raById.ContainsKey(item.FolderId))
                                {
                                    raById[item.FolderId].Add(item);
                                }
                                else
                                {
                                    raById.Add(item.FolderId, new List<RiskAssessmentFolderData>() {item});
                                }
                            }
                        }
                    }
                }
                else
                {
                    isErr = true;
                    return new RiskAssessmentInfo();
                }
            }

            var riskAssessments = new List<RiskAssessmentFolderData>();
            // Produces one combined entry for each distinct folder.
            foreach (var rad in raById)
            {
                riskAssessments.Add(UnionRiskAssessmentFolderData(rad.Key, rad.Value));
            }

            rowRaData.RiskAssessments = riskAssessments;

            return rowRaData;
        }

        private static void UpdateTaskName(RiskAssessmentFolderData folderRa, IList<SubTask> tasks)
        {
            folderRa.RiskAssessmentsData?.ForEach(raItem =>
            {
                UpdateTaskName(raItem, tasks);
            });
        }

        /// <summary>
        /// Takes the name of the first subtask whose Id matches; the name is null when the
        /// assessment has no TaskId or no subtask matches.
        /// </summary>
        private static void UpdateTaskName(RiskAssessmentData ra, IList<SubTask> tasks)
        {
            ra.TaskName = ra.TaskId.HasValue
                ? tasks?.FirstOrDefault(x => x.Id == ra.TaskId)?.Name
                : null;
        }

        private static void ApplyNullHelper(RiskAssessmentFolderData folderRa, NullBarrelValueHelper helper)
        {
            folderRa.RiskAssessmentsData?.ForEach(raItem =>
            {
                ApplyNullHelper(raItem, helper);
            });
        }

        /// <summary>
        /// Each of the five fields is replaced by the helper's resolution of its current value;
        /// scale of use also depends on the physical state.
        /// </summary>
        private static void ApplyNullHelper(RiskAssessmentData ra, NullBarrelValueHelper helper)
        {
            ra.Volatility = helper.ResolveVolatility(ra.Volatility);
            ra.Dustiness = helper.ResolveDustiness(ra.Dustiness);
            ra.ScaleOfUse = helper.ResolveScale(ra.ScaleOfUse, ra.PhysicalState);
            ra.FrequencyOfUseDaily = helper.ResolveFrequencyDaily(ra.FrequencyOfUseDaily);
            ra.FrequencyOfUseHour = helper.ResolveFrequencyHour(ra.FrequencyOfUseHour);
        }

        /// <summary>
        /// Concatenates the assessments of all entries for one folder; each entry's
        /// RiskAssessmentsData must be non-null, because SelectMany throws on a null inner
        /// sequence.
        /// </summary>
        private static RiskAssessmentFolderData UnionRiskAssessmentFolderData(long folderId, List<RiskAssessmentFolderData> data)
        {
            return new RiskAssessmentFolderData()
            {
                FolderId = folderId,
                RiskAssessmentsData = data.SelectMany(x => x.RiskAssessmentsData).ToList()
            };
        }

        /// <summary>
        /// Throws for every call, so a running synchronization cannot be cancelled through this
        /// method.
        /// </summary>
        public Task Cancel()
        {
            throw new NotSupportedException();
        }

        public async Task<DateTime> GetLastSyncDateAsync()
        {
            return await _localStorage.GetLastSyncDateAsync();
        }

        /// <summary>
        /// Called from task continuations on thread pool threads, so the increment is atomic and
        /// ProgressChanged can be raised off the UI thread.
        /// </summary>
        private void UpdateProgress()
        {
            Interlocked.Increment(ref _completedTaskCount);

            ProgressChanged?.Invoke(this, new SyncProgressChangedEventArgs(_completedTaskCount * 100 / _tasksCount));
        }

        /// <summary>
        /// Sliding window over the page requests: it starts up to maxThreadsCount requests, then
        /// starts the next page each time a running one finishes. Example: 5 pages with a limit of
        /// 2 start pages 1 and 2, and pages 3 to 5 each start as a slot frees up. The returned
        /// tasks have all completed.
        /// </summary>
        private async Task<List<Task<GeneralResponse<RiskAssessmentInfo>>>> ReadRiskAssessments(SynchronizationInfo synchronizationInfo, int maxThreadsCount)
        {
            if (synchronizationInfo.RiskAssessmentCount == 0)
            {
                return new List<Task<GeneralResponse<RiskAssessmentInfo>>>();
            }

            var paraleled = false;

            var pages = CalculatePagesCount(synchronizationInfo);

            var allRequestsList = GenerateRequetsList(pages, synchronizationInfo);

            var allRequestsCount = allRequestsList.Count;

            List<int> finishedTasksIdList = new List<int>();

            List<Task<GeneralResponse<RiskAssessmentInfo>>> tasks = new List<Task<GeneralResponse<RiskAssessmentInfo>>>();

            for (var i = 0; i < allRequestsCount; i++)
            {
                if (i >= maxThreadsCount)
                {
                    paraleled = true;
                    break;
                }

                // Requests are taken from the front of the list, so pages start in order from 1 to
                // n.
                var request = allRequestsList.First();

                allRequestsList.Remove(request);

                // Each page request uses its own BaseServiceClient instance.
                var task = Task.Run(() =>
                {
                    return (new BaseServiceClient()).GetRiskAssessmentByPage(request);
                }).ContinueWith(x =>
                {
                    if (!x.IsCompleted)
                    {
                        Task.WaitAll(HandleError<RiskAssessmentInfo>(nameof(BaseServiceClient.GetRiskAssessmentByPage), JsonConvert.SerializeObject(request), x.Result));
                    }

                    UpdateProgress();

                    return x.Result;
                });

                tasks.Add(task);
            }

            if (paraleled)
            {
                while (allRequestsList.Count > 0)
                {
                    // Waits only on tasks not yet recorded as finished; recording the Id excludes
                    // a finished task from the next wait, so each finished task frees exactly one
                    // slot.
                    var firstFinishedTask = await Task.WhenAny(tasks.Where(x => !finishedTasksIdList.Contains(x.Id)));

                    finishedTasksIdList.Add(firstFinishedTask.Id);

                    var request = allRequestsList.First();

                    allRequestsList.Remove(request);

                    var task = Task.Run(() =>
                    {
                        return (new BaseServiceClient()).GetRiskAssessmentByPage(request);
                    }).ContinueWith(x =>
                    {
                        if (!x.IsCompleted)
                        {
                            Task.WaitAll(HandleError<RiskAssessmentInfo>(nameof(BaseServiceClient.GetRiskAssessmentByPage), JsonConvert.SerializeObject(request), x.Result));
                        }

                        UpdateProgress();

                        return x.Result;
                    });

                    tasks.Add(task);
                }
            }

            finishedTasksIdList.Sort();

            // Waits for the requests still running when the last page was started.
            await Task.WhenAll(tasks);

            return new List<Task<GeneralResponse<RiskAssessmentInfo>>>(tasks);
        }

        /// <summary>
        /// Builds one request per page, numbered from 1; all requests share the page size, the
        /// enterprise folder and the person-at-risk flag.
        /// </summary>
        private static List<GetRiskAssessmentByPageRequest> GenerateRequetsList(int pagesCount, SynchronizationInfo synchronizationInfo)
        {
            var result = new List<GetRiskAssessmentByPageRequest>();

            for (int i = 0; i < pagesCount; i++)
            {
                result.Add(new GetRiskAssessmentByPageRequest
                {
                    PageNumber = i + 1,
                    PageItemsCount = synchronizationInfo.RiskAssessmentPageSize,
                    FolderId = synchronizationInfo.EnterpriseFolderId,
                    IsUsePersonAtRisk = synchronizationInfo.IsPersonAtRiskProvided
                });
            }

            return result;
        }


        /// <summary>
        /// Ceiling division: 250 / 100 gives 2, and 2 * 100 &lt; 250 raises it to 3, while 200 /
        /// 100 stays at 2. The caller must ensure the page size is positive.
        /// </summary>
        private static int CalculatePagesCount(SynchronizationInfo info)
        {
            var result = info.RiskAssessmentCount / info.RiskAssessmentPageSize;

            if (result * info.RiskAssessmentPageSize < info.RiskAssessmentCount)
            {
                result++;
            }
            return result;
        }

        /// <summary>
        /// Formats the UTC time, request name, parameters and response details into one message. It
        /// writes that message to the synchronization log before sending the log.
        /// </summary>
        private async Task HandleError<T>(string request, string requestParams, GeneralResponse<T> response)
        {
            var date = DateTime.UtcNow;

            var message =
                $"Time: {date}\n" +
                $"Request: {request}\n" +
                $"Request parameters: {requestParams}\n" +
                $"{response.GetResponseInfo()}";

            await _synchronizationLogManager.LogSynchronizationMessage(message);
            await _synchronizationLogManager.SendLog();
        }
    }
}
