/*
 * Describes one container row as a serializable set of nullable and plain properties: a
 * ContainerId key, a ProductId link, barcode and RFID codes, owner and folder ids with their
 * names, expiry, delivery and timestamp dates, coordinates, status, a quantity and several flags.
 * It holds no logic, and its SQLite attributes only map ContainerId to its column as the key.
 */
using System;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Bases
{
    [System.Serializable]
    public class BaseContainer
    {
        /// <summary>
        /// Nullable key with no AutoIncrement attribute, unlike ProductId in BaseProduct.
        /// </summary>
        [PrimaryKey, Column("ContainerId")]
        public long? ContainerId { get; set; }
        public long? ProductId { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// Virtual, so a derived type can override how the rule is read or stored.
        /// </summary>
        public virtual string GenerationRule { get; set; }
        public int? OwnerId { get; set; }
        public string OwnerName { get; set; }
        public DateTime? ExpireDate { get; set; }
        public int Status { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public bool IsFromStocktake { get; set; }
        public bool IsSetAside { get; set; }
        public int? FolderId { get; set; }
        public string FolderName { get; set; }
        public string Note { get; set; }
        public string OrderNumber { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? TimeStamp { get; set; }
        public bool VendorBarcodeUsedAsBarcode { get; set; }
        public string Rfid { get; set; }
        public int ContainerQuantity { get; set; }
        public bool IsThisContainerCreatedThroughMoveAction { get; set; }
    }
}
