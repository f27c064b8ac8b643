/*
 * Turns a batch of scanned RFID tags into inventory entries kept in local storage.
 * CreateMultipleInventoryItemsAfterRfidScan passes each tag in turn to FillInventoryWithNewItem.
 * That method finds the container by RFID and then does one of three things: it saves an inventory
 * item for the container, raises the quantity of an item that already exists through the container
 * wizard, or calls CreateNewContainerProductPairByRfidCode to build a temp product and container
 * with a generated barcode. Across a batch, a static counter keeps the generated barcodes
 * distinct, and _notSpecified supplies placeholder names, so SetLocalizedNotSpecifiedString should
 * run before any scan. SendRfidTagToServer is separate and reports a tag to the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Interfaces.ContainerWizard;
using Obmevan.SMA.Core.Interfaces.Ugd;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Enums;

namespace Obmevan.SMA.BL.Managers
{
    /// <summary>
    /// Works on local storage and the shared ApplicationSettings (selected folder, unique-barcode
    /// mode) and keeps per-batch state in fields, so its batch calls should not overlap.
    /// </summary>
    public class RfidPCPairsManager : IRfidPCPairsManager
    {
        #region private fields

        private readonly ILocalStorage _localStorage;
        private readonly IServiceClient _serviceClient;
        private readonly IUgdManager _ugdManager;
        private readonly IUgdCalculationManager _ugdCalculationManager;
        private readonly IContainerWizardManager _containerWizardManager;
        private readonly IUserDataManager _userDataManager;
        /// <summary>
        /// Offset added to each generated barcode in a batch, so pairs created one after another
        /// get distinct numbers even when the generator returns the same value. It is static, so
        /// every instance shares it, and it is reset at the start of each batch.
        /// </summary>
        private static int _amountOfCreatedRfidItems;
        private List<string> _rejectedBarcodes;
        /// <summary>
        /// Placeholder used for catalogue and vendor names of products created without base data,
        /// and compared against in CheckIfBaseDataIsChanged; it stays null until
        /// SetLocalizedNotSpecifiedString is called.
        /// </summary>
        private string _notSpecified;

        #endregion

        #region .ctor

        public RfidPCPairsManager(ILocalStorage localStorage, IServiceClient serviceClient, IUgdManager ugdManager, IUgdCalculationManager ugdCalculationManager, IContainerWizardManager containerWizardManager, IUserDataManager userDataManager)
        {
            _localStorage = localStorage;
            _serviceClient = serviceClient;
            _ugdManager = ugdManager;
            _ugdCalculationManager = ugdCalculationManager;
            _containerWizardManager = containerWizardManager;
            _userDataManager = userDataManager;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Creates new inventory items after rfid scan
        /// 1. check if barcode exists in current folder
        /// 2. if barcode is in the current folder - then it is necessary to increase quantity of product in such inventory item
        /// 3. if barcode doesn't exist in the current folder - then we check it's exists in another folder
        /// 4. if barcode exists in another folder - then we should create new container with the same product, but new barcode and rfid label
        /// 5. if new product is given - then we should create new container with new product, new barcode and rfid label.
        /// </summary>
        public async Task<ObservableCollection<InventoryItemModel>> CreateMultipleInventoryItemsAfterRfidScan(List<string> scannedRfids, UpdateInvetoryItemInfo actualInfo, ObservableCollection<InventoryItemModel> currentInventoryItems)
        {
            // Starting at zero means the first pair of the batch gets the generated barcode
            // unchanged.
            _amountOfCreatedRfidItems = 0;
            _rejectedBarcodes = new List<string>();
            
            // Tags are awaited one at a time because each step reloads inventory from local
            // storage and must see what the previous tag saved.
            foreach (var rfid in scannedRfids)
            {
                await FillInventoryWithNewItem(rfid, actualInfo, currentInventoryItems);
            }

            // The result is read back from local storage, so it holds every item saved or edited
            // during the batch.
            return new ObservableCollection<InventoryItemModel>(_localStorage.GetAllInventoryItemModels());
        }

        #endregion

        #region private methods

        /// <summary>
        /// Always returns true. The collection argument is replaced straight away with a fresh copy
        /// from local storage, so quantity counts include earlier tags of the same batch.
        /// </summary>
        private async Task<bool> FillInventoryWithNewItem(string rfid, UpdateInvetoryItemInfo actualInfo,
            ObservableCollection<InventoryItemModel> inventoryItems)
        {
            inventoryItems = new ObservableCollection<InventoryItemModel>(_localStorage.GetAllInventoryItemModels());
            var folderId = actualInfo.FolderId;
            var folder = ApplicationSettings.SelectedLatestFolder;
            var folderFullPath = actualInfo.FolderFullPath;
            var ownerId = actualInfo.OwnerId;
            var ownerName = actualInfo.OwnerName;
            var actionId = actualInfo.ActionId;
            var searchResult = _localStorage.FindContainerByRfid(rfid, folderId, folder, ApplicationSettings.UseUniqueBarcodes, true);
            // When no container matches the tag, the barcode is an empty string. InventoryItemId
            // then becomes the id of the first current item whose barcode equals that value, or -1
            // if there is none.
            var barcode = searchResult == null ? "" : searchResult.Container.Barcode;
            var actualInventoryItemInfo = new UpdateInvetoryItemInfo
            {
                FolderId = folderId,
                FolderFullPath = folderFullPath,
                OwnerId = ownerId,
                OwnerName = ownerName,
                ActionId = actionId,
                IsVendorBarcodeScaned = searchResult?.IsVendorBarcodeScanned ?? false,
                InventoryItemId =
                    inventoryItems
                        ?.FirstOrDefault(x => x.Barcode == barcode)
                        ?.Id ?? -1
            };
            // The container's original folder is kept here because some branches put it back
            // before saving, after the block below has moved the container to the scanned folder.
            var existingContainerFolderId = 0;
            var existingContainerFolderName = "";
            
            // Moves the found container object to the scanned folder and owner and sets its status
            // to the chosen action, so later saves and edits carry these values.
            if (searchResult != null)
            {
                existingContainerFolderId = searchResult.Container.FolderId ?? 0;
                existingContainerFolderName = searchResult.Container.FolderName;
                searchResult.Container.FolderId = folderId;
                searchResult.Container.FolderName = folderFullPath;
                searchResult.Container.OwnerId = ownerId;
                searchResult.Container.OwnerName = ownerName;
                searchResult.Container.Status = actionId;
            }

            // Because FolderId was just overwritten with the scanned folder, the last test means
            // the container was already in that folder. For example, a container in folder 5
            // scanned in folder 5 passes, but scanned in folder 7 with unique barcodes off it
            // falls through to creating a new pair. A null original folder counts as 0.
            if (searchResult != null && searchResult.IsEditExist && (ApplicationSettings.UseUniqueBarcodes || existingContainerFolderId == searchResult.Container.FolderId))
            {
                // No inventory item carries this barcode as its barcode or vendor barcode, so a
                // new entry is needed; otherwise the existing entry is counted up below.
                if (inventoryItems != null && !inventoryItems.Any(x => string.Equals(x.Barcode, barcode) || x.VendorBarcode == barcode))
                {
                    actualInventoryItemInfo.IsContainerNonRegistered = searchResult.Product.NonRegisteredContainer;

                    if (!ApplicationSettings.UseUniqueBarcodes)
                    {
                        // In this case the tag's container is located by barcode, and its product
                        // and container data are copied into a fresh pair with a new barcode.
                        if (searchResult.IsProductContainerPairShouldBeCreated)
                        {
                            var existingProduct = _localStorage.FindContainerByBarcode(barcode, actualInfo.FolderId,
                                ApplicationSettings.SelectedLatestFolder, ApplicationSettings.UseUniqueBarcodes,
                                false, false);
                            
                            await CreateNewContainerProductPairByRfidCode(rfid, actualInfo, existingProduct);
                        }
                        else
                        {
                            // Restores the original folder name and id; the id equals the scanned
                            // folder here, as the outer condition requires. Owner and status keep
                            // the new values.
                            searchResult.Container.FolderId = existingContainerFolderId;
                            searchResult.Container.FolderName = existingContainerFolderName;
                            
                            _localStorage.SaveInventoryItemByContainerAndProduct(
                                new Tuple<BaseProduct, BaseContainer>(searchResult.Product, searchResult.Container), actualInventoryItemInfo,
                                false);
                        }
                    }
                    else
                    {
                        // With unique barcodes the container may come from another folder; it is
                        // saved with its original folder, while the inventory info carries the
                        // scanned folder.
                        searchResult.Container.FolderId = existingContainerFolderId;
                        searchResult.Container.FolderName = existingContainerFolderName;
                        
                        _localStorage.SaveInventoryItemByContainerAndProduct(
                            new Tuple<BaseProduct, BaseContainer>(searchResult.Product, searchResult.Container), actualInventoryItemInfo,
                            false);
                    }
                }
                else if (!ApplicationSettings.UseUniqueBarcodes)
                {
                    var inventoryItem =
                        inventoryItems?.FirstOrDefault(x => x.Barcode == barcode || x.VendorBarcode == barcode);
                    if (inventoryItem != null)
                    {
                        // Each repeat scan adds one; for example, a quantity of 3 becomes 4, and
                        // that value goes both into the inventory info and into the product passed
                        // to EditContainer, which persists it.
                        inventoryItem.Quantity += 1;
                        actualInventoryItemInfo.Quantity = inventoryItem.Quantity;
                        
                        var productAndContainer =
                            await _containerWizardManager.GetContainerAndProductForAddAndEdit(inventoryItem.Barcode,
                                inventoryItem.FolderId, inventoryItem.FolderName);

                        productAndContainer.Item1.Quantity = inventoryItem.Quantity;
                        _containerWizardManager.EditContainer(productAndContainer.Item1, productAndContainer.Item2, null,
                            null, productAndContainer.Item1.IsRedactServerProduct, actualInventoryItemInfo,
                            actualInfo.FolderId, false, false, searchResult.ScannedBarcode,
                            inventoryItem.IsThisItemCanBeSynched, productAndContainer.Item2.Barcode);
                    }
                }
            }
            else
            {
                // Reached when no container matches the tag, when it is not editable, or when it
                // sits in another folder while unique barcodes are off; a pair is created without
                // base data.
                await CreateNewContainerProductPairByRfidCode(rfid, actualInfo);
            }
            return true;
        }

        private async Task CreateNewContainerProductPairByRfidCode(string rfid, UpdateInvetoryItemInfo actualInfo, SearchUserInputResult existingProduct = null)
        {
            // The generated barcode has its quotes stripped and must then parse as a 64-bit
            // number; otherwise Convert.ToInt64 throws FormatException or OverflowException and
            // the batch stops.
            var autoBarcode = await _userDataManager.GenerateBarcodeAutomatically();
            autoBarcode = autoBarcode.Replace("\"", "");
            var barcodeInInt = Convert.ToInt64(autoBarcode);
            // Example: if the generator returns "1000" for three new pairs in one batch, they get
            // 1000, 1001 and 1002.
            barcodeInInt += _amountOfCreatedRfidItems;
            ++_amountOfCreatedRfidItems;
            autoBarcode = barcodeInInt.ToString();
            var withExistingBaseData = existingProduct != null;
            var existingPoductDB = new TempProduct();
            var existingContainerDB = new TempContainer();

            // The found product and container are converted to temp types. The checks run in order
            // and the last matching one wins; if none match, the empty temp objects created above
            // remain.
            if (existingProduct != null)
            {
                if (existingProduct.Product is Product product)
                    existingPoductDB = (TempProduct)product;
                if (existingProduct.Product is QuarantineProduct product2)
                    existingPoductDB = (TempProduct)product2;
                if (existingProduct.Product is TempProduct product3)
                    existingPoductDB = product3;
                if (existingProduct.Container is Container container)
                    existingContainerDB = (TempContainer)container;
                if (existingProduct.Container is QuarantineContainer container2)
                    existingContainerDB = (TempContainer)container2;
                if (existingProduct.Container is TempContainer temp)
                    existingContainerDB = temp;
            }
            // With base data, most fields are copied; without it, the names take the placeholder,
            // ContainerType is -1, the container is marked non-registered and Quantity is 1. A
            // copied quantity below 1 also becomes 1, for example 0 becomes 1 while 5 stays 5.
            // VendorBarcode is empty in unique-barcode mode and the new barcode otherwise, and
            // ActivityUnits is always Bq.
            var newEmptyProduct = new TempProduct
            {
                CatalogueName = withExistingBaseData ? existingPoductDB.CatalogueName : _notSpecified,
                VendorName = withExistingBaseData ? existingPoductDB.VendorName : _notSpecified,
                VendorBarcode = ApplicationSettings.UseUniqueBarcodes ? "" : autoBarcode,
                ContainerType = withExistingBaseData ? existingPoductDB.ContainerType : -1,
                ActivityUnits = "Bq",
                NonRegisteredContainer = !withExistingBaseData || existingPoductDB.NonRegisteredContainer,
                Quantity = withExistingBaseData ? existingPoductDB.Quantity >= 1 ? existingPoductDB.Quantity : 1 : 1,
                IsNonChemical = withExistingBaseData && existingPoductDB.IsNonChemical,
                CatalogueNumber = withExistingBaseData ? existingPoductDB.CatalogueNumber : string.Empty,
                VendorId = withExistingBaseData ? existingPoductDB.VendorId : null,
                IsSelfReg = withExistingBaseData && existingPoductDB.IsSelfReg,
                ProductIdFromServer = withExistingBaseData ? existingPoductDB.ProductIdFromServer : null,
                IsBiologicals = withExistingBaseData && existingPoductDB.IsBiologicals,
                IsRadioisatope = withExistingBaseData && existingPoductDB.IsRadioisatope,
                Isotope = withExistingBaseData ? existingPoductDB.Isotope : string.Empty,
                MaterialId = withExistingBaseData ? existingPoductDB.MaterialId : null,
                IsMaterialTypeTwo = withExistingBaseData && existingPoductDB.IsMaterialTypeTwo,
                Pressure = withExistingBaseData ? existingPoductDB.Pressure : 0,
                SaraType = withExistingBaseData ? existingPoductDB.SaraType : 0,
                SolidForm = withExistingBaseData ? existingPoductDB.SolidForm : 0,
                Temperature = withExistingBaseData ? existingPoductDB.Temperature : 0,
                UnitSystem = withExistingBaseData ? existingPoductDB.UnitSystem : 0,
                Volume = withExistingBaseData ? existingPoductDB.Volume ?? 0 : 0,
                VolumeUnit = withExistingBaseData ? existingPoductDB.VolumeUnit : string.Empty,
                Cas = withExistingBaseData ? existingPoductDB.Cas : string.Empty,
                AggregateState = withExistingBaseData ? existingPoductDB.AggregateState : 0,
                NuclideId = withExistingBaseData ? existingPoductDB.NuclideId : null,
                NuclideName = withExistingBaseData ? existingPoductDB.NuclideName : string.Empty,
                NuclideFullName = withExistingBaseData ? existingPoductDB.NuclideFullName : string.Empty,
                Activity = withExistingBaseData ? existingPoductDB.Activity : null,
                RadiotoxicityGroup = withExistingBaseData ? existingPoductDB.RadiotoxicityGroup : null,
                IsGmo = withExistingBaseData && existingPoductDB.IsGmo,
                IsSsba = withExistingBaseData && existingPoductDB.IsSsba,
                IsRiskGroupOrganism = withExistingBaseData && existingPoductDB.IsRiskGroupOrganism,
                IsSubjectToQuarantine = withExistingBaseData && existingPoductDB.IsSubjectToQuarantine,
                ReferenceDate = withExistingBaseData ? existingPoductDB.ReferenceDate : null
            };

            // existingPoductDB is never null here, since it starts as a new TempProduct; without
            // base data these document checks see only its defaults.
            if (!string.IsNullOrEmpty(existingPoductDB?.LinkedDocumentName))
            {
                newEmptyProduct.LinkedDocumentId = existingPoductDB.LinkedDocumentId;
                newEmptyProduct.LinkedDocumentName = existingPoductDB.LinkedDocumentName;
            }
            
            // The product's own document wins over a linked one, so the linked id and name copied
            // just above are cleared.
            if (!string.IsNullOrEmpty(existingPoductDB?.DocumentName))
            {
                newEmptyProduct.DocumentName = existingPoductDB.DocumentName;
                newEmptyProduct.LinkedDocumentId = null;
                newEmptyProduct.LinkedDocumentName = null;
            }
            
            // The container gets the new barcode and the scanned tag, the selected folder name
            // with the folder id from the scan info, and status New. DeliveryDate defaults to now
            // when there is no base data. Both objects then go to SaveContainer together with the
            // base-data flag.
            var newTempContainer = new TempContainer
            {
                Barcode = autoBarcode,
                Rfid = rfid,
                FolderName = ApplicationSettings.SelectedLatestFolder,
                FolderId = actualInfo.FolderId,
                OwnerName = actualInfo.OwnerName,
                OwnerId = actualInfo.OwnerId,
                ContainerId = withExistingBaseData ? existingContainerDB.ContainerId : null,
                Note = withExistingBaseData ? existingContainerDB.Note : string.Empty,
                DeliveryDate = withExistingBaseData ? existingContainerDB.DeliveryDate : DateTime.Now,
                ExpireDate = withExistingBaseData ? existingContainerDB.ExpireDate : null,
                Status = (int) ContainerStatus.New
            };
            
            //save it in temp table
            _containerWizardManager.SaveContainer(newEmptyProduct, newTempContainer, CheckIfBaseDataIsChanged(ref newEmptyProduct, ref newTempContainer), null, null);
        }
        /// <summary>
        /// Must be called before scanning; otherwise new products get null names, and the
        /// placeholder comparisons use null.
        /// </summary>
        public void SetLocalizedNotSpecifiedString(string localizedString)
        {
            _notSpecified = localizedString;
        }

        public async Task SendRfidTagToServer(string tag)
        {
            // A false result is turned into an exception that carries the service's error message,
            // so callers must catch it.
            var response = await _serviceClient.SendRfidTag(tag);
            
            if (!response.Result)
            {
                throw new Exception(response.ErrorMessage);
            }
        }
        /// <summary>
        /// True only when the vendor name, the catalogue name and the barcode are non-blank and
        /// neither name is the placeholder. A pair created without base data therefore yields
        /// false, and so does a null placeholder, because blank names fail the first checks. The
        /// ref parameters are only read.
        /// </summary>
        private bool CheckIfBaseDataIsChanged(ref TempProduct newEmptyProduct, ref TempContainer newTempContainer)
        {
            return !string.IsNullOrWhiteSpace(newEmptyProduct.VendorName) &&
                   !string.IsNullOrWhiteSpace(newEmptyProduct.CatalogueName) &&
                   !string.IsNullOrWhiteSpace(newTempContainer.Barcode) &&
                   !string.Equals(newEmptyProduct.CatalogueName, _notSpecified) &&
                   !string.Equals(newEmptyProduct.VendorName, _notSpecified);
        }

        #endregion
    }
}
