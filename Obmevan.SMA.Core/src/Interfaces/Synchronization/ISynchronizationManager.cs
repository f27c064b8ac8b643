/*
 * Declares the inventory synchronization contract. One asynchronous call synchronizes a batch of
 * items and returns a SynchronizationResult. Six events let subscribers follow progress,
 * description text, errors, start, finish and each synchronized barcode.
 */
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Synchronization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace Obmevan.SMA.Core.Interfaces.Synchronization
{
    public interface ISynchronizationManager
    {
        event EventHandler<int> ProgressChanged;
        event EventHandler<string> DescriptionChanged;
        event EventHandler<SynchronizationError> ErrorRaised;
        event EventHandler<EventArgs> Started;
        event EventHandler<string> Finished;
        event EventHandler<SyncItemInfo> BarcodeSynchronized;

        /// <summary>
        /// isNeedSendEvent defaults to true, and isSbMode defaults to false. The tuple carrying
        /// extra barcodes to download defaults to null.
        /// </summary>
        Task<SynchronizationResult> SynchronizeInventoryItemAsync(IEnumerable<InvetoryItem> items, bool isNeedSendEvent = true, bool isSbMode = false, Tuple<List<string>, bool, bool, string> listOfAdditionalBarcodesToDownloadData = null);
    }
}
