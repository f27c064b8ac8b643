/*
 * Fetches product pages and quarantine product pages from the service and merges the pages that
 * succeed into one list. Both public methods turn count into 1-based page requests through
 * CalculatePagesCount and GenerateRequetsList. They start a first batch of at most maxThreadsCount
 * requests, then start one remaining request each time an unfinished task completes. Finally they
 * block until every task ends. Each request runs on the thread pool with its own
 * BaseServiceClient.
 */
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obmevan.SMA.BL.Helpers
{
    public static class SynchHelper
    {


        /// <summary>
        /// Returns an empty list without any request when count is 0. Otherwise it returns the rows
        /// of every page whose response has Success status and a non-null result, in the order the
        /// requests were started.
        /// </summary>
        public static async Task<List<ProductModel>> ReadRegistredProductsAndContainers(int maxThreadsCount, int maxPageSize, int count)
        {
            if (count == 0)
            {
                return new List<ProductModel>();
            }

            // ReSharper disable once NotAccessedVariable
            bool isMaxThreadLimitExceed = false;
            int allPagesCount = CalculatePagesCount(count, maxPageSize);
            List<int> finishedTasksIdList = new List<int>();

            List<GetContainersByPageRequest> allRequestsList = GenerateRequetsList(allPagesCount, maxPageSize);

            var allTasksCount = allRequestsList.Count;
            List<Task<GeneralResponse<ListResult<ProductModel>>>> tasks = new List<Task<GeneralResponse<ListResult<ProductModel>>>>();

            for (var taskNumber = 0; taskNumber < allTasksCount; taskNumber++)
            {
                // With 3 pages and maxThreadsCount 2, pages 1 and 2 start here, and page 3 stays
                // in allRequestsList for the refill loop.
                if (taskNumber >= maxThreadsCount)
                {
                    isMaxThreadLimitExceed = true;
                    break;
                }

                // request is declared inside the loop so each lambda captures its own page. A
                // variable shared across iterations would let tasks read a later page.
                var request = allRequestsList.First();
                allRequestsList.Remove(request);

                tasks.Add(Task.Run(() =>
                {
                    var serviceClient = new BaseServiceClient();
                    return serviceClient.GetProductsByPageAsync(request);

                }));
            }

            if (isMaxThreadLimitExceed)
            {
                // Each completed task is recorded by Id so WhenAny does not return it again, and
                // one new request starts per finished task. If maxThreadsCount is 0 or less, no
                // task starts, so WhenAny gets an empty set and throws ArgumentException.
                while (allRequestsList.Count > 0)
                {
                    var completedTask =
                        await Task.WhenAny(tasks.Where(x => finishedTasksIdList.Contains(x.Id) == false));
                    finishedTasksIdList.Add(completedTask.Id);
                    var request = allRequestsList.First();
                    allRequestsList.Remove(request);

                    tasks.Add(Task.Run(() =>
                   {
                       var serviceClient = new BaseServiceClient();
                       return serviceClient.GetProductsByPageAsync(request);
                   }));
                }

            }
            finishedTasksIdList.Sort();
            Task[] completedTasksAll = tasks.ToArray();
            // WaitAll also covers tasks started in the refill loop. If any request throws, WaitAll
            // throws AggregateException, so the filter below only drops responses with a
            // non-success status or a null result.
            Task.WaitAll(completedTasksAll);
            var result = new List<ProductModel>();
            var successData = tasks.Where(x => x.IsCompleted && (x.Result?.Result != null) && x.Result.Status == Obmevan.SMA.Services.Enums.GeneralResponseStatus.Success).ToList();
            for (var index = 0; index < successData.Count; index++)
            {
                result.AddRange(ConvertToList(successData[index].Result.Result));
            }

            return result;
        }

        /// <summary>
        /// Same flow as the method above, but for quarantine products. The first batch is awaited
        /// in full before refilling, and each page's list is added directly.
        /// </summary>
        public static async Task<List<QuarantineProductModel>> ReadUnregistredProductsAndContainers(int maxThreadsCount, int maxPageSize, int count)
        {
            if (count == 0)
            {
                return new List<QuarantineProductModel>();
            }

            // ReSharper disable once NotAccessedVariable
            bool isMaxThreadLimitExceed = false;
            int allPagesCount = CalculatePagesCount(count, maxPageSize);
            List<int> finishedTasksIdList = new List<int>();

            List<GetContainersByPageRequest> allRequestsList = GenerateRequetsList(allPagesCount, maxPageSize);
            var allTasksCount = allRequestsList.Count;
            List<Task<GeneralResponse<List<QuarantineProductModel>>>> tasks =
                new List<Task<GeneralResponse<List<QuarantineProductModel>>>>();
            for (var taskNumber = 0; taskNumber < allTasksCount; taskNumber++)
            {
                if (taskNumber >= maxThreadsCount)
                {
                    isMaxThreadLimitExceed = true;
                    break;
                }
                var request = allRequestsList.First();
                allRequestsList.Remove(request);

                tasks.Add(Task.Run(() =>
                {
                    var serviceClient = new BaseServiceClient();
                    return serviceClient.GetQuarantineProductsByPageAsync(request);
                }));
            }

            // Because the whole first batch has finished here, the refill loop's first WhenAny
            // calls return at once. They start up to maxThreadsCount new requests before the loop
            // waits again.
            await Task.WhenAll(tasks.ToArray());

            if (isMaxThreadLimitExceed)
            {
                while (allRequestsList.Count > 0)
                {
                    var completedTask =
                        await Task.WhenAny(tasks.Where(x => finishedTasksIdList.Contains(x.Id) == false));
                    finishedTasksIdList.Add(completedTask.Id);
                    var request = allRequestsList.First();
                    allRequestsList.Remove(request);

                    tasks.Add(Task.Run(() =>
                    {
                        var serviceClient = new BaseServiceClient();
                        return serviceClient.GetQuarantineProductsByPageAsync(request);
                    }));
                }
            }

            Task[] completedTasksAll = tasks.ToArray();
            Task.WaitAll(completedTasksAll);

            var result = new List<QuarantineProductModel>();
            var successData =
                tasks.Where(x => x.IsCompleted && x.Result?.Result != null && x.Result.Status == Obmevan.SMA.Services.Enums.GeneralResponseStatus.Success).ToList();
            for (var index = 0; index < successData.Count; index++)
            {
                result.AddRange(successData[index].Result.Result);
            }

            return result;
        }

        /// <summary>
        /// Page numbers are 1-based: pagesCount 3 yields pages 1, 2 and 3, each with PageSize
        /// maxPageSize.
        /// </summary>
        private static List<GetContainersByPageRequest> GenerateRequetsList(int pagesCount, int maxPageSize)
        {
            List<GetContainersByPageRequest> result = new List<GetContainersByPageRequest>();

            for (var pageNumber = 0; pageNumber < pagesCount; pageNumber++)
            {
                var getContainersByPageRequest = new GetContainersByPageRequest
                {
                    PageNumber = pageNumber + 1,
                    PageSize = maxPageSize
                };
                result.Add(getContainersByPageRequest);
            }

            return result;
        }
        /// <summary>
        /// Ceiling division: 250 items in packs of 100 give 2, plus 1 for the remainder, so 3; 200
        /// items give exactly 2. Any itemsCount below packSize, including 0, gives 1. A packSize of
        /// 0 with itemsCount 0 or more throws DivideByZeroException.
        /// </summary>
        private static int CalculatePagesCount(int itemsCount, int packSize)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (itemsCount < packSize)
            {
                return 1;
            }

            var count = itemsCount / packSize;
            if (itemsCount % packSize != 0)
            {
                count++;
            }

            return count;
        }
        /// <summary>
        /// Copies the page's Rows into a new list. After the first pass result.Count equals
        /// rowsCount, so the body runs once. Rows must not be null, since the caller only checks
        /// the page itself.
        /// </summary>
        private static List<ProductModel> ConvertToList(ListResult<ProductModel> productsListResult)
        {
            int rowsCount;
            List<ProductModel> result = new List<ProductModel>();
            do
            {
                rowsCount = productsListResult.Rows.Count;
                result.AddRange(productsListResult.Rows);
            }
            while (rowsCount > result.Count);

            return result;
        }
    }
}
