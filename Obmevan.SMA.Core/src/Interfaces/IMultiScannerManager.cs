/*
 * Contract for gathering all barcodes on the domain and building inventory items from a scanned
 * barcode-to-int dictionary, the current items and the actual update info.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Entities.Source.Inventory;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IMultiScannerManager
    {
        Task<List<string>> GatherDataAboutAllBarcodesOnDomain();
        /// <summary>
        /// Returns the updated item collection together with a list of strings; dataFromVbds
        /// defaults to null.
        /// </summary>
        Task<Tuple<ObservableCollection<InventoryItemModel>, List<string>>> CreateMultipleInventoryItemsAfterScan(
            Dictionary<string, int> scannedBarcodes, UpdateInvetoryItemInfo actualInfo, ObservableCollection<InventoryItemModel> currentInventoryItems, List<string> dataFromVbds = null);
        void SetLocalizedNotSpecifiedString(string localizedString);
    }
}
