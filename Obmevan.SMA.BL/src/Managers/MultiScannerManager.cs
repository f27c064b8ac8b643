/*
 * Turns a batch of scanned barcodes into inventory records in local storage.
 * CreateMultipleInventoryItemsAfterScan sends each trimmed barcode, one after another, through
 * FillInventoryWithNewItem. That method looks the barcode up and moves any container it finds to
 * the target folder and owner. It then either raises the quantity of a matching item through the
 * container wizard, saves an inventory item from the found pair, or calls
 * CreateNewContainerProductPair to build a temporary product and container.
 * GatherDataAboutAllBarcodesOnDomain lists every stored barcode, and a caller can pass such a list
 * in so that unresolved barcodes on it are skipped. The localized placeholder should be set with
 * SetLocalizedNotSpecifiedString before scanning, because new pairs without a source product take
 * their names from it.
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
using Obmevan.SMA.Services.Responses;

namespace Obmevan.SMA.BL.Managers
{
    public class MultiScannerManager : IMultiScannerManager
    {
        #region Private fields

        private readonly ILocalStorage _localStorage;

        private readonly IServiceClient _serviceClient;

        private readonly IUgdManager _ugdManager;

        private readonly IUgdCalculationManager _ugdCalculationManager;

        private readonly IContainerWizardManager _containerWizardManager;

        /// <summary>
        /// Replaced with a new empty list at the start of every
        /// CreateMultipleInventoryItemsAfterScan call, so it only ever covers the current batch.
        /// </summary>
        private List<string> _rejectedBarcodes;

        /// <summary>
        /// Placeholder used as the catalogue and vendor name of pairs built without a source
        /// product, and compared against in HandleLocationIsSelected; it stays null until
        /// SetLocalizedNotSpecifiedString is called.
        /// </summary>
        private string _notSpecified;

        #endregion

        #region ctor

        /// <summary>
        /// Stores the collaborators as given; nothing is checked for null here, so a missing
        /// dependency only fails when a method first uses it.
        /// </summary>
        public MultiScannerManager(
            ILocalStorage localStorage,
            IServiceClient serviceClient,
            IUgdManager ugdManager,
            IUgdCalculationManager ugdCalculationManager,
            IContainerWizardManager containerWizardManager)
        {
            _localStorage = localStorage;
            _serviceClient = serviceClient;
            _ugdManager = ugdManager;
            _ugdCalculationManager = ugdCalculationManager;
            _containerWizardManager = containerWizardManager;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Collects barcodes from five stores: vendor barcodes of products and quarantine products,
        /// plus the barcodes of containers, quarantine containers and inventory items. The result
        /// holds each value once.
        /// </summary>
        public async Task<List<string>> GatherDataAboutAllBarcodesOnDomain()
        {
            // Awaiting the delay makes the method hand control back to its caller before the
            // synchronous storage reads below run.
            await Task.Delay(50);
            var allProducts = _localStorage.GetAllProducts();
            var allContainers = _localStorage.GetAllContainers();

            var allQuarantineProducts = _localStorage.GetAllQuarantineProducts();
            var allQuarantineContainers = _localStorage.GetAllQuarantineContainers();

            var allInventoryItems = _localStorage.GetAllInventoryItemModels();

            var result = new List<string>();

            foreach (var allProduct in allProducts)
            {
                result.Add(allProduct.VendorBarcode);
            }
            foreach (var allContainer in allContainers)
            {
                result.Add(allContainer.Barcode);
            }
            foreach (var allQuarantineProduct in allQuarantineProducts)
            {
                result.Add(allQuarantineProduct.VendorBarcode);
            }
            foreach (var allQuarantineContainer in allQuarantineContainers)
            {
                result.Add(allQuarantineContainer.Barcode);
            }
            foreach (var allInventoryItem in allInventoryItems)
            {
                result.Add(allInventoryItem.Barcode);
            }

            // Distinct uses the default string equality, which is case-sensitive and keeps
            // first-seen order, so "AB1" and "ab1" both stay, while a barcode stored as both a
            // container and an inventory item appears once.
            return result.Select(x => x).Distinct().ToList();
        }

        /// <summary>
        /// Processes the scans in dictionary order and awaits each one before the next, so later
        /// barcodes see the storage changes of earlier ones. The returned list is storage's full
        /// inventory, not currentInventoryItems. Example: with dataFromVbds {"A","B"} and scans
        /// {"A":1,"C":2}, an unresolved "A" is skipped and stays in the list, while "C" becomes a
        /// new pair and removing it leaves the list unchanged.
        /// </summary>
        public async Task<Tuple<ObservableCollection<InventoryItemModel>, List<string>>> CreateMultipleInventoryItemsAfterScan(
            Dictionary<string, int> scannedBarcodes, 
            UpdateInvetoryItemInfo actualInfo, 
            ObservableCollection<InventoryItemModel> currentInventoryItems, 
            List<string> dataFromVbds = null)
        {
            _rejectedBarcodes = new List<string>();
            // This is the caller's own list, not a copy, so the removals below also change the
            // list the caller passed in.
            var tempDataFromVbds = dataFromVbds;

            foreach (var barcode in scannedBarcodes)
            {
                // The lookup uses the trimmed key, but the removal below matches the untrimmed key
                // exactly, so " A" does not remove "A".
                var actualBarcode = barcode.Key.Trim();
                var result = await FillInventoryWithNewItem(actualBarcode, actualInfo, currentInventoryItems, barcode.Value, tempDataFromVbds);
                if (result)
                    tempDataFromVbds?.Remove(barcode.Key);
            }

            // The second element is the same list object that was passed in, or null if none was.
            return new Tuple<ObservableCollection<InventoryItemModel>, List<string>>(_localStorage.GetAllInventoryItemModels(), tempDataFromVbds);
        }

        public void SetLocalizedNotSpecifiedString(string localizedString)
        {
            _notSpecified = localizedString;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns false only when the barcode either was not found or failed the edit check, and
        /// is also listed in dataFromVbds; every other path returns true after editing, saving or
        /// creating a record.
        /// </summary>
        private async Task<bool> FillInventoryWithNewItem(
            string barcode, 
            UpdateInvetoryItemInfo actualInfo, 
            ObservableCollection<InventoryItemModel> inventoryItems, 
            int quantity, 
            List<string> dataFromVbds = null)
        {
            var actualFolderId = actualInfo.FolderId;
            var folderName = ApplicationSettings.SelectedLatestFolder;
            var folderFullPath = actualInfo.FolderFullPath;
            var ownerId = actualInfo.OwnerId;
            var ownerName = actualInfo.OwnerName;
            var actionId = actualInfo.ActionId;

            // The found container and product can come from the regular, quarantine or temporary
            // tables; the unique-barcodes setting is also passed on to the lookup.
            var searchResult = _localStorage.FindContainerByBarcode(barcode, actualFolderId, folderName, ApplicationSettings.UseUniqueBarcodes);

            // Takes the scan context from actualInfo and adds two values. The vendor-barcode flag
            // is false when nothing was found. The item id comes from the first current item whose
            // Barcode matches exactly, or is -1 when there is none or the list is null.
            var actualInventoryItemInfo = new UpdateInvetoryItemInfo
            {
                FolderId = actualFolderId,
                FolderFullPath = folderFullPath,
                OwnerId = ownerId,
                OwnerName = ownerName,
                ActionId = actionId,
                IsVendorBarcodeScaned = searchResult?.IsVendorBarcodeScanned ?? false,
                InventoryItemId = inventoryItems
                    ?.FirstOrDefault(x => x.Barcode == barcode)?.Id ?? -1
            };

            // The found container is moved in memory to the target folder, owner and status;
            // prevFolderId keeps its old folder, with a null folder counted as 0.
            var prevFolderId = 0;
            if (searchResult != null)
            {
                prevFolderId = searchResult.Container.FolderId ?? 0;
                searchResult.Container.FolderId = actualFolderId;
                searchResult.Container.FolderName = folderFullPath;
                searchResult.Container.OwnerId = ownerId;
                searchResult.Container.OwnerName = ownerName;
                searchResult.Container.Status = actionId;
            }

            // FolderId has just been set to the target, so the folder comparison is true only if
            // the container was already in that folder. Example: a container in folder 7 scanned
            // into folder 7 takes this branch even without unique barcodes. Scanned into folder 9,
            // it falls to the else branch and a new pair is created.
            if (searchResult != null && (searchResult.IsEditExist && (ApplicationSettings.UseUniqueBarcodes || prevFolderId == searchResult.Container.FolderId)))
            {
                actualInventoryItemInfo.IsContainerNonRegistered = searchResult.Product.NonRegisteredContainer;

                {
                    // Unlike the id lookup above, this match also accepts the item's vendor
                    // barcode.
                    var inventoryItem = inventoryItems?.FirstOrDefault(x => x.Barcode == barcode || x.VendorBarcode == barcode);
                    if (inventoryItem != null)
                    {
                        // Reloads the editable product and container for the matched item's own
                        // barcode and folder before changing its quantity.
                        var tempProductAndContainer = await _containerWizardManager
                            .GetContainerAndProductForAddAndEdit(
                                inventoryItem.Barcode, 
                                inventoryItem.FolderId,
                                inventoryItem.FolderName);

                        // Each repeat scan adds one, and the scanned count is not used here. The
                        // comparison is true only when adding one wraps around; the postfix
                        // increment then yields the old value, so Quantity is left unchanged.
                        // Otherwise 4 becomes 5.
                        inventoryItem.Quantity = inventoryItem.Quantity + 1 < inventoryItem.Quantity ? inventoryItem.Quantity++ : inventoryItem.Quantity + 1;
                        // The new quantity is copied to the reloaded product and to the edit info
                        // so that EditContainer stores the same value the list shows.
                        tempProductAndContainer.Item1.Quantity = inventoryItem.Quantity;
                        actualInventoryItemInfo.Quantity = inventoryItem.Quantity;
                        _containerWizardManager.EditContainer(
                            tempProductAndContainer.Item1, 
                            tempProductAndContainer.Item2, 
                            null, 
                            null,
                            tempProductAndContainer.Item1.IsRedactServerProduct,
                            actualInventoryItemInfo,
                            actualInfo.FolderId,
                            false,
                            false,
                            searchResult.ScannedBarcode,
                            inventoryItem.IsThisItemCanBeSynched,
                            tempProductAndContainer.Item2.Barcode);
                    }
                    else if (!ApplicationSettings.UseUniqueBarcodes)
                    {
                        // No item in the current list matches, and barcodes are not unique: either
                        // clone the found record into a new pair in this folder, or save an
                        // inventory item straight from it.
                        if (searchResult.IsProductContainerPairShouldBeCreated)
                        {
                            // A second lookup, with the same arguments plus a false flag, supplies
                            // the source record whose product and container fields are copied into
                            // the new pair.
                            var product =
                                _localStorage.FindContainerByBarcode(
                                    barcode,
                                    actualInfo.FolderId,
                                    ApplicationSettings.SelectedLatestFolder,
                                    ApplicationSettings.UseUniqueBarcodes,
                                    false);

                            await CreateNewContainerProductPair(searchResult, actualInfo, quantity, product);
                        
                        }
                        else
                        {
                            // Saves an inventory item from the found pair, which already carries
                            // the new folder, owner and status set above.
                            _localStorage.SaveInventoryItemByContainerAndProduct(new Tuple<BaseProduct, BaseContainer>(searchResult.Product, searchResult.Container), actualInventoryItemInfo, false);
                        }
                    }
                    else
                    {
                        _localStorage.SaveInventoryItemByContainerAndProduct(new Tuple<BaseProduct, BaseContainer>(searchResult.Product, searchResult.Container), actualInventoryItemInfo, false);
                    }
                }
            }
            else
            {
                // An unresolved barcode that is on the caller's list is skipped, so it stays in
                // that list.
                if (dataFromVbds != null && dataFromVbds.Contains(barcode))
                    return false;
                // When nothing was found, a result holding only the scanned barcode is passed on.
                // No source record is given on this path, so the new product always gets
                // placeholder names.
                await CreateNewContainerProductPair(searchResult ?? new SearchUserInputResult { ScannedBarcode = barcode }, actualInfo, quantity);
            }
            
            return true;
        }

        /// <summary>
        /// Builds a temporary product and container for the barcode. Fields are copied from
        /// existingProduct when it is given, and defaults are used otherwise; the pair is then
        /// saved through the container wizard.
        /// </summary>
        private async Task CreateNewContainerProductPair(SearchUserInputResult searchUserInputResult, UpdateInvetoryItemInfo actualInfo, int quantity, SearchUserInputResult existingProduct = null)
        {
            // "Unknown" is used when the search result or its barcode is null.
            var scannedBarcode = searchUserInputResult?.ScannedBarcode ?? "Unknown";
            var isFoundProductExist = existingProduct != null;

            TempProduct originalProduct = null;
            TempContainer originalContainer = null;

            // These checks must match a known product and container type. If one does not match,
            // originalProduct or originalContainer stays null and reading its fields below throws,
            // because isFoundProductExist is still true.
            if (existingProduct != null)
            {
                if (existingProduct.Product is Product newProduct)
                {
                    originalProduct = newProduct;
                }
                if (existingProduct.Product is QuarantineProduct quarantineProduct)
                {
                    originalProduct = quarantineProduct;
                }
                if (existingProduct.Product is TempProduct productTemp)
                {
                    originalProduct = productTemp;
                }
                if (existingProduct.Container is Container newContainer)
                {
                    originalContainer = newContainer;
                }
                if (existingProduct.Container is QuarantineContainer quarantineContainer)
                {
                    originalContainer = quarantineContainer;
                }
                if (existingProduct.Container is TempContainer containerTemp)
                {
                    originalContainer = containerTemp;
                }
            }

            // Quantity: with a source product it is the larger of the stored and scanned counts;
            // without one it is the scanned count, or 1 when that is zero or less. Example: stored
            // 3 and scanned 5 gives 5; stored 3 and scanned 2 gives 3. Without a source, the
            // product is marked non-registered with container type -1, and the units are always
            // "Bq".
            var newEmptyProduct = new TempProduct
            {
                CatalogueName = isFoundProductExist ? originalProduct.CatalogueName : _notSpecified,
                VendorName = isFoundProductExist ? originalProduct.VendorName : _notSpecified,
                VendorBarcode = scannedBarcode,
                ContainerType = isFoundProductExist ? originalProduct.ContainerType : -1,
                ActivityUnits = "Bq",
                NonRegisteredContainer = !isFoundProductExist || originalProduct.NonRegisteredContainer,
                Quantity = isFoundProductExist
                    ? originalProduct.Quantity >= quantity
                        ? originalProduct.Quantity
                        : quantity
                    : quantity > 0
                        ? quantity
                        : 1,
                IsNonChemical = isFoundProductExist && originalProduct.IsNonChemical,
                CatalogueNumber = isFoundProductExist ? originalProduct.CatalogueNumber : string.Empty,
                VendorId = isFoundProductExist ? originalProduct.VendorId : null,

                IsSelfReg = isFoundProductExist && originalProduct.IsSelfReg,
                ProductIdFromServer = isFoundProductExist ? originalProduct.ProductIdFromServer : null,

                IsBiologicals = isFoundProductExist && originalProduct.IsBiologicals,
                IsRadioisatope = isFoundProductExist && originalProduct.IsRadioisatope,

                Isotope = isFoundProductExist ? originalProduct.Isotope : string.Empty,
                MaterialId = isFoundProductExist ? originalProduct.MaterialId : null,
                IsMaterialTypeTwo = isFoundProductExist && originalProduct.IsMaterialTypeTwo,
                Pressure = isFoundProductExist ? originalProduct.Pressure : 0,
                SaraType = isFoundProductExist ? originalProduct.SaraType : 0,
                SolidForm = isFoundProductExist ? originalProduct.SolidForm : 0,
                Temperature = isFoundProductExist ? originalProduct.Temperature : 0,
                UnitSystem = isFoundProductExist ? originalProduct.UnitSystem : 0,
                Volume = isFoundProductExist ? originalProduct.Volume ?? 0d : 0d,
                VolumeUnit = isFoundProductExist ? originalProduct.VolumeUnit : string.Empty,
                Cas = isFoundProductExist ? originalProduct.Cas : string.Empty,
                AggregateState = isFoundProductExist ? originalProduct.AggregateState : 0,
                NuclideId = isFoundProductExist ? originalProduct.NuclideId : null,
                NuclideName = isFoundProductExist ? originalProduct.NuclideName : string.Empty,
                NuclideFullName = isFoundProductExist ? originalProduct.NuclideFullName : string.Empty,
                Activity = isFoundProductExist ? originalProduct.Activity : null,
                RadiotoxicityGroup = isFoundProductExist ? originalProduct.RadiotoxicityGroup : null,
                IsGmo = isFoundProductExist && originalProduct.IsGmo,
                IsSsba = isFoundProductExist && originalProduct.IsSsba,
                IsRiskGroupOrganism = isFoundProductExist && originalProduct.IsRiskGroupOrganism,
                IsSubjectToQuarantine = isFoundProductExist && originalProduct.IsSubjectToQuarantine,
                ReferenceDate = isFoundProductExist ? originalProduct.ReferenceDate : null
            };

            // Document fields are copied only when they are filled in, so empty values from the
            // source never overwrite the defaults.
            if (!string.IsNullOrEmpty(originalProduct?.LinkedDocumentName))
            {
                newEmptyProduct.LinkedDocumentId = originalProduct.LinkedDocumentId;
                newEmptyProduct.LinkedDocumentName = originalProduct.LinkedDocumentName;
            }
            // A document name takes priority over a linked document: if both are set, the linked
            // id and name copied just above are cleared again.
            if (!string.IsNullOrEmpty(originalProduct?.DocumentName))
            {
                newEmptyProduct.DocumentName = originalProduct.DocumentName;
                newEmptyProduct.LinkedDocumentId = null;
                newEmptyProduct.LinkedDocumentName = null;
            }

            // The container always goes to the selected latest folder and actualInfo's folder and
            // owner with status 1. Without a source container, it gets no id and the current time
            // as delivery date.
            var newTempContainer = new TempContainer
            {
                Barcode = scannedBarcode,
                FolderName = ApplicationSettings.SelectedLatestFolder,
                FolderId = actualInfo.FolderId,
                OwnerName = actualInfo.OwnerName,
                OwnerId = actualInfo.OwnerId,
                ContainerId = isFoundProductExist ? originalContainer.ContainerId : null,
                Note = isFoundProductExist ? originalContainer.Note : string.Empty,
                DeliveryDate = isFoundProductExist ? originalContainer.DeliveryDate : DateTime.Now,
                ExpireDate = isFoundProductExist ? originalContainer.ExpireDate : null,
                Status = 1
            };
            
            
            // The local function runs before SaveContainer is called and supplies its third
            // argument.
            _containerWizardManager.SaveContainer(newEmptyProduct, newTempContainer, HandleLocationIsSelected(), null, null);

            // True only if both names and the barcode are non-blank and neither name equals the
            // placeholder. A pair built without a source product therefore always yields false:
            // its names either equal _notSpecified or are blank when that is null or blank.
            bool HandleLocationIsSelected()
            {
                return !string.IsNullOrWhiteSpace(newEmptyProduct.VendorName)
                       && !string.IsNullOrWhiteSpace(newEmptyProduct.CatalogueName)
                       && !string.IsNullOrWhiteSpace(newTempContainer.Barcode)
                       && !string.Equals(newEmptyProduct.CatalogueName, _notSpecified)
                       && !string.Equals(newEmptyProduct.VendorName, _notSpecified);
            }
        }


        /// <summary>
        /// Returns one of three values. In local mode it returns false without calling the service.
        /// Otherwise it returns the service's answer when the status is Ok, and null for any other
        /// status.
        /// </summary>
        private async Task<bool?> IsBarcodeExistInDomain(string barcode)
        {
            if(ApplicationSettings.CurrentAppMode == Entities.Source.Enums.UserModeEnum.Local) 
                return false;

            var checkBarcodeExist = await _serviceClient.CheckBarcodeExist(barcode);
            if (checkBarcodeExist.Status == GeneralResponseStatus.Ok)
            {
                return checkBarcodeExist.Result;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
