/*
 * Turns several product shapes into rows for "TempProductTable". A registered Product or a
 * QuarantineProduct becomes a TempProduct through implicit operators, so a plain assignment or an
 * argument of type TempProduct runs the conversion silently. An autocomplete response and any
 * BaseProduct go through instance methods that never read the instance they are called on. Every
 * path sets ProductId to null, so each result must be inserted before it has a local key. The
 * three product copies mark the row with IsRedactServerProduct, while the autocomplete path leaves
 * it false and sets Source instead.
 */
using System;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using SQLite;

namespace Obmevan.SMA.Database.Schema.Temp
{
    /// <summary>
    /// The temp product table holds edited or newly created products until they are synced.
    /// </summary>
    [Table("TempProductTable")]
    public class TempProduct : BaseProduct
    {
        /// <summary>
        /// The Product and autocomplete conversions fill this in. The QuarantineProduct conversion
        /// sets it to null, and the BaseProduct conversion leaves it unset, so code reading it must
        /// handle null.
        /// </summary>
        public string MaterialName { get; set; }
        /// <summary>
        /// This is copied from Product or the autocomplete response. It is forced to false from a
        /// QuarantineProduct and left at the default false by the BaseProduct conversion, so false
        /// does not prove the source said false.
        /// </summary>
        public bool IsMaterialTypeTwo { get; set; }

        /// <summary>
        /// None of the four conversions copies a value here. Three assign 0.0 and the autocomplete
        /// path leaves the default 0.0, so any nonzero value must be written after conversion.
        /// </summary>
        public double SpecGravity { get; set; }

        #region Local Table use
        /// <summary>
        /// This is true after the Product, QuarantineProduct and BaseProduct conversions. It stays
        /// false after the autocomplete conversion, so it separates copies of existing products
        /// from products built from a lookup.
        /// </summary>
        public bool IsRedactServerProduct { get; set; }
        /// <summary>
        /// Only the autocomplete conversion assigns this, to MappingNetwork. The other conversions
        /// leave the enum's default value, so that value alone does not show where the row came
        /// from.
        /// </summary>
        public VendorBarcodesSource Source { get; set; }
        /// <summary>
        /// No conversion shown sets this, so every converted row starts with false.
        /// </summary>
        public bool IsThisProductFromVbdsDirectly { get; set; }
        /// <summary>
        /// No conversion shown sets this, so every converted row starts with false.
        /// </summary>
        public bool ProductCreationEnabled { get; set; }
        /// <summary>
        /// No conversion shown sets this, so every converted row starts at 0.
        /// </summary>
        public int SpecialGenerationRule { get; set; }
        /// <summary>
        /// No conversion shown sets this, so every converted row starts with null.
        /// </summary>
        public string InitialCatalogName { get; set; }
        #endregion

        #region Local Table user for Syncronization purpose

        /// <summary>
        /// No conversion fills this in, even though VendorBarcode is copied on all four paths.
        /// After conversion it stays null until other code sets it.
        /// </summary>
        public string VendorBarcodeForSynchronizationPurposes { get; set; }

        /// <summary>
        /// Only the Product conversion gives this a value. The autocomplete and BaseProduct paths
        /// never assign it, so it stays null there too.
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// QuarantineProduct declares a property with the same name, so the QuarantineProduct
        /// conversion copies it straight across. The Product and BaseProduct conversions clear it,
        /// and the autocomplete path leaves it null.
        /// </summary>
        public string LinkedDocumentName { get; set; }
        /// <summary>
        /// This follows the same rules as LinkedDocumentName. Both fields are set or cleared
        /// together on every path, so they stay consistent.
        /// </summary>
        public int? LinkedDocumentId { get; set; }
        #endregion

