/*
 * Maps data between the app's product models and the local database's product, container and
 * quarantine rows, and exposes a few stored app settings. Setting getters read the repository's
 * app context, and setters write one named value back through the generic SaveSetting. Going into
 * storage, the product conversions turn enums into ints, turn UgdData into a JSON string and turn
 * the barcode generation rule into its enum name, and they mark nullable dates as local time.
 * Coming back from storage, the conversion casts the ints back to enums and parses the JSON and
 * the rule name again. The quarantine conversion builds the same row shape for quarantine tables.
 */
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Database.Schema;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Obmevan.SMA.Database.Schema.Quarantine;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        public int CurrentContainerId
        {
            // Each read fetches the app context from the repository, so the value reflects what
            // was last saved, not a cached copy held by this class.
            get => _repository.GetAppContext().CurrentContainerId;
            // The setting key is the literal text "CurrentContainerId". It must match the name the
            // repository uses for the app context column, or the update will not land on this
            // property.
            set => SaveSetting<int>("CurrentContainerId", value);
        }

        public bool IsDomainContainerTypes
        {
            get => _repository.GetAppContext().IsDomainContainerTypes;
            // The key comes from nameof on the schema property, so renaming
            // AppContext.IsDomainContainerTypes keeps this key in step.
            set => SaveSetting<bool>(nameof(Obmevan.SMA.Database.Schema.AppContext.IsDomainContainerTypes), value);
        }

        public List<Owners> AllOwners { get; set; }
        /// <summary>
        /// The value travels as object, and T tells the repository which type to store it as.
        /// Callers must pass a T that matches the value, such as int for CurrentContainerId.
        /// </summary>
        public void SaveSetting<T>(string settingName, object value)
        {
            _repository.UpdateValue<T>(settingName, value);
        }

        public void RecreateDatabase()
        {
            // Passes straight to the repository with no extra work here.
            _repository.RecreateDatabase();
        }

        public void EliminateDatabase()
        {
            // Passes straight to the repository. Nothing in this class resets its own state
            // afterwards.
            _repository.EliminateDatabase();
        }
        /// <summary>
        /// Splits one ProductModel into a Product row plus one Container row per model container.
        /// The rows are returned, not saved.
        /// </summary>
        public Database.Schema.Product ConvertProductModelToProductAndContainers(ProductModel productModel, out List<Database.Schema.Container> containers)
        {
            // The out list is created before the null check, so a null model still hands back an
            // empty list, never null, while the product itself is null.
            containers = new List<Database.Schema.Container>();
            if (productModel == null)
            {
                return null;
            }
            // Enum-typed model fields (Pressure, Temperature, SaraType, SolidForm, AggregateState)
            // are stored as their int values. The model's ProductId goes to ProductIdFromServer,
            // not to the row's own ProductId.
            var product = new Database.Schema.Product()
            {
                MaterialName = productModel.MaterialName,
                MaterialId = productModel.MaterialId,
                CatalogueName = productModel.CatalogueName,
                CatalogueNumber = productModel.CatalogueNumber,
                PartNumber = productModel.PartNumber,
                PartNumberId = productModel.PartNumberId,
                Quantity = productModel.Quantity,
                QuantityFromServer = productModel.QuantityFromServer,
                InitialContainerQuantity = productModel.InitialContainerQuantity,
                Volume = productModel.Volume,
                VolumeUnit = productModel.VolumeUnit,
                UnitSystem = productModel.UnitSystem,
                ExternalUrl = productModel.ExternalUrl,
                VendorId = productModel.VendorId,
                VendorName = productModel.VendorName,
                Pressure = (int)productModel.Pressure,
                Temperature = (int)productModel.Temperature,
                SaraType = (int)productModel.SaraType,
                SolidForm = (int)productModel.SolidForm,
                Cas = productModel.Cas,
                Price = productModel.Price,
                Currency = productModel.Currency,
                AggregateState = (int)productModel.AggregateState,
                ContainerType = productModel.ContainerType,
                VendorAddress = productModel.VendorAddress,
                VendorCountryName = productModel.VendorCountryName,
                VendorCountryId = productModel.VendorCountryId,
                ProductIdFromServer = productModel.ProductId,
                IsNonChemical = productModel.NonChemical,
                IsSelfReg = productModel.IsSelfRegistration,
                IsMaterialTypeTwo = productModel.IsMaterialTypeTwo,
                IsRadioisatope = productModel.IsRadioisatope,
                Activity = productModel.Activity,
                ActivityUnits = productModel.ActivityUnits,
                HalfLife = productModel.HalfLife,
                NuclideId = productModel.NuclideId,
                NuclideName = productModel.NuclideName,
                NuclideFullName = productModel.NuclideFullName,
                Isotope = productModel.Isotope,
                RadiotoxicityGroup = productModel.RadiotoxicityGroup,
                ReferenceDate = productModel.ReferenceDate.HasValue ? DateTime.SpecifyKind(productModel.ReferenceDate.Value, DateTimeKind.Local) : productModel.ReferenceDate,
                IsBiologicals = productModel.IsBiologicals,
                IsRiskGroupOrganism = productModel.IsRiskGroupOrganism,
                IsGmo = productModel.IsGmo,
                IsSsba = productModel.IsSsba,
                IsSubjectToQuarantine = productModel.IsSubjectToQuarantine,
                DocumentName = productModel.DocumentName,
                UgdData = productModel.UgdData != null ? JsonConvert.SerializeObject(productModel.UgdData) : null,
                VendorBarcode = productModel.VendorBarcode,
                FolderId = productModel.FolderId
            };

            // A null Containers collection gives an empty list, and so does an empty one.
            // Duplicate containers are copied as separate rows.
            if (productModel.Containers != null)
            {
                foreach (var container in productModel.Containers)
                {
                    // ProductId is read from the product built above, and this method never
                    // assigns that product's ProductId. Each row therefore gets whatever value a
                    // new Product instance carries, not the model's ProductId.
                    var cont = new Database.Schema.Container
                    {
                        ProductId = product.ProductId,
                        OwnerId = container.OwnerId,
                        FolderId = container.FolderId,
                        Latitude = container.Latitude,
                        Longitude = container.Longitude,
                        TimeStamp = container.ScanTimeStamp,
                        FolderName = container.FolderName,
                        FolderMaterialId = container.FolderMaterialId,
                        OwnerName = container.OwnerName,
                        Barcode = container.Barcode,
                        Rfid = container.Rfid,
                        ExpireDate = container.ExpireDate.HasValue ? DateTime.SpecifyKind(container.ExpireDate.Value, DateTimeKind.Local) : container.ExpireDate,
                        ContainerId = container.ContainerId,
                        DeliveryDate = container.DeliveryDate.HasValue ? DateTime.SpecifyKind(container.DeliveryDate.Value, DateTimeKind.Local) : container.DeliveryDate,
                        GenerationRule = container.GenerationRule.ToString(),
                        IsFromStocktake = container.IsFromStocktake,
                        IsSetAside = container.IsSetAside,
                        Note = container.Note,
                        OrderNumber = container.OrderNumber,
                        Status = (int)container.Status,
                        VendorBarcodeUsedAsBarcode = container.VendorBarcodeUsedAsBarcode
                    };

                    // Row order follows the model's container order.
                    containers.Add(cont);
                }
            }

            return product;
        }

        /// <summary>
        /// Builds a ProductModel from one stored product and one stored container, so the result
        /// always holds exactly one container.
        /// </summary>
        public ProductModel ConvertProductAndContainerToProductModel(Database.Schema.Product product, Database.Schema.Container container)
        {
            // A null product yields an empty ProductModel, not null. Unlike the product, container
            // is used without a null check and must be non-null when product is not.
            if (product == null)
            {
                return new ProductModel();
            }
            // Both ProductId and LocalContainerId take the row's local ProductId. Stored ints are
            // cast back to the enums without range checks, so an unknown int becomes an undefined
            // enum value, not an error. QuantityFromServer, InitialContainerQuantity, ExternalUrl,
            // PartNumberId and ProductIdFromServer are not read, so a round trip through both
            // conversions does not restore them.
            var model = new ProductModel()
            {
                MaterialName = product.MaterialName,
                MaterialId = product.MaterialId,
                CatalogueName = product.CatalogueName,
                CatalogueNumber = product.CatalogueNumber,
                PartNumber = product.PartNumber,
                Quantity = product.Quantity,
                Volume = product.Volume,
                VolumeUnit = product.VolumeUnit,
                UnitSystem = product.UnitSystem,

                ProductId = product.ProductId,
                LocalContainerId = product.ProductId,
                VendorId = product.VendorId,
                VendorName = product.VendorName,
                Price = product.Price,
                Cas = product.Cas,
                Currency = product.Currency,
                AggregateState = (PhysicalState)product.AggregateState,
                ContainerType = product.ContainerType,
                VendorAddress = product.VendorAddress,
                VendorCountryName = product.VendorCountryName,
                VendorCountryId = product.VendorCountryId,
                Temperature = (WeatherConditionsTemperature)product.Temperature,
                Pressure = (WeatherConditionsPressure)product.Pressure,
                SolidForm = (SolidForm)product.SolidForm,
                SaraType = (SaraContainerTypes)product.SaraType,
                NonChemical = product.IsNonChemical,
                IsSelfRegistration = product.IsSelfReg,
                IsMaterialTypeTwo = product.IsMaterialTypeTwo,
                IsRadioisatope = product.IsRadioisatope,
                Activity = product.Activity,
                ActivityUnits = product.ActivityUnits,
                HalfLife = product.HalfLife,
                NuclideId = product.NuclideId,
                NuclideName = product.NuclideName,
                NuclideFullName = product.NuclideFullName,
                Isotope = product.Isotope,
                RadiotoxicityGroup = product.RadiotoxicityGroup,
                ReferenceDate = product.ReferenceDate,
                IsBiologicals = product.IsBiologicals,
                IsRiskGroupOrganism = product.IsRiskGroupOrganism,
                IsGmo = product.IsGmo,
                IsSsba = product.IsSsba,
                IsSubjectToQuarantine = product.IsSubjectToQuarantine,
                DocumentName = product.DocumentName,
                LinkedDocumentId = 0,
                LinkedDocumentName = null,
                UgdData = product.UgdData != null ? JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null,
                VendorBarcode = product.VendorBarcode,
                FolderId = product.FolderId
            };

            // Dates are copied as stored, without SpecifyKind. VendorBarcodeUsedAsBarcode is not
            // copied back onto the model.
            var cont = new ContainerModel()
            {
                ContainerId = container.ContainerId,
                Latitude = container.Latitude,
                Longitude = container.Longitude,
                ScanTimeStamp = container.TimeStamp,
                Barcode = container.Barcode,
                Rfid = container.Rfid,
                DeliveryDate = container.DeliveryDate,
                ExpireDate = container.ExpireDate,
                Status = (ContainerStateEnum)container.Status,
                OwnerId = container.OwnerId,
                OwnerName = container.OwnerName,
                FolderId = container.FolderId,
                FolderName = container.FolderName,
                FolderMaterialId = container.FolderMaterialId,
                IsSetAside = container.IsSetAside,
                GenerationRule = (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), container.GenerationRule),
                IsFromStocktake = container.IsFromStocktake,
                Note = container.Note,
                OrderNumber = container.OrderNumber
            };
            // Any containers on the model are replaced by a new list holding only this container.
            model.Containers = new List<ContainerModel>() { cont };

            return model;
        }

        #region Convert QuarantineProductModel to QuarantineProduct and QuarantineContainers

        /// <summary>
        /// Same split as ConvertProductModelToProductAndContainers, but into quarantine rows, and
        /// again nothing is saved here.
        /// </summary>
        public QuarantineProduct ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(QuarantineProductModel productModel, out List<QuarantineContainer> containers)
        {
            // As in the regular conversion, the out list is non-null even when the model is null
            // and the method returns null.
            containers = new List<QuarantineContainer>();
            if (productModel == null)
            {
                return null;
            }
            // This mapping copies LinkedFileId and LinkedFileName into the row's LinkedDocumentId
            // and LinkedDocumentName. It sets no MaterialName, PartNumberId, IsMaterialTypeTwo or
            // DocumentName.
            var product = new QuarantineProduct()
            {
                CatalogueName = productModel.CatalogueName,
                CatalogueNumber = productModel.CatalogueNumber,
                Quantity = productModel.Quantity,
                QuantityFromServer = productModel.QuantityFromServer,
                InitialContainerQuantity = productModel.InitialContainerQuantity,
                Volume = productModel.Volume,
                VolumeUnit = productModel.VolumeUnit,
                UnitSystem = productModel.UnitSystem,
                ExternalUrl = productModel.ExternalUrl,
                VendorId = productModel.VendorId,
                VendorName = productModel.VendorName,
                Pressure = (int)productModel.Pressure,
                Temperature = (int)productModel.Temperature,
                SaraType = (int)productModel.SaraType,
                SolidForm = (int)productModel.SolidForm,
                Cas = productModel.Cas,
                Price = productModel.Price,
                Currency = productModel.Currency,
                AggregateState = (int)productModel.AggregateState,
                ContainerType = productModel.ContainerType,
                VendorAddress = productModel.VendorAddress,
                VendorCountryName = productModel.VendorCountryName,
                VendorCountryId = productModel.VendorCountryId,
                ProductIdFromServer = productModel.ProductId,
                PartNumber = productModel.PartNumber,
                NonRegisteredContainer = true,
                IsNonChemical = productModel.NonChemical,
                IsSelfReg = productModel.IsSelfRegistration,
                IsRadioisatope = productModel.IsRadioisatope,
                Activity = productModel.Activity,
                ActivityUnits = productModel.ActivityUnits,
                HalfLife = productModel.HalfLife,
                NuclideId = productModel.NuclideId,
                NuclideName = productModel.NuclideName,
                NuclideFullName = productModel.NuclideFullName,
                Isotope = productModel.Isotope,
                RadiotoxicityGroup = productModel.RadiotoxicityGroup,
                ReferenceDate = productModel.ReferenceDate.HasValue ? DateTime.SpecifyKind(productModel.ReferenceDate.Value, DateTimeKind.Local) : productModel.ReferenceDate,
                IsBiologicals = productModel.IsBiologicals,
                IsRiskGroupOrganism = productModel.IsRiskGroupOrganism,
                IsGmo = productModel.IsGmo,
                IsSsba = productModel.IsSsba,
                IsSubjectToQuarantine = productModel.IsSubjectToQuarantine,
                LinkedDocumentId = productModel.LinkedFileId,
                LinkedDocumentName = productModel.LinkedFileName,
                UgdData = productModel.UgdData != null ? JsonConvert.SerializeObject(productModel.UgdData) : null,
                MaterialId = productModel.MaterialId,
                VendorBarcode = productModel.VendorBarcode,
                FolderId = productModel.FolderId
            };

            if (productModel.Containers != null)
            {
                foreach (var container in productModel.Containers)
                {
                    // Unlike the regular conversion, each container's ProductId comes from the
                    // model's ProductId, the same value the product stores as ProductIdFromServer.
                    // FolderMaterialId is not copied into quarantine containers.
                    var cont = new QuarantineContainer
                    {
                        ProductId = productModel.ProductId,
                        OwnerId = container.OwnerId,
                        FolderId = container.FolderId,
                        Latitude = container.Latitude,
                        Longitude = container.Longitude,
                        TimeStamp = container.ScanTimeStamp,
                        FolderName = container.FolderName,
                        OwnerName = container.OwnerName,
                        Barcode = container.Barcode,
                        Rfid = container.Rfid,
                        ExpireDate = container.ExpireDate.HasValue ? DateTime.SpecifyKind(container.ExpireDate.Value, DateTimeKind.Local) : container.ExpireDate,
                        ContainerId = container.ContainerId,
                        DeliveryDate = container.DeliveryDate.HasValue ? DateTime.SpecifyKind(container.DeliveryDate.Value, DateTimeKind.Local) : container.DeliveryDate,
                        GenerationRule = container.GenerationRule.ToString(),
                        IsFromStocktake = container.IsFromStocktake,
                        IsSetAside = container.IsSetAside,
                        Note = container.Note,
                        OrderNumber = container.OrderNumber,
                        Status = (int)container.Status,
                        VendorBarcodeUsedAsBarcode = container.VendorBarcodeUsedAsBarcode
                    };

                    // One quarantine container is added per model container, in the model's order,
                    // and a null or empty Containers collection leaves the list empty.
                    containers.Add(cont);
                }
            }

            return product;
        }
        #endregion
    }
}
