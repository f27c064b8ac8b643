using System;
using System.Collections.Generic;
using Obmevan.SMA.Entities.Source.Geolocation;
using Obmevan.SMA.Entities.Source.Sisot;

namespace Obmevan.SMA.Entities.Source.Inventory
{
    /// <summary>
    /// One local change sent to the server: what was done to which container.
    /// </summary>
    public class InvetoryItem
    {
        public Guid Guid { get; set; }

        public int InventoryItemId { get; set; }

        public InventoryAction Action { get; set; }

        public ProductModel ProductModel { get; set; }

        public bool IsUniqueBarcode { get; set; }

        public bool IsBarcodesOutsidersExist { get; set; }
    }

    /// <summary>
    /// What the user chose for a scanned item (folder, owner, action, quantity) and what changed.
    /// </summary>
    public class UpdateInvetoryItemInfo
    {
        public int FolderId { get; set; }

        public string FolderFullPath { get; set; }

        public int? OwnerId { get; set; }

        public string OwnerName { get; set; }

        public int ActionId { get; set; }

        public int InventoryItemId { get; set; }

        public int Quantity { get; set; }

        public bool IsVendorBarcodeScaned { get; set; }

        public bool IsContainerNonRegistered { get; set; }

        public bool IsEditContainer { get; set; }

        public bool IsBarcodeChanged { get; set; }

        public string CatalogueNameUpdated { get; set; }

        public List<string> ListOfBarcodesFromTheSameProduct { get; set; }
    }

    public class ScanInfo
    {
        public DateTime ScanDateTime { get; set; }

        public GeolocationCoordinate Coordinate { get; set; }
    }

    public enum ContainerStatus
    {
        New
    }
}