        /// <summary>
        /// IsRedactServerProduct is set to true because the source already exists on the server.
        /// ProductId is null until the row is inserted locally. A blank catalogue number becomes
        /// null, and a blank or "0" activity unit becomes "Bq". Linked document fields are cleared,
        /// while DocumentName is kept.
        /// </summary>
        public static implicit operator TempProduct(Product regProduct)
        {
            // A null Product throws NullReferenceException at the first member read. ActivityUnits
            // is normalized by whitespace and exact ordinal match. For example, "" and "0" become
            // "Bq", "mCi" is kept, and " 0 " is kept because it is neither blank nor equal to "0".
            // A CatalogueNumber of "   " becomes null. UgdData is not assigned here, so it is not
            // carried over from Product.
            return new TempProduct
            {
                ProductId = null,
                IsRedactServerProduct = true,
                MaterialId = regProduct.MaterialId,
                MaterialName = regProduct.MaterialName,
                IsMaterialTypeTwo = regProduct.IsMaterialTypeTwo,
                SpecGravity = 0.0,
                NonRegisteredContainer = false,
                ProductIdFromServer = regProduct.ProductIdFromServer,
                SolidForm = regProduct.SolidForm,
                CatalogueNumber = string.IsNullOrWhiteSpace(regProduct.CatalogueNumber) ? null : regProduct.CatalogueNumber,
                VendorId = regProduct.VendorId,
                VendorName = regProduct.VendorName,
                VendorAddress = regProduct.VendorAddress,
                VendorCountryId = regProduct.VendorCountryId,
                VendorCountryName = regProduct.VendorCountryName,
                IsUserProvidedVendor = regProduct.IsUserProvidedVendor,
                ContainerType = regProduct.ContainerType,
                CatalogueName = regProduct.CatalogueName,
                Cas = regProduct.Cas,
                Pressure = regProduct.Pressure,
                SaraType = regProduct.SaraType,
                Volume = regProduct.Volume,
                Temperature = regProduct.Temperature,
                VolumeUnit = regProduct.VolumeUnit,
                ExternalUrl = null,
                Price = regProduct.Price,
                UnitSystem = regProduct.UnitSystem,
                PartNumber = regProduct.PartNumber,
                PartNumberId = regProduct.PartNumberId,
                AggregateState = regProduct.AggregateState,
                Currency = regProduct.Currency,
                IsNonChemical = regProduct.IsNonChemical,
                IsSelfReg = regProduct.IsSelfReg,
                IsRadioisatope = regProduct.IsRadioisatope,
                Activity = regProduct.Activity,
                ActivityUnits = (string.IsNullOrWhiteSpace(regProduct.ActivityUnits) || string.Equals(regProduct.ActivityUnits, "0")) ? "Bq" : regProduct.ActivityUnits,
                NuclideId = regProduct.NuclideId,
                NuclideName = regProduct.NuclideName,
                NuclideFullName = regProduct.NuclideFullName,
                Isotope = regProduct.Isotope,
                RadiotoxicityGroup = regProduct.RadiotoxicityGroup,
                HalfLife = regProduct.HalfLife,
                ReferenceDate = regProduct.ReferenceDate,
                IsBiologicals = regProduct.IsBiologicals,
                IsRiskGroupOrganism = regProduct.IsRiskGroupOrganism,
                IsGmo = regProduct.IsGmo,
                IsSsba = regProduct.IsSsba,
                IsSubjectToQuarantine = regProduct.IsSubjectToQuarantine,
                LinkedDocumentId = null,
                LinkedDocumentName = null,
                DocumentName = regProduct.DocumentName,
                VendorBarcode = regProduct.VendorBarcode,
                Quantity = regProduct.Quantity,
                QuantityFromServer = regProduct.QuantityFromServer,
                InitialContainerQuantity = regProduct.InitialContainerQuantity,
                FolderId = regProduct.FolderId,
                
            };
        }

