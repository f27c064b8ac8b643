/*
 * Contract for building inventory items from a list of scanned RFID tags against the current
 * items, setting a localized not-specified string and sending one tag to the server.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Entities.Source.Inventory;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IRfidPCPairsManager
    {
        Task<ObservableCollection<InventoryItemModel>> CreateMultipleInventoryItemsAfterRfidScan(
            List<string> scannedRfids, UpdateInvetoryItemInfo actualInfo,
            ObservableCollection<InventoryItemModel> currentInventoryItems);
        void SetLocalizedNotSpecifiedString(string localizedString);
        Task SendRfidTagToServer(string tag);
    }
}
