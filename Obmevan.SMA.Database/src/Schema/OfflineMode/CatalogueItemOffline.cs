/*
 * Stores a server catalogue item in a local SQLite table and converts between the two shapes.
 * GetCatalogueItemOffline copies a ProductCatalogueItem into a row, turning enums into ints and
 * UgdData into a JSON string; GetCatalogueItem reverses this, casting the ints back to enums and
 * parsing the JSON. The server ProductId travels through ProductIdFromServer, while the row's own
 * ProductId is only a local key. Two Ignore properties build display text from stored fields.
 */
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Newtonsoft.Json;
using SQLite;

namespace Obmevan.SMA.Database.Schema.OfflineMode
{
    [Table("CatalogueItemOfflineTable")]
    public class CatalogueItemOffline
    {
        /// <summary>
        /// Local key from SQLite AutoIncrement; neither converter reads or sets it, so it never
        /// reaches a ProductCatalogueItem.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("ProductId")]
        public long ProductId { get; set; }

        /// <summary>
        /// Holds ProductCatalogueItem.ProductId; GetCatalogueItem puts it back into ProductId.
        /// </summary>
        public long? ProductIdFromServer { get; set; }

        /// <summary>
        /// Kept as text here, unlike the int field of the same name in BaseProduct, and copied
        /// as-is in both directions.
        /// </summary>
        public string AggregateState { get; set; }

        public string CatalogueName { get; set; }

        public string CatalogueNumber { get; set; }

        public string ContainerName { get; set; }

        public int? ContainerType { get; set; }

        public bool IsBiologicals { get; set; }

        public bool IsMaterialTypeTwo { get; set; }

        public bool IsRadioisatope { get; set; }

        public bool IsSelfRegistration { get; set; }

        public int? MaterialId { get; set; }

        public string MaterialName { get; set; }

        public bool NonChemical { get; set; }

        public long? PreferredVendorId { get; set; }

        public string PreferredVendorName { get; set; }

        public int Pressure { get; set; }

        public int SaraType { get; set; }

        public int SolidForm { get; set; }

        public int Temperature { get; set; }

        /// <summary>
        /// Holds the NumberSystem enum as its int value; SaraType, SolidForm, Temperature and
        /// Pressure are stored the same way, each with its own enum.
        /// </summary>
        public int UnitSystem { get; set; }

        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public string VolumeUnit { get; set; }

        public double? Volume { get; set; }

        public double? VolumeInitial { get; set; }

        public string TextVolumeUnit { get; set; }

        public string Cas { get; set; }

        /// <summary>
        /// JSON text of the item's UgdData, or null when the item had none.
        /// </summary>
        public string UgdData { get; set; }

        /// <summary>
        /// Named differently from IsUnRegistered on ProductCatalogueItem; the two converters map
        /// one onto the other.
        /// </summary>
        public bool IsNonRegistred { get; set; }

        public string VendorBarcode { get; set; }

        /// <summary>
        /// Display text that is not stored as a column; CatalogueName "Acetone" with ContainerName
        /// "Bottle" gives "Acetone / Bottle".
        /// </summary>
        [Ignore]
        public string CatalogueNameAndContainerName
        {
            get
            {
                // A null or empty ContainerName drops the separator and returns CatalogueName
                // alone, which may itself be null.
                if (!string.IsNullOrEmpty(ContainerName))
                {
                    return CatalogueName + " / " + ContainerName;
                };
                return CatalogueName;
            }
        }

        /// <summary>
        /// Uses VolumeInitial, not Volume, and shows null as 0: VolumeInitial 2.5 with VolumeUnit
        /// "L" gives "2.5 L", and both null give "0 " with a trailing space; the number is
        /// formatted with the current culture.
        /// </summary>
        [Ignore]
        public string VolumeDescription => $"{VolumeInitial.GetValueOrDefault()} {VolumeUnit}";