        /// <summary>
        /// NonRegisteredContainer is set to true, unlike the registered-product conversion.
        /// Material name and document name are dropped, while the linked document fields and
        /// UgdData are kept. CatalogueNumber is copied as-is, so a blank string is not turned into
        /// null here.
        /// </summary>
        public static implicit operator TempProduct(QuarantineProduct unregProduct)
        {
            // If a QuarantineProduct came from its autocomplete conversion, the response's
            // ProductId is lost at this point, because ProductId is reset to null. The vendor name
            // survives, because VendorName is copied. ActivityUnits gets the same rule as the
            // other copies, so "0" becomes "Bq". A CatalogueNumber of "  " stays "  ".
            return new TempProduct
            {
                ProductId = null,
                IsRedactServerProduct = true,
                MaterialId = unregProduct.MaterialId,
                MaterialName = null,
                IsMaterialTypeTwo = false,
                SpecGravity = 0.0,
                NonRegisteredContainer = true,
                ProductIdFromServer = unregProduct.ProductIdFromServer,
                SolidForm = unregProduct.SolidForm,
                CatalogueNumber = unregProduct.CatalogueNumber,
                VendorId = unregProduct.VendorId,
                VendorName = unregProduct.VendorName,
                VendorAddress = unregProduct.VendorAddress,
                VendorCountryId = unregProduct.VendorCountryId,
                VendorCountryName = unregProduct.VendorCountryName,
                IsUserProvidedVendor = unregProduct.IsUserProvidedVendor,
                ContainerType = unregProduct.ContainerType,
                CatalogueName = unregProduct.CatalogueName,
                Cas = unregProduct.Cas,
                Pressure = unregProduct.Pressure,
                SaraType = unregProduct.SaraType,
                Volume = unregProduct.Volume,
                Temperature = unregProduct.Temperature,
                VolumeUnit = unregProduct.VolumeUnit,
                ExternalUrl = null,
                Price = unregProduct.Price,
                UnitSystem = unregProduct.UnitSystem,
                PartNumber = unregProduct.PartNumber,
                PartNumberId = unregProduct.PartNumberId,
                AggregateState = unregProduct.AggregateState,
                Currency = unregProduct.Currency,
                IsNonChemical = unregProduct.IsNonChemical,
                IsSelfReg = unregProduct.IsSelfReg,
                IsRadioisatope = unregProduct.IsRadioisatope,
                Activity = unregProduct.Activity,
                ActivityUnits = (string.IsNullOrWhiteSpace(unregProduct.ActivityUnits) || string.Equals(unregProduct.ActivityUnits, "0")) ? "Bq" : unregProduct.ActivityUnits,
                NuclideId = unregProduct.NuclideId,
                NuclideName = unregProduct.NuclideName,
                NuclideFullName = unregProduct.NuclideFullName,
                Isotope = unregProduct.Isotope,
                RadiotoxicityGroup = unregProduct.RadiotoxicityGroup,
                HalfLife = unregProduct.HalfLife,
                ReferenceDate = unregProduct.ReferenceDate,
                IsBiologicals = unregProduct.IsBiologicals,
                IsRiskGroupOrganism = unregProduct.IsRiskGroupOrganism,
                IsGmo = unregProduct.IsGmo,
                IsSsba = unregProduct.IsSsba,
                IsSubjectToQuarantine = unregProduct.IsSubjectToQuarantine,
                LinkedDocumentId = unregProduct.LinkedDocumentId,
                LinkedDocumentName = unregProduct.LinkedDocumentName,
                DocumentName = null,
                UgdData = unregProduct.UgdData,
                VendorBarcode = unregProduct.VendorBarcode,
                Quantity = unregProduct.Quantity,
                QuantityFromServer = unregProduct.QuantityFromServer,
                InitialContainerQuantity = unregProduct.InitialContainerQuantity,
                FolderId = unregProduct.FolderId
            };
        }

        /// <summary>
        /// As in the Product and Quarantine versions, a blank AggregateState becomes 0. Any other
        /// value is parsed by PhysicalState name or number, and Enum.Parse throws on an unknown
        /// name. VendorName is taken from PreferredVendorName. Quantity always starts at 1.
        /// ProductId and ProductIdFromServer are null, so the product is treated as new.
        /// </summary>
        public TempProduct ConvertAutocompleteResponseToProduct(CatNumberAutoCompleteResponce response)
        {
            // Enum.Parse is case-sensitive with this overload. A member name must match the
            // PhysicalState name exactly, and a numeric string such as "2" gives 2 even if no
            // member has that value. A blank or whitespace AggregateState becomes 0 without
            // parsing. Activity and ActivityUnits are not assigned, so the "Bq" default used by
            // the other conversions does not apply here. IsRedactServerProduct is left false, and
            // a null response throws before any field is set.
            return new TempProduct()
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
                ProductId = null,
                SaraType = (int)response.SaraType,
                SolidForm = (int)response.SolidForm,
                Temperature = (int)response.Temperature,
                UnitSystem = (int)response.UnitSystem,
                VendorId = response.VendorId,
                VendorName = response.PreferredVendorName,
                VolumeUnit = response.VolumeUnit,
                Volume = response.Volume,
                Cas = response.Cas,
                VendorBarcode = response.VendorBarcode,
                NonRegisteredContainer = response.IsUnRegistered,
                IsSelfReg = response.IsSelfRegistration,
                ProductIdFromServer = null,
                Quantity = 1,
                Source = VendorBarcodesSource.MappingNetwork
            };
        }

