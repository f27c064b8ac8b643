/*
 * Reads and removes locally stored containers and products across three stores (regular,
 * quarantine and temporary), mostly by passing calls straight through to the shared _repository.
 * The larger methods build view models from stored rows, turn server product models into stored
 * rows, and search the stores in a fixed order. Products saved from the server keep the server id
 * in ProductIdFromServer, while the store assigns a new local ProductId that every saved container
 * points at. The quarantine lookup at the top reverses this by reading ProductIdFromServer back
 * into the model. Catalogue and SDS document-name calls convert between offline catalogue rows and
 * catalogue items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Core.Functions.Converters;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// Builds a ProductModel for one quarantine container found by barcode within a folder.
        /// When nothing matches, it returns an empty ProductModel rather than null, with Containers
        /// left unset. Callers must check the contents, not the reference.
        /// </summary>
        public ProductModel GetProductModelByQuarantineBarcode(string barcode, int folderId)
        {
            // Folder map used only to resolve FolderName below. Folders with Id 0 are left out.
            // ToDictionary throws if two folders share an Id, so duplicate ids in the store stop
            // the whole lookup.
            var folders = _repository.GetFolders().Where(i => i.Id != 0).Select(s => new { s.Id, s }).ToDictionary(x => x.Id, x => x.s);
            // Only the folder-scoped lookup is used, so the same barcode in another folder is not
            // found here.
            var quarantineContainer = _repository.GetQuarantineContainerByBarcodeAndFolderId(barcode, folderId);
            var productModel = new ProductModel();
            if (quarantineContainer != null)
            {
                // Copies the stored quarantine row into a container model. TempContainerId is
                // filled from ContainerId as well.
                var containerModel = new ContainerModel
                {
                    Barcode = quarantineContainer.Barcode,
                    Rfid = quarantineContainer.Rfid,
                    Latitude = quarantineContainer.Latitude,
                    ContainerId = quarantineContainer.ContainerId,
                    Longitude = quarantineContainer.Longitude,
                    ScanTimeStamp = quarantineContainer.TimeStamp,
                    DeliveryDate = quarantineContainer.DeliveryDate,
                    ExpireDate = quarantineContainer.ExpireDate,
                    Status = (ContainerStateEnum)quarantineContainer.Status,
                    FolderId = quarantineContainer.FolderId,
                    FolderName = GetFolderNameById(quarantineContainer.FolderId, folders),
                    OwnerId = quarantineContainer.OwnerId,
                    OwnerName = quarantineContainer.OwnerName,
                    IsSetAside = quarantineContainer.IsSetAside,
                    GenerationRule = quarantineContainer.GenerationRule!=null? (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), quarantineContainer.GenerationRule) : BarcodeGenerationRule.Default,
                    IsFromStocktake = quarantineContainer.IsFromStocktake,
                    TempContainerId = quarantineContainer.ContainerId,
                    Note = quarantineContainer.Note,
                    OrderNumber = quarantineContainer.OrderNumber
                };

                // The model always carries exactly one container here, the one found by barcode.
                productModel.Containers = new List<ContainerModel>
                {
                    containerModel
                };

                // The container's ProductId is the local product id assigned when the product was
                // saved (see SaveServerQuarantineProductAndContainers), not the server id.
                var quarantineProduct = GetQuarantineProductByProductId(quarantineContainer.ProductId);
                // If the product row is missing, the caller still gets the container but all
                // product fields keep their defaults.
                if (quarantineProduct != null)
                {
                   
                        // Restores the server id. The save path moved it into ProductIdFromServer
                        // and cleared ProductId, so a product saved with server id 512 comes back
                        // here with ProductId 512.
                        productModel.ProductId = quarantineProduct.ProductIdFromServer;
                        productModel.CatalogueName = quarantineProduct.CatalogueName;
                        productModel.CatalogueNumber = quarantineProduct.CatalogueNumber;
                        // Quarantine products are stored without material data (the quarantine
                        // save copies no material fields), so both material fields are cleared
                        // explicitly.
                        productModel.MaterialId = null;
                        productModel.MaterialName = null;
                        productModel.PartNumber = quarantineProduct.PartNumber;
                        productModel.Quantity = quarantineProduct.Quantity;
                        productModel.Volume = quarantineProduct.Volume;
                        productModel.VolumeUnit = quarantineProduct.VolumeUnit;
                        productModel.UnitSystem = quarantineProduct.UnitSystem;
                        productModel.VendorId = quarantineProduct.VendorId;
                        productModel.VendorName = quarantineProduct.VendorName;
                        productModel.Price = quarantineProduct.Price;
                        productModel.Cas = quarantineProduct.Cas;
                        productModel.Currency = quarantineProduct.Currency;
                        // Stored integers are cast back to their enums. These are the reverse of
                        // the (int) casts in the save methods. Values outside the enum's defined
                        // members pass through unchanged, because a C# cast does not validate.
                        productModel.AggregateState = (PhysicalState)quarantineProduct.AggregateState;
                        productModel.ContainerType = quarantineProduct.ContainerType;
                        productModel.VendorAddress = quarantineProduct.VendorAddress;
                        productModel.VendorCountryName = quarantineProduct.VendorCountryName;
                        productModel.VendorCountryId = quarantineProduct.VendorCountryId;
                        productModel.Temperature = (WeatherConditionsTemperature)quarantineProduct.Temperature;
                        productModel.Pressure = (WeatherConditionsPressure)quarantineProduct.Pressure;
                        productModel.SolidForm = (SolidForm)quarantineProduct.SolidForm;
                        productModel.SaraType = (SaraContainerTypes)quarantineProduct.SaraType;
                        // Always true on this path, since every model built here comes from the
                        // quarantine store.
                        productModel.IsNonRegistred = true;
                        productModel.IsSelfRegistration = quarantineProduct.IsSelfReg;
                        productModel.NonChemical = quarantineProduct.IsNonChemical;
                        productModel.IsRadioisatope = quarantineProduct.IsRadioisatope;
                        productModel.Activity = quarantineProduct.Activity;
                        productModel.ActivityUnits = quarantineProduct.ActivityUnits;
                        productModel.NuclideId = quarantineProduct.NuclideId;
                        productModel.NuclideName = quarantineProduct.NuclideName;
                        productModel.NuclideFullName = quarantineProduct.NuclideFullName;
                        productModel.Isotope = quarantineProduct.Isotope;
                        productModel.HalfLife = quarantineProduct.HalfLife;
                        productModel.RadiotoxicityGroup = quarantineProduct.RadiotoxicityGroup;
                        productModel.ReferenceDate = quarantineProduct.ReferenceDate;
                        productModel.IsBiologicals = quarantineProduct.IsBiologicals;
                        productModel.IsGmo = quarantineProduct.IsGmo;
                        productModel.IsRiskGroupOrganism = quarantineProduct.IsRiskGroupOrganism;
                        productModel.IsSsba = quarantineProduct.IsSsba;
                        productModel.IsSubjectToQuarantine = quarantineProduct.IsSubjectToQuarantine;
                        // The radioactivity and biological-hazard fields are copied onto the
                        // container model as well as the product model. This makes them available
                        // wherever the container is read.
                        containerModel.IsRadioisatope = quarantineProduct.IsRadioisatope;
                        containerModel.Activity = quarantineProduct.Activity;
                        containerModel.ActivityUnits = quarantineProduct.ActivityUnits;
                        containerModel.NuclideId = quarantineProduct.NuclideId;
                        containerModel.NuclideName = quarantineProduct.NuclideName;
                        containerModel.NuclideFullName = quarantineProduct.NuclideFullName;
                        containerModel.Isotope = quarantineProduct.Isotope;
                        containerModel.HalfLife = quarantineProduct.HalfLife;
                        containerModel.RadiotoxicityGroup = quarantineProduct.RadiotoxicityGroup;
                        containerModel.ReferenceDate = quarantineProduct.ReferenceDate;
                        containerModel.IsBiologicals = quarantineProduct.IsBiologicals;
                        containerModel.IsGmo = quarantineProduct.IsGmo;
                        containerModel.IsRiskGroupOrganism = quarantineProduct.IsRiskGroupOrganism;
                        containerModel.IsSsba = quarantineProduct.IsSsba;
                        containerModel.IsSubjectToQuarantine = quarantineProduct.IsSubjectToQuarantine;

                        productModel.DocumentName = null;
                        // A missing linked document is reported as 0 rather than null.
                        productModel.LinkedDocumentId = quarantineProduct.LinkedDocumentId ?? 0;
                        productModel.LinkedDocumentName = quarantineProduct.LinkedDocumentName;
                        productModel.VendorBarcode = quarantineProduct.VendorBarcode;
                }
            }

            return productModel;
        }

        /// <summary>
        /// The lookups below pass straight to the repository and return whatever it returns,
        /// including null when nothing matches.
        /// </summary>
        public Container GetContainerByBarcode(string barcode)
        {
            return _repository.GetContainerByBarcode(barcode);
        }
        public Container GetContainerByBarcodeAndFolderId(string barcode, int folderId)
        {
            return _repository.GetContainerByBarcodeAndFolderId(barcode, folderId);
        }

        /// <summary>
        /// Same repository call as GetContainerByBarcodeAndFolderId above. This overload only
        /// differs by name.
        /// </summary>
        public Container GetContainerByBarcode(string barcode, int folderId)
        {
            var response = _repository.GetContainerByBarcodeAndFolderId(barcode, folderId);
            return response;
        }
        public QuarantineContainer GetQuarantineContainerByBarcode(string barcode)
        {
            return _repository.GetQuarantineContainerByBarcode(barcode);
        }

        public QuarantineContainer GetQuarantineContainerByBarcodeAndFolderId(string barcode, int folderId)
        {
            return _repository.GetQuarantineContainerByBarcodeAndFolderId(barcode, folderId);
        }

        public TempContainer GetTempContainerByBarcode(string barcode)
        {
            return _repository.GetTempContainerByBarcode(barcode);
        }
        public TempContainer GetTempContainerByBarcode(string barcode, int folderId)
        {
            return _repository.GetTempContainerByBarcodeAndFolderId(barcode, folderId);
        }

        /// <summary>
        /// The id is nullable and is forwarded unchanged. The repository decides what a null id
        /// yields.
        /// </summary>
        public Container GetContainerById(long? containerId)
        {
            return _repository.GetContainerById(containerId);
        }

        public TempProduct GetTempProductByVendorBarcode(string vendorBarcode)
        {
            return _repository.GetTempProductByVendorBarcode(vendorBarcode);
        }

        public TempProduct GetTempProductById(long? productId)
        {
            return _repository.GetTempProductByProductId(productId);
        }

        public Product GetProductById(long? productId)
        {
            return _repository.GetProductByProductId(productId);
        }
        

        /// <summary>
        /// Looks in the quarantine store first. Only when the barcode is absent there does it fall
        /// back to the temporary store, converting a temp product and its container into the same
        /// quarantine model type.
        /// </summary>
        public QuarantineProductModel GetQuarantineProductByTempBarcode(string barcode)
        {
            var localContainer = _repository.GetQuarantineContainerByBarcode(barcode);
            if (localContainer == null)
            {
                var localTempContainer = _repository.GetTempContainerByBarcode(barcode);
                if (localTempContainer != null)
                {
                    // A temp container with no ProductId is skipped. Execution then reaches the
                    // null check below and returns null.
                    if (localTempContainer.ProductId != null)
                    {
                        // The temp product may be absent even when ProductId is set. It is passed
                        // to the converter as is.
                        var tempProduct = _repository.GetTempProductByProductId(localTempContainer.ProductId);
                        return ConvertTempProductAndTempContainersToQuarantineProductModel(tempProduct, localTempContainer);
                    }
                }
            }

            // Reached with a null localContainer only when the temp fallback found nothing usable.
            // A quarantine hit always takes the conversion below.
            if (localContainer == null) return null;
            var quarantineProduct = _repository.GetQuarantineProductByProductId(localContainer.ProductId);
            return ConvertProductAndContainerToQuarantineProductModel(quarantineProduct, localContainer);
        }
  
        public List<QuarantineProduct> GetAllQuarantineProducts()
        {
            return _repository.GetQuarantineProducts();
        }

        public QuarantineContainer GetQuarantineContainerById(long id)
        {
            return _repository.GetQuarantineContainerById(id);
        }

        /// <summary>
        /// Get Quarantine Product By Id.
        /// Id is OFFLINE Product Id.
        /// </summary>
        public QuarantineProduct GetQuarantineProductById(long id)
        {
            return _repository.GetQuarantineProductById(id);
        }

        
        /// <summary>
        /// The delete overloads take folderId first, the reverse of the lookup overloads' order.
        /// The barcode-only forms pass no folder to the repository.
        /// </summary>
        public void DeleteRegistredContainerByBarcode(string barcode)
        {
            _repository.RemoveRegistredContainerByBarcode(barcode);
        }

        public void DeleteRegistredContainerByBarcode(int folderId, string barcode)
        {
            _repository.RemoveRegistredContainerByBarcode(folderId, barcode);
        }


        public void DeleteQuarantineContainerByBarcode(string barcode)
        {
            _repository.RemoveQuarantineContainerByBarcode(barcode);
        }

        public void DeleteQuarantineContainerByBarcode(int folderId, string barcode)
        {
            _repository.RemoveQuarantineContainerByBarcode(folderId, barcode);
        }

        public void DeleteTempContainerByBarcode(string barcode)
        {
            _repository.RemoveTempContainerByBarcode(barcode);
        }

        public void DeleteTempContainerByBarcode(int folderId, string barcode)
        {
            _repository.RemoveTempContainerByBarcode(folderId, barcode);
        }

        /// <summary>
        /// Unlike DeleteTempContainerByBarcode, this calls the repository method that removes the
        /// temp product along with the container.
        /// </summary>
        public void DeleteTempContainerAndProductByBarcode(string barcode)
        {
            _repository.RemoveTempContainerAndProductByBarcode(barcode);
        }

        public void DeleteTempContainerAndProductByBarcode(int folderId, string barcode)
        {
            _repository.RemoveTempContainerAndProductByBarcode(folderId, barcode);
        }

        /// <summary>
        /// Converts every catalogue item to its offline row first, then saves the whole batch in
        /// one repository call. An empty Products list still results in one save call with an empty
        /// list.
        /// </summary>
        public void SaveProductsCatalogue(ProductCatalogue responseResult)
        {
            var catalogueItemOfflines = new List<CatalogueItemOffline>();
            responseResult.Products.ForEach(x =>
            {
                catalogueItemOfflines.Add(CatalogueItemOffline.GetCatalogueItemOffline(x));
            });
            _repository.SaveProductsCatalogue(catalogueItemOfflines);
        }

        /// <summary>
        /// Searches the offline catalogue by expression and field, then converts each hit back to a
        /// catalogue item. No hits gives a response with an empty, non-null Products list.
        /// </summary>
        public ProductCatalogue GetCatalogueResponseInOfflineMode(string expression, string searchField)
        {
            var catalogueItemOffline = _repository.SearchCatalogueItemsInOfflineMode(expression, searchField);
            var response = new ProductCatalogue { Products = new List<ProductCatalogueItem>() };
            catalogueItemOffline.ForEach(x =>
            {
                response.Products.Add(CatalogueItemOffline.GetCatalogueItem(x));
            });
            return response;
        }

        public ProductCatalogueItem GetCatalogueItemByCatalogName(string name)
        {
            // The repository result goes straight to the converter without a null check, so the
            // outcome for an unknown name depends on GetCatalogueItem.
            return CatalogueItemOffline.GetCatalogueItem(_repository.GetCatalogueItemByCatalogName(name));
        }

        public string GetDocumentSdsFileName(DocumentTypeEnum type, long materialId)
        {
            return _repository.GetDocumentSdsFileName(type, materialId);
        }

        public void SaveDocumentSdsFileName(DocumentTypeEnum type, long materialId, string name, VendorDocumentResponse vendorDocument)
        {
            _repository.SaveDocumentSdsFileName(type, materialId, name, vendorDocument);
        }

        /// <summary>
        /// Nothing is saved when the model, its container list or its ProductId is null. The
        /// product is written first because every container needs the local id that SaveProduct
        /// returns.
        /// </summary>
        public void SaveServerProductAndContainers(ProductModel productModel)
        {
            if (productModel?.Containers == null || productModel.ProductId == null) return;
            var productRes = new Product
            {
                MaterialName = productModel.MaterialName,
                MaterialId = productModel.MaterialId,
                CatalogueName = productModel.CatalogueName,
                CatalogueNumber = productModel.CatalogueNumber,
                PartNumber = productModel.PartNumber,
                PartNumberId = productModel.PartNumberId,
                Quantity = productModel.Quantity,
                Volume = productModel.Volume,
                VolumeUnit = productModel.VolumeUnit,
                UnitSystem = productModel.UnitSystem,
                ExternalUrl = productModel.ExternalUrl,
                ProductId = productModel.ProductId,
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
                VendorCountryId = productModel.VendorCountryId
            };
            // Moves the server id aside and clears ProductId so the store assigns a local one. For
            // example, server id 512 ends up in ProductIdFromServer, ProductId becomes null, and
            // if SaveProduct returns 7 then every container below is saved with ProductId 7.
            productRes.ProductIdFromServer = productRes.ProductId;
            productRes.ProductId = null;
            var localProductId = _repository.SaveProduct(productRes);
            var containers = new List<Container>();
            // Each container model becomes one stored row tied to the new local product. An empty
            // Containers list still saves the product and then passes an empty list on.
            containers.AddRange(productModel.Containers.Select(
                container => new Container
                {
                    ProductId = localProductId,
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
                    ExpireDate = container.ExpireDate,
                    ContainerId = container.ContainerId,
                    DeliveryDate = container.DeliveryDate,
                    GenerationRule = container.GenerationRule.ToString(),
                    IsFromStocktake = container.IsFromStocktake,
                    IsSetAside = container.IsSetAside,
                    Note = container.Note,
                    OrderNumber = container.OrderNumber,
                    Status = (int)container.Status
                }));
            _repository.SaveContainers(containers);
        }

        /// <summary>
        /// Quarantine counterpart of SaveServerProductAndContainers. It only returns early on a
        /// null model or container list. A null ProductId is still saved, and ProductIdFromServer
        /// is then null.
        /// </summary>
        public void SaveServerQuarantineProductAndContainers(QuarantineProductModel productModel)
        {
            if (productModel?.Containers == null) return;
            // No material or part-number fields are copied here. This is why the quarantine read
            // path sets the material fields to null.
            var productRes = new QuarantineProduct
            {
                CatalogueName = productModel.CatalogueName,
                CatalogueNumber = productModel.CatalogueNumber,
                Quantity = productModel.Quantity,
                Volume = productModel.Volume,
                VolumeUnit = productModel.VolumeUnit,
                UnitSystem = productModel.UnitSystem,
                ExternalUrl = productModel.ExternalUrl,
                ProductId = productModel.ProductId,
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
                VendorCountryId = productModel.VendorCountryId
            };
            // Same id swap as the regular save: the server id is kept in ProductIdFromServer, and
            // the local id returned by SaveQuarantineProduct is the one containers reference.
            productRes.ProductIdFromServer = productRes.ProductId;
            productRes.ProductId = null;
            var localProductId = _repository.SaveQuarantineProduct(productRes);
            var containers = new List<QuarantineContainer>();
            // Quarantine containers carry no FolderMaterialId, unlike the regular container rows.
            containers.AddRange(productModel.Containers.Select(
                container => new QuarantineContainer
                {
                    ProductId = localProductId,
                    OwnerId = container.OwnerId,
                    FolderId = container.FolderId,
                    Latitude = container.Latitude,
                    Longitude = container.Longitude,
                    TimeStamp = container.ScanTimeStamp,
                    FolderName = container.FolderName,
                    OwnerName = container.OwnerName,
                    Barcode = container.Barcode,
                    Rfid = container.Rfid,
                    ExpireDate = container.ExpireDate,
                    ContainerId = container.ContainerId,
                    DeliveryDate = container.DeliveryDate,
                    GenerationRule = container.GenerationRule.ToString(),
                    IsFromStocktake = container.IsFromStocktake,
                    IsSetAside = container.IsSetAside,
                    Note = container.Note,
                    OrderNumber = container.OrderNumber,
                    Status = (int)container.Status
                }));

            _repository.SaveQuarantineContainers(containers);
        }

        /// <summary>
        /// Returns the barcode of the container that already holds this RFID, or null if none does.
        /// Both stores are queried every time, but a regular container wins over a quarantine one.
        /// Temporary containers are not checked here.
        /// </summary>
        public string IsCurrentRfidIsAlreadyUsed(string rfid)
        {
            var container = _repository.GetContainerByRfid(rfid);
            var quarantineContainer = _repository.GetQuarantineContainerByRfid(rfid);
            return container != null ? container.Barcode : quarantineContainer != null ? quarantineContainer.Barcode : null;
        }

        /// <summary>
        /// Looks up an RFID in a fixed order: temporary, then regular, then quarantine containers.
        /// It returns the first hit paired with its product from the matching store. If no store
        /// has the tag, it returns null.
        /// </summary>
        public Database.Schema.Search.SearchUserInputResult FindContainerByRfid(string rfid, int folderId, string folderName, bool isUseUniq, bool isRequestFromRfidPCrManager = false)
        {
            // Typed as BaseContainer so the same variable can hold the temp container and then the
            // regular one.
            BaseContainer container = _repository.GetTempContainerByRifd(rfid);
            if (container != null)
            {
                // The product comes from the temp product table because the container came from
                // the temp store. Mixing stores would pair the container with the wrong product.
                var tempProd = _repository.GetTempProductByProductId(container.ProductId);
                return new Database.Schema.Search.SearchUserInputResult
                {
                    Product = tempProd,
                    Container = container,
                    IsEditExist = true,
                    ScannedBarcode = container.Barcode
                };
            }
            // Only reached when no temporary container holds the tag.
            container = _repository.GetContainerByRfid(rfid);
            if (container != null)
            {
                var prod = _repository.GetProductByProductId(container.ProductId);
                return new Database.Schema.Search.SearchUserInputResult
                {
                    Product = prod,
                    Container = container,
                    IsEditExist = true,
                    ScannedBarcode = container.Barcode
                };
            }

            var quarantineContainer = _repository.GetQuarantineContainerByRfid(rfid);
            if (quarantineContainer != null)
            {
                // The quarantine container's ProductId is the local id assigned at save time,
                // which matches the offline id this lookup expects.
                var prod = _repository.GetQuarantineProductById(quarantineContainer.ProductId);
                return new Database.Schema.Search.SearchUserInputResult
                {
                    Product = prod,
                    Container = quarantineContainer,
                    IsEditExist = true,
                    ScannedBarcode = quarantineContainer.Barcode
                };
            }
            return null;
        }
    }
}
