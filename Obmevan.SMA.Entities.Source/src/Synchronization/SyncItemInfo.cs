/*
 * Pairs a container's two barcodes with its folder and inventory item identifiers.
 */
namespace Obmevan.SMA.Entities.Source.Synchronization
{
    public class SyncItemInfo
    {
        public string CwBarcode { get; set; }

        public string VendorBarcode { get; set; }

        public int FolderId { get; set; }

        public int InventoryItemId { get; set; }
    }
}