        /// <summary>
        /// This does the same mapping as the Product conversion, but keeps the source's
        /// NonRegisteredContainer. It leaves MaterialName, IsMaterialTypeTwo, document names and
        /// UgdData unset, because BaseProduct may not carry them.
        /// </summary>
        public TempProduct ConvertBaseProductToRempProduct(BaseProduct product)
        {
            // The parameter's static type is BaseProduct, so passing a Product or
            // QuarantineProduct here bypasses the implicit operators. For a QuarantineProduct,
            // LinkedDocumentId and LinkedDocumentName are cleared instead of copied. For a
            // Product, MaterialName and DocumentName are lost. ActivityUnits and CatalogueNumber
            // follow the Product rules, so "0" becomes "Bq" and "   " becomes null.
            return new TempProduct
            {
                ProductId = null,
                IsRedactServerProduct = true,
                MaterialId = product.MaterialId,
                SpecGravity = 0.0,
                NonRegisteredContainer = product.NonRegisteredContainer,
                ProductIdFromServer = product.ProductIdFromServer,
                SolidForm = product.SolidForm,
                CatalogueNumber = string.IsNullOrWhiteSpace(product.CatalogueNumber) ? null : product.CatalogueNumber,
                VendorId = product.VendorId,
                VendorName = product.VendorName,
                VendorAddress = product.VendorAddress,
                VendorCountryId = product.VendorCountryId,
                VendorCountryName = product.VendorCountryName,
                IsUserProvidedVendor = product.IsUserProvidedVendor,
                ContainerType = product.ContainerType,
                CatalogueName = product.CatalogueName,
                Cas = product.Cas,
                Pressure = product.Pressure,
                SaraType = product.SaraType,
                Volume = product.Volume,
                Temperature = product.Temperature,
                VolumeUnit = product.VolumeUnit,
                ExternalUrl = null,
                Price = product.Price,
                UnitSystem = product.UnitSystem,
                PartNumber = product.PartNumber,
                PartNumberId = product.PartNumberId,
                AggregateState = product.AggregateState,
                Currency = product.Currency,
                IsNonChemical = product.IsNonChemical,
                IsSelfReg = product.IsSelfReg,
                IsRadioisatope = product.IsRadioisatope,
                Activity = product.Activity,
                ActivityUnits = (string.IsNullOrWhiteSpace(product.ActivityUnits) || string.Equals(product.ActivityUnits, "0")) ? "Bq" : product.ActivityUnits,
                NuclideId = product.NuclideId,
                NuclideName = product.NuclideName,
                NuclideFullName = product.NuclideFullName,
                Isotope = product.Isotope,
                RadiotoxicityGroup = product.RadiotoxicityGroup,
                HalfLife = product.HalfLife,
                ReferenceDate = product.ReferenceDate,
                IsBiologicals = product.IsBiologicals,
                IsRiskGroupOrganism = product.IsRiskGroupOrganism,
                IsGmo = product.IsGmo,
                IsSsba = product.IsSsba,
                IsSubjectToQuarantine = product.IsSubjectToQuarantine,
                LinkedDocumentId = null,
                LinkedDocumentName = null,
                VendorBarcode = product.VendorBarcode,
                Quantity = product.Quantity,
                QuantityFromServer = product.QuantityFromServer,
                InitialContainerQuantity = product.InitialContainerQuantity,
                FolderId = product.FolderId
            };
        }
    }
}