        /// <summary>
        /// Builds a new, unsaved row from a server item; the argument is dereferenced without a
        /// null check, and ProductId stays at its default for the local key.
        /// </summary>
        public static CatalogueItemOffline GetCatalogueItemOffline(ProductCatalogueItem catalogueItem)
        {
            // Enum fields are cast to int, and UgdData is serialized only when present, so a null
            // payload stays null instead of becoming the text "null".
            var catalogueItemOffline = new CatalogueItemOffline
            {
                ProductIdFromServer = catalogueItem.ProductId,
                AggregateState = catalogueItem.AggregateState,
                CatalogueName = catalogueItem.CatalogueName,
                CatalogueNumber = catalogueItem.CatalogueNumber,
                ContainerName = catalogueItem.ContainerName,
                ContainerType = catalogueItem.ContainerType,
                IsBiologicals = catalogueItem.IsBiologicals,
                IsMaterialTypeTwo = catalogueItem.IsMaterialTypeTwo,
                IsRadioisatope = catalogueItem.IsRadioisatope,
                IsSelfRegistration = catalogueItem.IsSelfRegistration,
                MaterialId = catalogueItem.MaterialId,
                MaterialName = catalogueItem.MaterialName,
                NonChemical = catalogueItem.NonChemical,
                UnitSystem = (int)catalogueItem.UnitSystem,
                Volume = catalogueItem.Volume,
                VolumeInitial = catalogueItem.VolumeInitial,
                VolumeUnit = catalogueItem.VolumeUnit,
                TextVolumeUnit = catalogueItem.TextVolumeUnit,
                VendorId = catalogueItem.VendorId,
                VendorName = catalogueItem.VendorName,
                PreferredVendorId = catalogueItem.PreferredVendorId,
                PreferredVendorName = catalogueItem.PreferredVendorName,
                SaraType = (int)catalogueItem.SaraType,
                SolidForm = (int)catalogueItem.SolidForm,
                Temperature = (int)catalogueItem.Temperature,
                Pressure = (int)catalogueItem.Pressure,
                Cas = catalogueItem.Cas,
                UgdData = catalogueItem.UgdData != null ? JsonConvert.SerializeObject(catalogueItem.UgdData) : null,
                IsNonRegistred = catalogueItem.IsUnRegistered,
                VendorBarcode = catalogueItem.VendorBarcode
            };
            return catalogueItemOffline;
        }

        /// <summary>
        /// Turns a stored row back into a ProductCatalogueItem, passing null straight through as
        /// null.
        /// </summary>
        public static ProductCatalogueItem GetCatalogueItem(CatalogueItemOffline catalogueItemOffline)
        {
            if (catalogueItemOffline == null)
            {
                return null;
            }

            // The int-to-enum casts succeed for any stored number, even one with no named member;
            // a stored UgdData string is parsed by JsonConvert, which throws on malformed JSON.
            var catalogueItem = new ProductCatalogueItem
            {
                ProductId = catalogueItemOffline.ProductIdFromServer,
                AggregateState = catalogueItemOffline.AggregateState,
                CatalogueName = catalogueItemOffline.CatalogueName,
                CatalogueNumber = catalogueItemOffline.CatalogueNumber,
                ContainerName = catalogueItemOffline.ContainerName,
                ContainerType = catalogueItemOffline.ContainerType,
                IsBiologicals = catalogueItemOffline.IsBiologicals,
                IsMaterialTypeTwo = catalogueItemOffline.IsMaterialTypeTwo,
                IsRadioisatope = catalogueItemOffline.IsRadioisatope,
                IsSelfRegistration = catalogueItemOffline.IsSelfRegistration,
                MaterialId = catalogueItemOffline.MaterialId,
                MaterialName = catalogueItemOffline.MaterialName,
                NonChemical = catalogueItemOffline.NonChemical,
                UnitSystem = (Entities.Source.Enums.NumberSystem)catalogueItemOffline.UnitSystem,
                Volume = catalogueItemOffline.Volume,
                VolumeInitial = catalogueItemOffline.VolumeInitial,
                VolumeUnit = catalogueItemOffline.VolumeUnit,
                TextVolumeUnit = catalogueItemOffline.TextVolumeUnit,
                VendorId = catalogueItemOffline.VendorId,
                VendorName = catalogueItemOffline.VendorName,
                PreferredVendorId = catalogueItemOffline.PreferredVendorId,
                PreferredVendorName = catalogueItemOffline.PreferredVendorName,
                SaraType = (Entities.Source.Enums.SaraContainerTypes)catalogueItemOffline.SaraType,
                SolidForm = (Entities.Source.Enums.SolidForm)catalogueItemOffline.SolidForm,
                Temperature = (Entities.Source.Enums.WeatherConditionsTemperature)catalogueItemOffline.Temperature,
                Pressure = (Entities.Source.Enums.WeatherConditionsPressure)catalogueItemOffline.Pressure,
                Cas = catalogueItemOffline.Cas,
                UgdData = catalogueItemOffline.UgdData != null ? JsonConvert.DeserializeObject<UgdData>(catalogueItemOffline.UgdData) : null,
                IsUnRegistered = catalogueItemOffline.IsNonRegistred,
                VendorBarcode = catalogueItemOffline.VendorBarcode
            };
            return catalogueItem;
        }
    }
}
