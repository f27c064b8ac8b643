/*
 * Describes one product row as a serializable property bag: local and server product ids, vendor
 * details, physical state and volume, several quantity counts, catalogue and part numbers, price,
 * codes stored as plain ints, nuclide data, biological flags and a UGD text payload. HasUgd is the
 * only computed member, and SQLite skips it when mapping columns.
 */
using System;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Newtonsoft.Json;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Bases
{
    [System.Serializable]
    public class BaseProduct
    {
        /// <summary>
        /// Local key assigned by SQLite AutoIncrement; nullable, so an unsaved product can hold no
        /// id.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("ProductId")]
        public long? ProductId { get; set; }
        public int? ContainerType { get; set; }
        public long? VendorId { get; set; }
        public string VendorAddress { get; set; }
        public int VendorCountryId { get; set; }
        public string VendorCountryName { get; set; }
        public string VendorName { get; set; }
        public bool IsUserProvidedVendor { get; set; }
        public int AggregateState { get; set; }
        public double? Volume { get; set; }
        public string VolumeUnit { get; set; }
        public int UnitSystem { get; set; }
        public int Quantity { get; set; }
        public int InitialContainerQuantity { get; set; }
        public int QuantityFromServer { get; set; }
        public int? PartNumberId { get; set; }
        public string PartNumber { get; set; }
        public string CatalogueNumber { get; set; }
        public string CatalogueName { get; set; }
        public string Cas { get; set; }
        public string ExternalUrl { get; set; }
        public decimal? Price { get; set; }
        public string Currency { get; set; }
        public bool NonRegisteredContainer { get; set; }
        public int Pressure { get; set; }
        public int Temperature { get; set; }
        public int SaraType { get; set; }
        public int SolidForm { get; set; }
        /// <summary>
        /// Server-side id, kept apart from the local ProductId so that both can be held at once.
        /// </summary>
        public long? ProductIdFromServer { get; set; }
        public bool IsNonChemical { get; set; }
        public bool IsSelfReg { get; set; }
        public bool IsRadioisatope { get; set; }
        public double? Activity { get; set; }
        public DateTime? ReferenceDate { get; set; }
        public string ActivityUnits { get; set; }
        public int? NuclideId { get; set; }
        public double? HalfLife { get; set; }
        public string NuclideName { get; set; }
        public string Isotope { get; set; }
        public int? RadiotoxicityGroup { get; set; }
        public string NuclideFullName { get; set; }
        public bool IsBiologicals { get; set; }
        public bool IsRiskGroupOrganism { get; set; }
        public bool IsGmo { get; set; }
        public bool IsSsba { get; set; }
        public bool IsSubjectToQuarantine { get; set; }
        /// <summary>
        /// Stored as plain text rather than as a typed object.
        /// </summary>
        public string UgdData { get; set; }

        /// <summary>
        /// Marked Ignore, so it is never a column; true for any non-null, non-empty UgdData, e.g.
        /// "{}" gives true while "" or null give false.
        /// </summary>
        [Ignore]
        public bool HasUgd => !string.IsNullOrEmpty(UgdData);

        public string VendorBarcode { get; set; }

        public int FolderId { get; set; }

        public int? MaterialId { get; set; }
    }
}
