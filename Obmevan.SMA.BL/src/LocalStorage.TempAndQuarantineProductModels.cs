/*
 * Builds a ProductModel holding a single ContainerModel from locally stored temp or quarantine
 * records, so callers get one shape whichever table a scanned barcode came from. The temp path
 * finds a container by barcode and folder, maps its fields, then looks up its product by the
 * container's ProductId and copies the product fields. Radioactivity and biological fields go onto
 * both the model and the container. If no temp container matches and barcodes are not unique, the
 * barcode is tried as a vendor barcode and the method calls itself once with a container found
 * that way. The quarantine path maps the same way but looks up by barcode alone, and both methods
 * return an empty model rather than null when nothing matches.
 */
using System.Collections.Generic;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Entities.Source.Ugd.Data;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// Get Barcode model from temp_containers db table
        /// </summary>
        public Entities.Source.Sisot.ProductModel GetProductModelByTempBarcode(string barcode, int folderId, Database.Schema.Temp.TempContainer existedTempContainer = null)
        {
            // A container passed in skips the lookup by barcode and folder. The recursive call
            // below relies on this, so its second pass never reaches the fallback branch.
            var tempContainer = existedTempContainer ?? GetTempContainerByBarcode(barcode, folderId);

            // The model is never null: when no container is found, the caller gets a new
            // ProductModel with default fields and no containers set.
            var model = new Entities.Source.Sisot.ProductModel();
            if (tempContainer != null)
            {
                // TempContainerId is filled from the same ContainerId as ContainerId.
                // GenerationRule is stored as text and parsed by enum name or number with the
                // case-sensitive Enum.Parse overload. A null value maps to None, and text that
                // matches no member makes Enum.Parse throw instead of falling back.
                var container = new Entities.Source.Sisot.ContainerModel
                {
                    ContainerId = tempContainer.ContainerId,
                    Barcode = tempContainer.Barcode,
                    Rfid = tempContainer.Rfid,
                    Latitude = tempContainer.Latitude,
                    Longitude = tempContainer.Longitude,
                    ScanTimeStamp = tempContainer.TimeStamp,
                    DeliveryDate = tempContainer.DeliveryDate,
                    ExpireDate = tempContainer.ExpireDate,
                    Status = (Entities.Source.Enums.ContainerStateEnum)tempContainer.Status,
                    FolderId = tempContainer.FolderId,
                    FolderName = tempContainer.FolderName,
                    OwnerId = tempContainer.OwnerId,
                    OwnerName = tempContainer.OwnerName,
                    IsSetAside = tempContainer.IsSetAside,
                    GenerationRule = tempContainer.GenerationRule != null ? (Entities.Source.Enums.BarcodeGenerationRule)(System.Enum.Parse(typeof(Entities.Source.Enums.BarcodeGenerationRule), tempContainer.GenerationRule)) : Entities.Source.Enums.BarcodeGenerationRule.None,
                    IsFromStocktake = tempContainer.IsFromStocktake,
                    TempContainerId = tempContainer.ContainerId,
                    Note = tempContainer.Note,
                    OrderNumber = tempContainer.OrderNumber
                };
                // The model always carries exactly one container here. It is the same object later
                // filled with product fields, so changes to container after this line still show
                // in model.Containers.
                var containers = new List<Entities.Source.Sisot.ContainerModel>() { container };
                model.Containers = containers;

                // Find Product in the temp_products table by productId
                var product = GetTempProductById(tempContainer.ProductId);
                // With no matching temp product, the model keeps its container but every product
                // field stays at its default, including ProductId.
                if (product != null)
                {
                    model.ProductId = product.ProductIdFromServer;
                    model.CatalogueName = product.CatalogueName;
                    model.InitialCatalogName = product.InitialCatalogName;
                    model.CatalogueNumber = product.CatalogueNumber;
                    model.MaterialId = product.MaterialId;
                    model.MaterialName = product.MaterialName;
                    model.PartNumber = product.PartNumber;
                    model.Quantity = product.Quantity;
                    model.Volume = product.Volume;
                    model.VolumeUnit = product.VolumeUnit;
                    model.UnitSystem = product.UnitSystem;
                    model.VendorId = product.VendorId;
                    model.VendorName = product.VendorName;
                    model.IsUserProvidedVendor = product.IsUserProvidedVendor;
                    model.Price = product.Price;
                    model.Cas = product.Cas;
                    model.Currency = product.Currency;
                    // The numeric AggregateState is cast straight to PhysicalState. A C# cast does
                    // not validate, so a stored number outside the enum's members passes through
                    // as an undefined value. The same holds for the Temperature, Pressure,
                    // SolidForm, SaraType and SpecialGenerationRule casts below.
                    model.AggregateState = (Entities.Source.Enums.PhysicalState)product.AggregateState;
                    model.ContainerType = product.ContainerType;
                    model.VendorAddress = product.VendorAddress;
                    model.VendorCountryName = product.VendorCountryName;
                    model.VendorCountryId = product.VendorCountryId;
                    model.Temperature = (Entities.Source.Enums.WeatherConditionsTemperature)product.Temperature;
                    model.Pressure = (Entities.Source.Enums.WeatherConditionsPressure)product.Pressure;
                    model.SolidForm = (Entities.Source.Enums.SolidForm)product.SolidForm;
                    model.SaraType = (Entities.Source.Enums.SaraContainerTypes)product.SaraType;
                    model.IsNonRegistred = product.NonRegisteredContainer;
                    model.SpecGravity = product.SpecGravity;
                    model.ProductCreationEnabled = product.ProductCreationEnabled;
                    model.IsSelfRegistration = product.IsSelfReg;
                    model.NonChemical = product.IsNonChemical;
                    model.IsRadioisatope = product.IsRadioisatope;
                    model.Activity = product.Activity;
                    model.ActivityUnits = product.ActivityUnits;
                    model.NuclideId = product.NuclideId;
                    model.NuclideName = product.NuclideName;
                    model.NuclideFullName = product.NuclideFullName;
                    model.Isotope = product.Isotope;
                    model.HalfLife = product.HalfLife;
                    model.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    model.ReferenceDate = product.ReferenceDate;
                    model.IsBiologicals = product.IsBiologicals;
                    model.IsGmo = product.IsGmo;
                    model.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    model.IsSsba = product.IsSsba;
                    model.IsSubjectToQuarantine = product.IsSubjectToQuarantine;
                    // The radioactivity and biological values are copied to the container as well
                    // as the model, so code that reads only the container still sees them.
                    container.IsRadioisatope = product.IsRadioisatope;
                    container.Activity = product.Activity;
                    container.ActivityUnits = product.ActivityUnits;
                    container.NuclideId = product.NuclideId;
                    container.NuclideName = product.NuclideName;
                    container.NuclideFullName = product.NuclideFullName;
                    container.Isotope = product.Isotope;
                    container.HalfLife = product.HalfLife;
                    container.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    container.ReferenceDate = product.ReferenceDate;
                    container.IsBiologicals = product.IsBiologicals;
                    container.IsGmo = product.IsGmo;
                    container.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    container.IsSsba = product.IsSsba;
                    container.IsSubjectToQuarantine = product.IsSubjectToQuarantine;
                    model.DocumentName = product.DocumentName;
                    // A missing linked document id becomes 0 rather than null on the model.
                    model.LinkedDocumentId = product.LinkedDocumentId ?? 0;
                    model.LinkedDocumentName = product.LinkedDocumentName;
                    // UgdData is stored as a JSON string and deserialized with Newtonsoft.Json
                    // into a UgdData object. A null column stays null, and malformed JSON makes
                    // the call throw.
                    model.UgdData = product.UgdData != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null;
                    model.VendorBarcode = product.VendorBarcode;
                    model.SpecialGenerationRule = (Entities.Source.Enums.SpecialGenerationRulesEnum)(product.SpecialGenerationRule);
                }
            }
            else if (!ApplicationSettings.UseUniqueBarcodes && existedTempContainer == null)
            {
                // This fallback runs only when unique barcodes are off and this is the outer call,
                // so recursion is at most one level deep. The barcode is treated as a product's
                // vendor barcode, and a temp container of that product in the same folder is
                // searched for.
                var tempProduct = GetTempProductByVendorBarcode(barcode);
                // All temp containers are loaded and scanned in memory. When tempProduct is null
                // the loop still runs but can never match.
                var tempContainers = GetTempContainers();
                Database.Schema.Temp.TempContainer sameTempContainer = null;
                foreach (var tempCont in tempContainers)
                {
                    // The first container in enumeration order with the same product and folder
                    // wins. For example, barcode V1 has no container in folder 5, but the temp
                    // product with vendor barcode V1 has ProductId 7, and a container with
                    // ProductId 7 sits in folder 5. That container is used, and the returned
                    // container shows its own Barcode, not V1.
                    if (tempProduct != null && tempCont.ProductId == tempProduct.ProductId && tempCont.FolderId == folderId)
                    {
                        sameTempContainer = tempCont;
                        break;
                    }
                }
                if (sameTempContainer != null)
                {
                    // Passing the found container makes the inner call skip its lookup and take
                    // the mapping branch. The whole result of that call replaces the empty model.
                    model = GetProductModelByTempBarcode(barcode, folderId, sameTempContainer);
                }
            }

            // If neither the direct lookup nor the vendor-barcode fallback matched, this is still
            // the empty model from the start.
            return model;
        }

        /// <summary>
        /// Get Barcode model from quarantine_containers db table
        /// </summary>
        public Entities.Source.Sisot.ProductModel GetProductModelByQuarantineBarcode(string barcode) 
        {
            // The lookup uses the barcode only, with no folder filter, and goes straight to the
            // repository rather than through a helper of this class.
            var quarantineContainer = _repository.GetQuarantineContainerByBarcode(barcode);

            // As in the temp path, an unmatched barcode yields an empty model rather than null.
            var model = new Entities.Source.Sisot.ProductModel();
            if (quarantineContainer != null)
            {
                // Fill Container                                             
                var container = new Entities.Source.Sisot.ContainerModel
                {
                    Barcode = quarantineContainer.Barcode,
                    Rfid = quarantineContainer.Rfid,
                    ContainerId = quarantineContainer.ContainerId,
                    Latitude = quarantineContainer.Latitude,
                    Longitude = quarantineContainer.Longitude,
                    ScanTimeStamp = quarantineContainer.TimeStamp,
                    DeliveryDate = quarantineContainer.DeliveryDate,
                    ExpireDate = quarantineContainer.ExpireDate,
                    Status = (Entities.Source.Enums.ContainerStateEnum)quarantineContainer.Status,
                    FolderId = quarantineContainer.FolderId,
                    FolderName = quarantineContainer.FolderName,
                    OwnerId = quarantineContainer.OwnerId,
                    OwnerName = quarantineContainer.OwnerName,
                    IsSetAside = quarantineContainer.IsSetAside,
                    GenerationRule = quarantineContainer.GenerationRule != null ? (Entities.Source.Enums.BarcodeGenerationRule)(System.Enum.Parse(typeof(Entities.Source.Enums.BarcodeGenerationRule), quarantineContainer.GenerationRule)) : Entities.Source.Enums.BarcodeGenerationRule.None,
                    IsFromStocktake = quarantineContainer.IsFromStocktake,
                    TempContainerId = quarantineContainer.ContainerId,
                    Note = quarantineContainer.Note,
                    OrderNumber = quarantineContainer.OrderNumber
                };
                // The single container is kept in the model's list by reference, so the product
                // fields added to it below also show up there.
                var containers = new List<Entities.Source.Sisot.ContainerModel>() { container };
                model.Containers = containers;

                // Find Product in the quarantine_products table by productId
                var product = GetQuarantineProductByProductId(quarantineContainer.ProductId);
                // When the quarantine product is missing, only the container data is filled in and
                // ProductId stays at its default.
                if (product != null)
                {
                    model.ProductId = product.ProductIdFromServer;
                    model.CatalogueName = product.CatalogueName;
                    model.CatalogueNumber = product.CatalogueNumber;
                    // Material id and name are cleared rather than copied. Fields this method
                    // never assigns, such as InitialCatalogName, SpecGravity, UgdData and
                    // SpecialGenerationRule, keep the defaults of a new ProductModel.
                    model.MaterialId = null;
                    model.MaterialName = null;
                    model.PartNumber = product.PartNumber;
                    model.Quantity = product.Quantity;
                    model.Volume = product.Volume;
                    model.VolumeUnit = product.VolumeUnit;
                    model.UnitSystem = product.UnitSystem;
                    model.VendorId = product.VendorId;
                    model.VendorName = product.VendorName;
                    model.Price = product.Price;
                    model.Cas = product.Cas;
                    model.Currency = product.Currency;
                    model.AggregateState = (Entities.Source.Enums.PhysicalState)product.AggregateState;
                    model.ContainerType = product.ContainerType;
                    model.VendorAddress = product.VendorAddress;
                    model.VendorCountryName = product.VendorCountryName;
                    model.VendorCountryId = product.VendorCountryId;
                    model.Temperature = (Entities.Source.Enums.WeatherConditionsTemperature)product.Temperature;
                    model.Pressure = (Entities.Source.Enums.WeatherConditionsPressure)product.Pressure;
                    model.SolidForm = (Entities.Source.Enums.SolidForm)product.SolidForm;
                    model.SaraType = (Entities.Source.Enums.SaraContainerTypes)product.SaraType;
                    // Every quarantine model with a found product is flagged as non-registered,
                    // whatever the product record holds.
                    model.IsNonRegistred = true;
                    model.IsSelfRegistration = product.IsSelfReg;
                    model.NonChemical = product.IsNonChemical;
                    model.IsRadioisatope = product.IsRadioisatope;
                    model.Activity = product.Activity;
                    model.ActivityUnits = product.ActivityUnits;
                    model.NuclideId = product.NuclideId;
                    model.NuclideName = product.NuclideName;
                    model.NuclideFullName = product.NuclideFullName;
                    model.Isotope = product.Isotope;
                    model.HalfLife = product.HalfLife;
                    model.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    model.ReferenceDate = product.ReferenceDate;
                    model.IsBiologicals = product.IsBiologicals;
                    model.IsGmo = product.IsGmo;
                    model.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    model.IsSsba = product.IsSsba;
                    model.IsSubjectToQuarantine = product.IsSubjectToQuarantine;
                    // As in the temp path, the radioactivity and biological values are duplicated
                    // onto the container.
                    container.IsRadioisatope = product.IsRadioisatope;
                    container.Activity = product.Activity;
                    container.ActivityUnits = product.ActivityUnits;
                    container.NuclideId = product.NuclideId;
                    container.NuclideName = product.NuclideName;
                    container.NuclideFullName = product.NuclideFullName;
                    container.Isotope = product.Isotope;
                    container.HalfLife = product.HalfLife;
                    container.RadiotoxicityGroup = product.RadiotoxicityGroup;
                    container.ReferenceDate = product.ReferenceDate;
                    container.IsBiologicals = product.IsBiologicals;
                    container.IsGmo = product.IsGmo;
                    container.IsRiskGroupOrganism = product.IsRiskGroupOrganism;
                    container.IsSsba = product.IsSsba;
                    container.IsSubjectToQuarantine = product.IsSubjectToQuarantine;        
                    // DocumentName is set to null, while the linked document id and name are still
                    // copied. A null id becomes 0.
                    model.DocumentName = null;
                    model.LinkedDocumentId = product.LinkedDocumentId ?? 0;
                    model.LinkedDocumentName = product.LinkedDocumentName;
                    model.VendorBarcode = product.VendorBarcode;
                }
            }

            return model;
        }
    }
}
