/*
 * Forms the part of the local storage facade that reads and updates products and containers, and
 * turns queued inventory item models into outgoing inventory actions. Most members pass straight
 * through to the shared _repository. GetInventoryItems is the main path. For each stored item with
 * a barcode, it picks a lookup source (temp, quarantine or main tables, by barcode alone or by
 * barcode and folder, depending on ApplicationSettings.UseUniqueBarcodes), derives the action and
 * normalizes the resulting product model. GetProductModelByBarcode builds such a model from a
 * main-table container and its product, using the folder helpers to resolve folder names.
 */
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Container = Obmevan.SMA.Database.Schema.Container;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        public List<Product> GetProducts()
        {
            return _repository.GetProducts();
        }

        public List<TempContainer> GetTempContainers()
        {
            return _repository.GetTempContainers();
        }

        public List<int> GetFolderChild(int folderId) => _repository.GetFolderChild(folderId);

        public List<Product> GetAllProducts() => _repository.GetAllProducts();

        public List<TempProduct> GetAllTempProducts() => _repository.GetAllTempProducts();

        public List<string> IsOtherContainersWithTheSameProductExist(long productId, int folderId, bool isQuarantineProductShouldBeChecked) =>
            _repository.IsOtherContainersWithTheSameProductExist(productId, folderId, isQuarantineProductShouldBeChecked);

        public void UpdateProduct(Product product) { _repository.UpdateProduct(product); }

        public void UpdateQuarantineProduct(QuarantineProduct product) { _repository.UpdateQuarantineProduct(product); }

        public void UpdateTempProduct(TempProduct product) { _repository.UpdateTempProduct(product); }

        /// <summary>
        /// Records a SisotError against a temp container by id. Any exception from the repository
        /// is caught and dropped here, so the call returns normally whether or not the update took
        /// place.
        /// </summary>
        public void UpdateTempContainer(long containerId, SisotError error)
        {
            try
            {
                _repository.UpdateTempContainer(containerId, error);
            }
            catch (Exception ex)
            {
            }
        }

        public void UpdateContainer(Container container) { _repository.UpdateContainer(container); }

        public void UpdateQuarantineContainer(QuarantineContainer container) { _repository.UpdateQuarantineContainer(container); }

        public void UpdateTempContainer(TempContainer container) { _repository.UpdateTempContainer(container); }

        public List<Container> GetAllContainers() => _repository.GetAllContainers();

        /// <summary>
        /// Converts stored inventory item models into InvetoryItem entries ready to send. A null
        /// input yields an empty collection. Items with a null or empty Barcode are skipped, and so
        /// is any item whose looked-up product model is null or has no containers. The input items
        /// stay in the collection, but their Quantity may be overwritten.
        /// </summary>
        public ObservableCollection<InvetoryItem> GetInventoryItems(ObservableCollection<InventoryItemModel> inventoryItemsModel)
        {
            var result = new ObservableCollection<InvetoryItem>();
            if (inventoryItemsModel == null)
            {
                return result;
            }
                
            foreach (var item in inventoryItemsModel.Where(x => !string.IsNullOrEmpty(x.Barcode)))
            {
                var inventoryItem = new InvetoryItem
                {
                    Guid = item.Guid,
                    InventoryItemId = item.Id
                };

                // Default when neither branch below applies, for example a server container that
                // is not being edited and has no ContainerId. It survives only if its Containers
                // list is non-empty.
                ProductModel productModel = new ProductModel();

                // Local or edited containers are read from the temp tables. The action checks run
                // in order and later matches override earlier ones. A new container marked for
                // delete ends as Delete, and an edited one that is not a new request ends as
                // AttributesUpdate even if its folder changed.
                if (!item.IsServerContainer || item.IsEditContainer)
                {
                    productModel = ApplicationSettings.UseUniqueBarcodes
                        ? GetProductModelByTempBarcode(item.CwBarcode)
                        : GetProductModelByTempBarcode(item.CwBarcode, item.FolderId);

                    if (item.IsNewContainer)
                        inventoryItem.Action = InventoryAction.New;
                    if (item.IsFolderChanged && !item.IsNewContainer)
                        inventoryItem.Action = InventoryAction.Move;
                    if (!item.IsNewRequest && item.IsEditContainer)
                        inventoryItem.Action = InventoryAction.AttributesUpdate;
                    if (item.IsDeleteContainer)
                        inventoryItem.Action = InventoryAction.Delete;
                }

                // Handles unedited server containers; this condition and the one above cannot both
                // hold, since IsServerContainer with !IsEditContainer fails the first.
                // Non-registered containers are looked up in the quarantine tables, all others in
                // the main tables.
                if (item.ContainerId.HasValue && item.IsServerContainer && !item.IsEditContainer)
                {
                    productModel = item.IsNonRegContainer
                        ? ApplicationSettings.UseUniqueBarcodes
                            ? GetProductModelByQuarantineBarcode(item.CwBarcode)
                            : GetProductModelByQuarantineBarcode(item.CwBarcode, item.FolderId)
                        : ApplicationSettings.UseUniqueBarcodes
                            ? GetProductModelByBarcode(item.CwBarcode)
                            : GetProductModelByBarcode(item.CwBarcode, item.FolderId);

                    // Server containers default to AttributesUpdate unless they were moved, and a
                    // delete flag still overrides either result.
                    if (item.IsFolderChanged && !item.IsNewContainer)
                    {
                        inventoryItem.Action = InventoryAction.Move;
                    }
                    else
                    {
                        inventoryItem.Action = InventoryAction.AttributesUpdate;
                    }
                    if (item.IsDeleteContainer)
                        inventoryItem.Action = InventoryAction.Delete;
                }

                if (productModel == null || productModel.Containers == null || !productModel.Containers.Any()) continue;

                // A new container has no server identity yet, so any ContainerId carried over from
                // the local record is cleared on the models that will be sent.
                if (item.IsNewContainer)
                {
                    foreach (var container in productModel.Containers)
                    {
                        container.ContainerId = null;
                    }
                }

                inventoryItem.ProductModel = productModel;
                inventoryItem.IsUniqueBarcode = ApplicationSettings.UseUniqueBarcodes;
                inventoryItem.IsBarcodesOutsidersExist = item.IsThisItemStoreOutsideBarcodes;

                // In non-unique mode the quantity comes from the looked-up product and is written
                // back onto the source item model, changing the caller's collection entry as well.
                if (!ApplicationSettings.UseUniqueBarcodes)
                {
                    item.Quantity = inventoryItem.ProductModel.Quantity;
                }

                // The flag is the inverse of the barcode mode. In unique mode the scanned barcode
                // is treated as the container's own; otherwise each container is flagged as using
                // the vendor barcode.
                if (ApplicationSettings.UseUniqueBarcodes)
                {
                    foreach (var containerModel in inventoryItem.ProductModel.Containers)
                    {
                        containerModel.VendorBarcodeUsedAsBarcode = false;
                    }
                }
                else
                {
                    foreach (var containerModel in inventoryItem.ProductModel.Containers)
                    {
                        containerModel.VendorBarcodeUsedAsBarcode = true;
                    }
                }

                result.Add(inventoryItem);

                // Runs after Add, but the added entry holds the same ProductModel reference, so
                // the unit fixes still reach the returned item.
                ProtectProductDataFromCorruption(productModel);
            }
            return result;

            // When product model has no information about activity units - we manually need to set Bq value
            void ProtectProductDataFromCorruption(ProductModel product)
            {
                // Only unique-barcode mode is normalized. An ActivityUnits of null, empty or the
                // text "0" is replaced, first on the product and then on each container; other
                // values, including whitespace, are left as they are.
                if (!ApplicationSettings.UseUniqueBarcodes) return;

                if (string.IsNullOrEmpty(product.ActivityUnits) || string.Equals(product.ActivityUnits, "0"))
                {
                    product.ActivityUnits = "Bq";
                }

                foreach (var containerModel in product.Containers)
                {
                    if (string.IsNullOrEmpty(containerModel.ActivityUnits) || string.Equals(containerModel.ActivityUnits, "0"))
                    {
                        containerModel.ActivityUnits = "Bq";
                    }
                }
            }
        }

        /// <summary>
        /// Gives the item a fresh Guid on every call, even if it already had one, then stores it
        /// and copies the repository's returned id onto it. The same instance is returned, so the
        /// caller's reference is updated in place.
        /// </summary>
        public InventoryItemModel SaveInventoryItemModel(InventoryItemModel inventoryItem)
        {
            inventoryItem.Guid = Guid.NewGuid();
            var id = _repository.SaveInventoryItemModel(inventoryItem);
            inventoryItem.Id = id;
            return inventoryItem;
        }

        public ObservableCollection<InventoryItemModel> GetAllInventoryItemModels()
        {
            return _repository.GetAllInventoryItemModels();
        }

        public void RemoveInventoryItemsModel(InventoryItemModel inventoryItem)
        {
            _repository.RemoveInventoryItemsModel(inventoryItem);
        }
        
        public void RemoveTempItemsByBarcodeAndLocalProductId(string barcode, long productId)
        {
            _repository.RemoveTempItemsByBarcodeAndLocalProductId(barcode, productId);
        }

        public void RemoveInventoryItemModelByBarcode(string barcode)
        {
            _repository.RemoveInventoryItemModelByBarcode(barcode);
        }

        public void RemoveBarcodeOutsiderByBarcode(string barcode)
        {
            _repository.RemoveBarcodeOutsiderByBarcode(barcode);
        }

        public void RemoveInventoryItemModelById(int inventoryItemId)
        {
            _repository.RemoveInventoryItemModelById(inventoryItemId);
        }

        public void RemoveContainersByBarcodes(List<string> barcodes)
        {
            _repository.RemoveContainersByBarcodes(barcodes);
        }

        public void RemoveContainersByBarcodesAndFolderId(List<string> barcodes, long folderId)
        {
            _repository.RemoveContainersByBarcodesAndFolderId(barcodes, folderId);
        }
        
        public void EditInventoryItemModel(InventoryItemModel inventoryItem)
        {
            _repository.EditInventoryItemModel(inventoryItem);
        }

        public bool CheckInventoryItemsExist()
        {
            return _repository.CheckInventoryItemsExist();
        }
        
        public bool CheckAnyProductExist()
        {
            return _repository.CheckAnyProductExist();
        }

        public void ClearInventoryItemModels()
        {
            _repository.ClearInventoryItemModels();
        }

        /// <summary>
        /// An id of 0 is replaced with a fixed folder id before the lookup; any other value is
        /// passed through unchanged.
        /// </summary>
        public NodeModel GetFolderById(int id)
        {
            if (id == 0)
            {
                id = 866673;
            }
            return _repository.GetFolderById(id);
        }

        /// <summary>
        /// Builds a slash-separated path by walking ParentId links in foldersDict from the given
        /// folder up to one whose parent is 0. Titles are collected child first and then reversed,
        /// so folder 5 "Shelf" with parent 3 "Lab" (parent 0) gives "Lab/Shelf". A null id returns
        /// an empty string. An id missing from the dictionary ends the walk and keeps the titles
        /// already found, so an unknown starting id also yields an empty string.
        /// </summary>
        public string GetFolderPathById(int? nullubleId, Dictionary<int, NodeModel> foldersDict)
        {
            var folder = new NodeModel();
            var foldersPath = new List<string>();

            if (!nullubleId.HasValue)
            {
                return string.Empty;
            }

            var id = nullubleId.Value;

            while (id != 0)
            {
                if (foldersDict.ContainsKey(id))
                {
                    folder = foldersDict[id];
                }
                else
                {
                    folder = null;
                }
                if (folder != null)
                {
                    foldersPath.Add(folder.Title);
                    id = folder.ParentId;
                }
                else
                {
                    id = 0;
                }
            }
            return string.Join("/", foldersPath.ToArray().Reverse());
        }

        /// <summary>
        /// Returns the Title of the folder with that id, or an empty string when the id is null or
        /// absent from foldersDic; unlike the path builder, no parent links are followed.
        /// </summary>
        public string GetFolderNameById(int? nullubleId, Dictionary<int, NodeModel> foldersDic)
        {
            string name = string.Empty;

            if (!nullubleId.HasValue)
            {
                return name;
            }

            var id = nullubleId.Value;

            if (foldersDic.ContainsKey(id))
            {
                name = foldersDic[id].Title;
            }

            return name;
        }
        
        /// <summary>
        /// Builds a ProductModel for the main-table container with this barcode, holding exactly
        /// one ContainerModel. If no container matches, a new ProductModel is returned with no
        /// container list set by this method, and GetInventoryItems then skips it if its Containers
        /// is null or empty. Product fields are filled only when the container's product is found.
        /// </summary>
        public ProductModel GetProductModelByBarcode(string barcode)
        {
            try
            {
                // Folder 0 is excluded before building the id-to-folder map used for FolderName.
                // ToDictionary throws on a duplicate id, which ends up in the catch below.
                var folders = _repository.GetFolders().Where(i => i.Id != 0).Select(s => new { s }).ToDictionary(x => x.s.Id, x => x.s);
                var container = GetContainerByBarcode(barcode);
                var productModel = new ProductModel();

                if (container != null)
                {
                    // A null GenerationRule defaults to Duplication, and a non-null string must
                    // match a BarcodeGenerationRule name or Enum.Parse throws. OwnerName comes
                    // from the first AllOwners entry with a matching OwnerId and is null if
                    // AllOwners is null or has no match.
                    var containerModel = new ContainerModel
                    {
                        Barcode = container.Barcode,
                        Rfid = container.Rfid,
                        Latitude = container.Latitude,
                        Longitude = container.Longitude,
                        ScanTimeStamp = container.TimeStamp,
                        DeliveryDate = container.DeliveryDate,
                        ExpireDate = container.ExpireDate,
                        Status = (ContainerStateEnum)container.Status,
                        FolderId = container.FolderId,
                        FolderName = GetFolderNameById(container.FolderId, folders),
                        OwnerId = container.OwnerId,
                        OwnerName = AllOwners?.FirstOrDefault(t => t.OwnerId == container.OwnerId)?.OwnerName,
                        IsSetAside = container.IsSetAside,
                        GenerationRule = container.GenerationRule != null ? (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), container.GenerationRule) : BarcodeGenerationRule.Duplication,
                        IsFromStocktake = container.IsFromStocktake,
                        ContainerId = container.ContainerId,
                        Note = container.Note, 
                        OrderNumber = container.OrderNumber
                    };
                    container.OwnerName = string.IsNullOrEmpty(container.OwnerName) ? ApplicationSettings.SelectedLatestOwner : container.OwnerName;
                    productModel.Containers = new List<ContainerModel> { containerModel };

                    var product = GetProductById(container.ProductId);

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
                        // ProductId is taken from the server-side id rather than the local product
                        // key used in GetProductById above.
                        productModel.ProductId = product.ProductIdFromServer;
                        productModel.VendorId = product.VendorId;
                        productModel.VendorName = product.VendorName;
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

                        // The radioactive and biological attributes are copied onto the container
                        // model as well as the product model, so both carry the same values.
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
                        // The linked document fields are reset rather than copied from the stored
                        // product.
                        productModel.LinkedDocumentId = 0;
                        productModel.LinkedDocumentName = null;
                        // UgdData is stored as JSON text and deserialized here. Invalid JSON
                        // throws and is handled by the catch below.
                        productModel.UgdData = product.UgdData != null ? Newtonsoft.Json.JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null;
                        productModel.VendorBarcode = product.VendorBarcode;
                    }
                }
                return productModel;
            }
            catch (Exception ex)
            {
                // Any exception in the block, including lookup, enum parsing and JSON errors, is
                // replaced by a new NullReferenceException with no inner exception, so callers see
                // only that type.
                throw new NullReferenceException();
            }
        }
    }
}
