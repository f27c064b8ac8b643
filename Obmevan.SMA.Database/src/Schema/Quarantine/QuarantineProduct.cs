/*
 * Defines the unregistered product row in QuarantineProductTable, which adds a linked document
 * name and optional id to the base product, and a method that builds such a product from a
 * catalogue-number autocomplete response.
 */
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using SQLite;
using System;

namespace Obmevan.SMA.Database.Schema.Quarantine
{
    [Serializable]
    [Table("QuarantineProductTable")]
    public class QuarantineProduct : BaseProduct
    {
        /// <summary>
        /// The conversion below sets neither linked document field, so its result has both as null.
        /// </summary>
        public string LinkedDocumentName { get; set; }
        public int? LinkedDocumentId { get; set; }

        /// <summary>
        /// This returns a new object and ignores this. AggregateState is read as in the temp
        /// version. Unlike the temp version, it keeps the response's ProductId and VendorName.
        /// </summary>
        public QuarantineProduct ConvertAutocompleteResponseToProduct(CatNumberAutoCompleteResponce response)
        {
            // A blank or whitespace AggregateState gives 0. Any other text must parse as a
            // PhysicalState name or number, case-sensitively, or Enum.Parse throws, and a numeric
            // string outside the defined members still parses. Pressure, SaraType, SolidForm,
            // Temperature and UnitSystem are cast to int for storage. Unlike Product's version,
            // MaterialName and IsMaterialTypeTwo are not copied, so they stay at their defaults.
            return new QuarantineProduct()
            {
                AggregateState = string.IsNullOrWhiteSpace(response.AggregateState) ? 0 : (int)Enum.Parse(typeof(PhysicalState), response.AggregateState),
                CatalogueName = response.CatalogueName,
                CatalogueNumber = response.CatalogueNumber,
                ContainerType = response.ContainerType,
                IsBiologicals = response.IsBiologicals,
                IsRadioisatope = response.IsRadioisatope,
                MaterialId = response.MaterialId,
                IsNonChemical = response.NonChemical,
                IsUserProvidedVendor = response.IsUserProvidedVendor,
                Pressure = (int)response.Pressure,
                ProductId = response.ProductId,
                SaraType = (int)response.SaraType,
                SolidForm = (int)response.SolidForm,
                Temperature = (int)response.Temperature,
                UnitSystem = (int)response.UnitSystem,
                VendorId = response.VendorId,
                VendorName = response.VendorName,
                VolumeUnit = response.VolumeUnit,
                Volume = response.Volume,
                Cas = response.Cas,
                VendorBarcode = response.VendorBarcode
            };
        }
    }
}
