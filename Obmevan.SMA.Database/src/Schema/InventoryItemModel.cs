/*
 * Describes one inventory line item in the InventoryItemModel table, keyed by an auto-incremented
 * Id and also carrying a Guid. It records the container's barcode, catalogue name, folder and
 * location, plus a set of boolean flags named for what changed, such as folder, owner, status,
 * edit, delete or new, and for whether the item can be synced.
 */
using System;
using SQLite;
using Obmevan.SMA.Entities.Source.Items;

namespace Obmevan.SMA.Database.Schema
{
    [Table("InventoryItemModel")]
    public class InventoryItemModel
    {
        [PrimaryKey, AutoIncrement]
        [Column("Id")]
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Barcode { get; set; }
        public string CatalogName { get; set; }
        public int FolderId { get; set; }
        public string FolderName { get; set; }
        public string Location { get; set; }
        public bool IsServerContainer { get; set; }
        public bool IsNonRegContainer { get; set; }
        /// <summary>
        /// Two nullable ids are kept, ContainerId and LocalContainerId, so an item can have either
        /// one, both or neither.
        /// </summary>
        public long? ContainerId { get; set; }
        public long? LocalContainerId { get; set; }
        public bool IsFolderChanged { get; set; }
        public bool IsOwnerChanged { get; set; }
        public bool IsStatusChanged { get; set; }
        public bool IsEditContainer { get; set; }
        public bool IsContainerWithError { get; set; }
        public bool IsNewRequest { get; set; }
        public bool IsNewContainer { get; set; }
        /// <summary>
        /// The vendor flag is stored separately from the barcode fields below, so a maintainer must
        /// keep IsVendorBarcode, CwBarcode and VendorBarcode consistent when setting them.
        /// </summary>
        public bool IsVendorBarcode { get; set; }
        public string CwBarcode { get; set; }
        public string VendorBarcode { get; set; }
        public int Quantity { get; set; }
        public bool IsDeleteContainer { get; set; }
        public bool IsThisItemCanBeSynched { get; set; }

        public bool IsThisItemStoreOutsideBarcodes { get; set; }
    }


}
