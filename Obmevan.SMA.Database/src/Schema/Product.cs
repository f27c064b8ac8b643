using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Newtonsoft.Json;
using System;
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    /// <summary>
    /// Maps to "ProductTable", the table for registered products.
    /// </summary>
    [Serializable]
    [Table("ProductTable")]
    public class Product : BaseProduct
    {
        public string MaterialName { get; set; }
        public bool IsMaterialTypeTwo { get; set; }
        public string DocumentName { get; set; }

        /// <summary>
        /// This is an instance method, but it builds a new Product and never reads or changes this.
        /// As in the temp version, a blank AggregateState becomes 0 and any other value is parsed by
        /// PhysicalState name or number. The enum fields are stored as their integer values.
        /// </summary>
        public Product ConvertAutocompleteResponseToProduct(CatNumberAutoCompleteResponce response)
        {
            return new Product()
            {
                AggregateState = string.IsNullOrWhiteSpace(response.AggregateState) ? 0 : (int)Enum.Parse(typeof(PhysicalState), response.AggregateState),
                CatalogueName = response.CatalogueName,
                CatalogueNumber = response.CatalogueNumber,
                ContainerType = response.ContainerType,
                IsBiologicals = response.IsBiologicals,
                IsRadioisatope = response.IsRadioisatope,
                IsMaterialTypeTwo = response.IsMaterialTypeTwo,
                MaterialId = response.MaterialId,
                MaterialName = response.MaterialName,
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
