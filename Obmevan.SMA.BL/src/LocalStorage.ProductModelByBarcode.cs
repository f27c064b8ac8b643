/*
 * Builds a ProductModel for a scanned barcode from local storage in two variants: one reads a
 * registered container filtered with a folder id, the other reads the temp container and temp
 * product tables. Each method finds a container and copies its fields into one ContainerModel,
 * which becomes the only entry of the model's Containers list. It then loads the product named by
 * the container's ProductId and copies product fields onto the ProductModel, also copying the
 * radioisotope and biological fields onto the ContainerModel. A missing container yields an empty
 * ProductModel rather than null, and a missing product leaves only Containers filled.
 */
using System;
using System.Collections.Generic;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// Passes both barcode and folderId to the container lookup, so the same barcode can give
        /// different results for different folders.
        /// </summary>
        public ProductModel GetProductModelByBarcode(string barcode, int folderId)
        {
            // Any exception raised inside is replaced by a bare NullReferenceException with no
            // inner exception. Callers see the same type whatever the cause, for example an
            // unknown GenerationRule name or malformed UgdData JSON.
            try
            {
                var parentContainer = GetContainerByBarcode(barcode, folderId);
                // Created before the null check, so a barcode with no container still returns a
                // non-null model. In that case this method never assigns Containers or any product
                // field.
                var productModel = new ProductModel();
                if (parentContainer != null)
                {
                    // Status is a plain numeric cast, which C# does not range-check, so an unknown
                    // stored number passes through as an unnamed enum value. GenerationRule is
                    // stored as text. Null maps to BarcodeGenerationRule.Default. Otherwise
                    // Enum.Parse matches the name case-sensitively and throws ArgumentException
                    // for an unknown name, which the catch below turns into
                    // NullReferenceException.
                    var containerModel = new ContainerModel
                    {
                        Barcode = parentContainer.Barcode,
                        Rfid = parentContainer.Rfid,
                        Latitude = parentContainer.Latitude,
                        Longitude = parentContainer.Longitude,
                        ScanTimeStamp = parentContainer.TimeStamp,
                        DeliveryDate = parentContainer.DeliveryDate,
                        ExpireDate = parentContainer.ExpireDate,
                        Status = (ContainerStateEnum)parentContainer.Status,
                        FolderId = parentContainer.FolderId,
                        FolderName = parentContainer.FolderName,
                        OwnerId = parentContainer.OwnerId,
                        OwnerName = parentContainer.OwnerName,
                        IsSetAside = parentContainer.IsSetAside,
                        GenerationRule = parentContainer.GenerationRule != null ? (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), parentContainer.GenerationRule) : BarcodeGenerationRule.Default,
                        IsFromStocktake = parentContainer.IsFromStocktake,
                        ContainerId = parentContainer.ContainerId,
                        Note = parentContainer.Note,
                        OrderNumber = parentContainer.OrderNumber
                    };
                    // The list holds the same ContainerModel instance, not a copy. The assignments
                    // to containerModel further down therefore show up in
                    // productModel.Containers[0].
                    var containers = new List<ContainerModel>
                    {
                        containerModel
                    };
                    productModel.Containers = containers;
                    // The lookup uses the container's ProductId. The model's ProductId is then set
                    // from ProductIdFromServer instead, so the two ids need not match. If no
                    // product is found, the model keeps its Containers list but no product data.
                    var product = GetProductById(parentContainer.ProductId);
                    if (product != null)
                    {
                        productModel.MaterialName = product.MaterialName;
                        productModel.MaterialId = product.MaterialId;
                        productModel.CatalogueName = product.CatalogueName;
                        productModel.CatalogueNumber = product.CatalogueNumber;
                        productModel.PartNumber = product.PartNumber;
                        productModel.Quantity = product.Quantity;
                        productModel.Volume = product.Volume;
                        productModel.VolumeUnit = product.VolumeUnit;
                        productModel.UnitSystem = product.UnitSystem;
                        // The model exposes the server-side id, not the id used for the local
                        // lookup above.
                        productModel.ProductId = product.ProductIdFromServer;
                        productModel.VendorId = product.VendorId;
                        productModel.VendorName = product.VendorName;
                        productModel.Price = product.Price;
                        productModel.Cas = product.Cas;
                        productModel.Currency = product.Currency;
                        // AggregateState, Temperature, Pressure, SolidForm and SaraType are all
                        // numeric casts without validation, like Status above.
                        productModel.AggregateState = (PhysicalState)product.AggregateState;
                        productModel.ContainerType = product.ContainerType;
                        productModel.VendorAddress = product.VendorAddress;
                        productModel.VendorCountryName = product.VendorCountryName;
                        productModel.VendorCountryId = product.VendorCountryId;
                        productModel.Temperature = (WeatherConditionsTemperature)product.Temperature;
                        productModel.Pressure = (WeatherConditionsPressure)product.Pressure;
                        productModel.SolidForm = (SolidForm)product.SolidForm;
                        productModel.SaraType = (SaraContainerTypes)product.SaraType;
                        productModel.IsSelfRegistration = product.IsSelfReg;
                        productModel.NonChemical = product.IsNonChemical;

                        // Radioisotope and biological-material fields are taken from the product
                        // record, never from the container row.
                        productModel.IsRadioisatope = product.IsRadioisatope;
                        productModel.Activity = product.Activity;
                        productModel.ActivityUnits = product.ActivityUnits;
                        productModel.NuclideId = product.NuclideId;
                        productModel.NuclideName = product.NuclideName;
                        productModel.NuclideFullName = product.NuclideFullName;
                        productModel.Isotope = product.Isotope;
                        productModel.HalfLife = product.HalfLife;
                        productModel.RadiotoxicityGroup = product.RadiotoxicityGroup;
                        productModel.ReferenceDate = product.ReferenceDate;
                        productModel.IsBiologicals = product.IsBiologicals;
                        productModel.IsGmo = product.IsGmo;
                        productModel.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                        productModel.IsSsba = product.IsSsba;
                        productModel.IsSubjectToQuarantine = product.IsSubjectToQuarantine;

                        // The same fifteen fields are written onto the container model as well.
                        // Each container entry therefore carries the values of its product, since
                        // the container row does not supply them.
                        containerModel.IsRadioisatope = product.IsRadioisatope;
                        containerModel.Activity = product.Activity;
                        containerModel.ActivityUnits = product.ActivityUnits;
                        containerModel.NuclideId = product.NuclideId;
                        containerModel.NuclideName = product.NuclideName;
                        containerModel.NuclideFullName = product.NuclideFullName;
                        containerModel.Isotope = product.Isotope;
                        containerModel.HalfLife = product.HalfLife;
                        containerModel.RadiotoxicityGroup = product.RadiotoxicityGroup;
                        containerModel.ReferenceDate = product.ReferenceDate;
                        containerModel.IsBiologicals = product.IsBiologicals;
                        containerModel.IsGmo = product.IsGmo;
                        containerModel.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                        containerModel.IsSsba = product.IsSsba;
                        containerModel.IsSubjectToQuarantine = product.IsSubjectToQuarantine;

                        productModel.DocumentName = product.DocumentName;
                        // On this registered path the linked document is always cleared to id 0
                        // and a null name, whatever the product holds. The temp path reads both
                        // from the product instead.
                        productModel.LinkedDocumentId = 0;
                        productModel.LinkedDocumentName = null;
                        // UgdData is stored as JSON text and deserialized with Newtonsoft.Json. A
                        // null column stays null. Malformed JSON throws, and the catch converts
                        // that to NullReferenceException.
                        productModel.UgdData = product.UgdData != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null;
                        productModel.VendorBarcode = product.VendorBarcode;
                    }
                }
                // There are three possible shapes: an empty model (no container), a model with
                // only Containers (no product), or a fully populated one.
                return productModel;
            }
            catch (Exception)
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// The temp counterpart of the lookup above. It takes no folder id and has no try/catch, so
        /// exceptions from the lookups, Enum.Parse or JSON deserialization reach the caller
        /// unchanged.
        /// </summary>
        public ProductModel GetProductModelByTempBarcode(string barcode)
        {
            // An unknown barcode gives the same empty-model result as the registered path.
            var tempContainer = GetTempContainerByBarcode(barcode);
            var productModel = new ProductModel();
            if (tempContainer != null)
            {
                // ContainerId and TempContainerId are both filled from the temp row's ContainerId.
                // The registered path fills only ContainerId. GenerationRule follows the same
                // null-to-Default and Enum.Parse rule as above.
                var containerModel = new ContainerModel
                {
                    ContainerId = tempContainer.ContainerId,
                    Barcode = tempContainer.Barcode,
                    Rfid = tempContainer.Rfid,
                    Latitude = tempContainer.Latitude,
                    Longitude = tempContainer.Longitude,
                    ScanTimeStamp = tempContainer.TimeStamp,
                    DeliveryDate = tempContainer.DeliveryDate,
                    ExpireDate = tempContainer.ExpireDate,
                    Status = (ContainerStateEnum)tempContainer.Status,
                    FolderId = tempContainer.FolderId,
                    FolderName = tempContainer.FolderName,
                    OwnerId = tempContainer.OwnerId,
                    OwnerName = tempContainer.OwnerName,
                    IsSetAside = tempContainer.IsSetAside,
                    GenerationRule = tempContainer.GenerationRule != null ? (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), tempContainer.GenerationRule) : BarcodeGenerationRule.Default,
                    IsFromStocktake = tempContainer.IsFromStocktake,
                    TempContainerId = tempContainer.ContainerId,
                    Note = tempContainer.Note,
                    OrderNumber = tempContainer.OrderNumber
                };
                // As in the registered path, the list shares the containerModel instance, so the
                // later field copies appear in Containers[0].
                var containers = new List<ContainerModel>
                {
                    containerModel
                };
                productModel.Containers = containers;
                // Reads from the temp product store using the temp container's ProductId. A null
                // result leaves the model with Containers only.
                var product = GetTempProductById(tempContainer.ProductId);
                if (product != null)
                {
                    // This path copies several fields the registered path does not:
                    // InitialCatalogName, IsUserProvidedVendor, the non-registered flag,
                    // SpecGravity, ProductCreationEnabled, SpecialGenerationRule and the linked
                    // document. On the registered path those stay at whatever ProductModel starts
                    // with.
                    productModel.ProductId = product.ProductIdFromServer;
                    productModel.CatalogueName = product.CatalogueName;
                    productModel.InitialCatalogName = product.InitialCatalogName;
                    productModel.CatalogueNumber = product.CatalogueNumber;
                    productModel.MaterialId = product.MaterialId;
                    productModel.MaterialName = product.MaterialName;
                    productModel.PartNumber = product.PartNumber;
                    productModel.Quantity = product.Quantity;
                    productModel.Volume = product.Volume;
                    productModel.VolumeUnit = product.VolumeUnit;
                    productModel.UnitSystem = product.UnitSystem;
                    productModel.VendorId = product.VendorId;
                    productModel.VendorName = product.VendorName;
                    productModel.IsUserProvidedVendor = product.IsUserProvidedVendor;
                    productModel.Price = product.Price;
                    productModel.Cas = product.Cas;
                    productModel.Currency = product.Currency;
                    productModel.AggregateState = (PhysicalState)product.AggregateState;
                    productModel.ContainerType = product.ContainerType;
                    productModel.VendorAddress = product.VendorAddress;
                    productModel.VendorCountryName = product.VendorCountryName;
                    productModel.VendorCountryId = product.VendorCountryId;
                    productModel.Temperature = (WeatherConditionsTemperature)product.Temperature;
                    productModel.Pressure = (WeatherConditionsPressure)product.Pressure;
                    productModel.SolidForm = (SolidForm)product.SolidForm;
                    productModel.SaraType = (SaraContainerTypes)product.SaraType;
                    // The model's IsNonRegistred is filled from NonRegisteredContainer on the temp
                    // product. The names differ, but they carry one value.
                    productModel.IsNonRegistred = product.NonRegisteredContainer;
                    productModel.SpecGravity = product.SpecGravity;
                    productModel.ProductCreationEnabled = product.ProductCreationEnabled;
                    productModel.IsSelfRegistration = product.IsSelfReg;
                    productModel.NonChemical = product.IsNonChemical;

                    productModel.IsRadioisatope = product.IsRadioisatope;
                    productModel.Activity = product.Activity;
                    productModel.ActivityUnits = product.ActivityUnits;
                    productModel.NuclideId = product.NuclideId;
                    productModel.NuclideName = product.NuclideName;
                    productModel.NuclideFullName = product.NuclideFullName;
                    productModel.Isotope = product.Isotope;
                    productModel.HalfLife = product.HalfLife;
                    productModel.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    productModel.ReferenceDate = product.ReferenceDate;
                    productModel.IsBiologicals = product.IsBiologicals;
                    productModel.IsGmo = product.IsGmo;
                    productModel.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    productModel.IsSsba = product.IsSsba;
                    productModel.IsSubjectToQuarantine = product.IsSubjectToQuarantine;

                    // As on the registered path, the fifteen radioisotope and biological fields
                    // are duplicated onto the container model from the product.
                    containerModel.IsRadioisatope = product.IsRadioisatope;
                    containerModel.Activity = product.Activity;
                    containerModel.ActivityUnits = product.ActivityUnits;
                    containerModel.NuclideId = product.NuclideId;
                    containerModel.NuclideName = product.NuclideName;
                    containerModel.NuclideFullName = product.NuclideFullName;
                    containerModel.Isotope = product.Isotope;
                    containerModel.HalfLife = product.HalfLife;
                    containerModel.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    containerModel.ReferenceDate = product.ReferenceDate;
                    containerModel.IsBiologicals = product.IsBiologicals;
                    containerModel.IsGmo = product.IsGmo;
                    containerModel.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    containerModel.IsSsba = product.IsSsba;
                    containerModel.IsSubjectToQuarantine = product.IsSubjectToQuarantine;

                    productModel.DocumentName = product.DocumentName;
                    // LinkedDocumentId is nullable here. GetValueOrDefault maps null to 0, which
                    // matches the fixed 0 used on the registered path, while a stored id such as
                    // 42 passes through as 42.
                    productModel.LinkedDocumentId = product.LinkedDocumentId.GetValueOrDefault();
                    productModel.LinkedDocumentName = product.LinkedDocumentName;
                    // The same JSON handling as the registered path, except that a parse failure
                    // escapes as the Newtonsoft exception itself.
                    productModel.UgdData = product.UgdData != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null;
                    productModel.VendorBarcode = product.VendorBarcode;
                    // A numeric cast without a range check, so a stored value outside
                    // SpecialGenerationRulesEnum becomes an unnamed enum value.
                    productModel.SpecialGenerationRule = (SpecialGenerationRulesEnum)product.SpecialGenerationRule;

                }
            }
            // The result shapes are the same as for the registered lookup: empty, Containers only,
            // or fully populated.
            return productModel;
        }
    }
}
