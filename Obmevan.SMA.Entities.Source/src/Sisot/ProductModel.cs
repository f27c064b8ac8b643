/*
 * Defines the product and container shapes exchanged with the server and passed around the app. A
 * ProductModel carries catalogue, vendor, hazard and radioactivity data and holds a sequence of
 * ContainerModel entries. QuarantineContainerModel is a leaner container shape without the
 * radioactivity and biological fields. GetContainersRequest asks for containers by barcode, and
 * InventoryResult reports per-item outcomes keyed by Guid. Apart from the ProductModel
 * constructor, these types hold data only.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Ugd.Data;

namespace Obmevan.SMA.Entities.Source.Sisot
{
    /// <summary>
    /// A registered product with its containers, as the server sends and receives it.
    /// </summary>
    [Serializable]
    public class ProductModel
    {
        /// <summary>
        /// Nullable ids such as ProductId and LocalContainerId can be absent, and null is distinct
        /// from 0.
        /// </summary>
        public long? ProductId { get; set; }
        public long? LocalContainerId { get; set; }
        public int? ContainerType { get; set; }
        public double? Volume { get; set; }
        public string VolumeUnit { get; set; }
        /// <summary>
        /// Quantity, InitialContainerQuantity and QuantityFromServer are independent ints that
        /// default to 0; nothing here keeps them in step.
        /// </summary>
        public int Quantity { get; set; }
        public int InitialContainerQuantity { get; set; }
        public int QuantityFromServer { get; set; }
        public long? VendorId { get; set; }
        public string VendorName { get; set; }
        public string VendorAddress { get; set; }
        /// <summary>
        /// VendorCountryId is a plain int, so an unset country reads as 0, while VendorId is
        /// nullable.
        /// </summary>
        public int VendorCountryId { get; set; }
        public string VendorCountryName { get; set; }
        public bool IsUserProvidedVendor { get; set; }
        /// <summary>
        /// Typed by an enum with no named members, so in C# it holds any integer, and it defaults
        /// to 0.
        /// </summary>
        public PhysicalState AggregateState { get; set; }
        public string Cas { get; set; }
        public string ExternalUrl { get; set; }
        /// <summary>
        /// CatalogueName and InitialCatalogName are separate strings; setting one leaves the other
        /// unchanged.
        /// </summary>
        public string CatalogueName { get; set; }
        public string InitialCatalogName { get; set; }
        public string CatalogueNumber { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so through this type callers replace the whole sequence rather
        /// than add to it.
        /// </summary>
        public IEnumerable<ContainerModel> Containers { get; set; }
        public int UnitSystem { get; set; }
        public decimal? Price { get; set; }
        public string Currency { get; set; }
        public WeatherConditionsPressure Pressure { get; set; }
        public WeatherConditionsTemperature Temperature { get; set; }
        /// <summary>
        /// SaraType uses a memberless enum while ContainerType is a nullable int; the two are not
        /// linked here.
        /// </summary>
        public SaraContainerTypes SaraType { get; set; }
        public SolidForm SolidForm { get; set; }
        public int? PartNumberId { get; set; }
        public string PartNumber { get; set; }
        public bool NonChemical { get; set; }
        public bool IsSelfRegistration { get; set; }
        public bool IsNonRegistred { get; set; }
        public bool ProductCreationEnabled { get; set; }
        public string MaterialName { get; set; }
        public bool IsMaterialTypeTwo { get; set; }
        public string DocumentName { get; set; }
        public int LinkedDocumentId { get; set; }
        public string LinkedDocumentName { get; set; }
        public double? SpecGravity { get; set; }
        public SpecialGenerationRulesEnum SpecialGenerationRule { get; set; }
        /// <summary>
        /// These radioactivity and biological fields are repeated on ContainerModel; nothing in
        /// this file copies values between product and container.
        /// </summary>
        public bool IsRadioisatope { get; set; }
        public double? Activity { get; set; }
        public string ActivityUnits { get; set; }
        /// <summary>
        /// HalfLife, Activity and ReferenceDate are stored as given; no decay is computed from them
        /// here.
        /// </summary>
        public double? HalfLife { get; set; }
        public int? NuclideId { get; set; }
        public string NuclideName { get; set; }
        public string Isotope { get; set; }
        public string NuclideFullName { get; set; }
        public int? RadiotoxicityGroup { get; set; }
        public DateTime? ReferenceDate { get; set; }
        public bool IsBiologicals { get; set; }
        public bool IsRiskGroupOrganism { get; set; }
        public bool IsGmo { get; set; }
        public bool IsSsba { get; set; }
        public bool IsSubjectToQuarantine { get; set; }
        public int FolderId { get; set; }
        public string FolderName { get; set; }
        public int? MaterialId { get; set; }
        public UgdData UgdData { get; set; }
        public string VendorBarcode { get; set; }

        /// <summary>
        /// Containers starts as an empty list, so a newly built product enumerates zero containers
        /// instead of failing on null.
        /// </summary>
        public ProductModel()
        {
            Containers = new List<ContainerModel>();
        }
    }

    /// <summary>
    /// A registered container of a product.
    /// </summary>
    [Serializable]
    public class ContainerModel
    {
        /// <summary>
        /// A container can carry a server ContainerId, a TempContainerId, or neither; this type
        /// does not require either one.
        /// </summary>
        public long? ContainerId { get; set; }
        public long? TempContainerId { get; set; }
        public string Barcode { get; set; }
        public string Rfid { get; set; }
        public bool VendorBarcodeUsedAsBarcode { get; set; }
        public BarcodeGenerationRule GenerationRule { get; set; }
        public int? OwnerId { get; set; }
        public string OwnerName { get; set; }
        public DateTime? ExpireDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public ContainerStateEnum Status { get; set; }
        public bool IsFromStocktake { get; set; }
        public bool IsSetAside { get; set; }
        public int? FolderId { get; set; }
        public string FolderName { get; set; }
        /// <summary>
        /// FolderMaterialId is a non-nullable int beside a nullable FolderId, so it reads 0 when
        /// unset.
        /// </summary>
        public int FolderMaterialId { get; set; }
        public string Note { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// Nullable here, so a missing scan location stays null; QuarantineContainerModel uses
        /// plain doubles instead.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public DateTime? ScanTimeStamp { get; set; }
        public bool IsRadioisatope { get; set; }
        public double? Activity { get; set; }
        public string ActivityUnits { get; set; }
        public double? HalfLife { get; set; }
        public int? NuclideId { get; set; }
        public string NuclideName { get; set; }
        public string Isotope { get; set; }
        public string NuclideFullName { get; set; }
        public int? RadiotoxicityGroup { get; set; }
        public DateTime? ReferenceDate { get; set; }
        public bool IsBiologicals { get; set; }
        public bool IsRiskGroupOrganism { get; set; }
        public bool IsGmo { get; set; }
        public bool IsSsba { get; set; }
        public bool IsSubjectToQuarantine { get; set; }
    }

    /// <summary>
    /// A container of a quarantined (not registered) product.
    /// </summary>
    [Serializable]
    public class QuarantineContainerModel
    {
        /// <summary>
        /// Uses LocalContainerId where ContainerModel has TempContainerId, and has no
        /// FolderMaterialId, radioactivity or biological fields.
        /// </summary>
        public long? ContainerId { get; set; }
        public long? LocalContainerId { get; set; }
        public string Barcode { get; set; }
        public string Rfid { get; set; }
        public bool VendorBarcodeUsedAsBarcode { get; set; }
        public BarcodeGenerationRule GenerationRule { get; set; }
        public int? OwnerId { get; set; }
        public string OwnerName { get; set; }
        public DateTime? ExpireDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public ContainerStateEnum Status { get; set; }
        public bool IsFromStocktake { get; set; }
        public bool IsSetAside { get; set; }
        public int? FolderId { get; set; }
        public string FolderName { get; set; }
        public string Note { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// Non-nullable, so an unset location reads as 0.0 and cannot be told apart from a real
        /// zero coordinate.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTime? ScanTimeStamp { get; set; }
    }

    /// <summary>
    /// Asks the server for containers by their barcodes.
    /// </summary>
    public class GetContainersRequest
    {
        /// <summary>
        /// The barcodes are sent as listed; this type does not remove duplicates or empty entries.
        /// </summary>
        public List<string> Barcodes { get; set; }
    }

    /// <summary>
    /// The server's answer to a batch of inventory changes.
    /// </summary>
    public class InventoryResult
    {
        /// <summary>
        /// The result of each item by its Guid: None when it was applied, else why not.
        /// </summary>
        public Dictionary<Guid, SisotError> Results { get; set; }
    }
}
