/*
 * Sends a stocktake's reconciliation items to the server one per request and reports the work
 * through events. StartSynchronization raises Started first. For each item it raises a "send"
 * progress and description pair, awaits the single-item request, then raises a second pair built
 * from the response, plus ErrorRaised for failures and ReconciliationItemSynchronized when the
 * item fully completed. Finished ends the run with an error message, or null when no item failed.
 * A non-Ok service status is turned into a response object instead of an exception, so the loop
 * carries on past failed items.
 */
using Obmevan.SMA.BL.Interfaces.Reconciliation;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Services.Enums;

namespace Obmevan.SMA.BL.Managers.Reconciliation
{
    public class ReconciliationManager : IReconciliationManager
    {
        private readonly IServiceClient _client;
        private readonly ILocalStorage _localStorage;

        public event EventHandler<int> ProgressChanged;
        public event EventHandler<string> DescriptionChanged;
        public event EventHandler<ReconciliationItemError> ErrorRaised;
        public event EventHandler<EventArgs> Started;
        public event EventHandler<string> Finished;
        public event EventHandler<string> ReconciliationItemSynchronized;

        public ReconciliationManager(IServiceClient client, ILocalStorage localStorage)
        {
            _client = client;
            _localStorage = localStorage;
        }

        private void RaiseProgressChanged(int progress)
        {
            ProgressChanged?.Invoke(this, progress);
        }

        private void RaiseChangeDescription(string description)
        {
            DescriptionChanged?.Invoke(this, description);
        }

        private void RaiseErrorRaised(ReconciliationItemError error)
        {
            ErrorRaised?.Invoke(this, error);
        }

        private void StartedRaised()
        {
            Started?.Invoke(this, EventArgs.Empty);
        }

        private void FinishedRaised(string message)
        {
            Finished?.Invoke(this, message);
        }

        private void ReconciliationItemSynchronizedRaised(string barcode)
        {
            ReconciliationItemSynchronized?.Invoke(this, barcode);
        }

        public async Task StartSynchronization(ReconciliationRequest request)
        {
            // Progress counts the items finished before the current one, so with 4 items the
            // reported values are 0, 25, 50 and 75. An empty list skips the loop, so there is no
            // division by zero and Started is followed directly by Finished(null).
            var currentSynchItemsCount = 0;
            var totalSynchItemsCount = request.ReconciliationItems.Count;
            var hasAnyErrors = false;

            StartedRaised();

            foreach (var syncItem in request.ReconciliationItems)
            {
                // Each item produces two progress notifications with the same percentage: one
                // before sending and one after the response.
                CalculateSyncProgressAndNotify(currentSynchItemsCount, totalSynchItemsCount, syncItem);

                var response = await SynchronizeReconciliationItem(request.StocktakeId, request.StocktakeFolderId, syncItem);

                // The flag is passed by ref so the overload can set it. It is only ever set to
                // true, so one failed item makes the whole run report errors.
                CalculateSyncProgressAndNotify(syncItem.Barcode, currentSynchItemsCount, totalSynchItemsCount, response, ref hasAnyErrors);

                // Items that only partly succeeded get no synchronized notification, so listeners
                // must not treat an item as done without this event.
                if (response.IsFullComplete)
                {
                    ReconciliationItemSynchronizedRaised(syncItem.Barcode);
                }

                currentSynchItemsCount++;
            }

            // A null message tells listeners that every item went through without a server or
            // reconciliation error.
            FinishedRaised(hasAnyErrors ? "Synchronization errors detected" : null);
        }

        /// <summary>
        /// The checks run in sequence, and each later match overwrites the description, so Complete
        /// wins over a reconciliation error, which wins over a server error. When no flag is set,
        /// the description stays null. Both error events can fire for one response, and only the
        /// first entry of response.Errors is forwarded.
        /// </summary>
        private void CalculateSyncProgressAndNotify(string barcode, int currentSynchItemsCount,
            int totalSynchItemsCount, ReconciliationResponse response, ref bool hasAnyErrors)
        {
            // The multiplication is done in float and then truncated, so 1 of 3 items gives 33.33,
            // which becomes 33.
            var progress = (int)((currentSynchItemsCount * 100f) / totalSynchItemsCount);

            string description = null;

            if (response.IsServerError)
            {
                description = "Server error";

                hasAnyErrors = true;

                RaiseErrorRaised(new ReconciliationItemError
                {
                    Barcode = barcode,
                    Error = Entities.Source.Enums.Reconciliation.ReconciliationItemErrorEnum.ServerError
                });
            }

            if (response.IsAnyReconciliationError)
            {
                description = "Reconciliation errors detected";

                hasAnyErrors = true;

                RaiseErrorRaised(new ReconciliationItemError
                {
                    Barcode = barcode,
                    Error = response.Errors.First().Error
                });
            }

            if (response.IsFullComplete)
            {
                description = "Complete";
            }

            RaiseProgressChanged(progress);
            RaiseChangeDescription(description);
        }

        private void CalculateSyncProgressAndNotify(int currentSynchItemsCount, int totalSynchItemsCount, ReconciliationItem reconciliationItem)
        {
            var progress = (int)((currentSynchItemsCount * 100f) / totalSynchItemsCount);
            var description = $"Send {reconciliationItem.Barcode} to server";

            RaiseProgressChanged(progress);
            RaiseChangeDescription(description);
        }

        /// <summary>
        /// Wraps one item in a fresh request that carries the same stocktake and folder ids, so the
        /// server sees a separate call for each item.
        /// </summary>
        private async Task<ReconciliationResponse> SynchronizeReconciliationItem(string stocktakeId, int stocktakeFolderId, ReconciliationItem item)
        {
            var reconciliationRequest = new ReconciliationRequest()
            {
                StocktakeId = stocktakeId,
                StocktakeFolderId = stocktakeFolderId,
                ReconciliationItems = new List<ReconciliationItem>
                {
                    item
                }
            };

            return await UpdateReconciliationInventory(reconciliationRequest);
        }

        private async Task<ReconciliationResponse> UpdateReconciliationInventory(ReconciliationRequest request)
        {
            var updateResponse = await _client.UpdateReconciliationInventory(request);

            // A non-Ok status yields a response with only ServerErrorMessage populated, so the
            // caller gets a response object rather than an exception.
            if (updateResponse.Status != GeneralResponseStatus.Ok)
            {
                return new ReconciliationResponse
                {
                    ServerErrorMessage = updateResponse.ErrorMessage
                };
            }

            return updateResponse.Result;
        }
    }
}
