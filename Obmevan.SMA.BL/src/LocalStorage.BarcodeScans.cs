/*
 * Resolves a scanned barcode to a product and its container across the temp, main and quarantine
 * stores, and writes inventory-audit items for scanned containers. The folder-scoped lookup tries
 * vendor-barcode matches first, then container-barcode matches, and falls back to
 * FindPrefiledDataByBarcode when nothing is found. The UpdateInventoryItem overloads find an
 * existing inventory item, run UpdateFolderOwnerStatusIfNeed, and save only when something
 * changed. SaveInventoryItemByContainerAndProduct builds a new item from a product/container pair.
 * All reads and writes go through the shared _repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Inventory;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// Two search modes, chosen by isUseUniq. When it is false, the search tries a
        /// vendor-barcode product match in temp, then main, then quarantine. Failing that, it tries
        /// a container-barcode match inside folderId in the same store order, then falls back to
        /// prefilled data. When it is true, the container barcode is searched without a folder. The
        /// result can be null in delete mode when unique barcodes are switched on, so callers must
        /// handle null.
        /// </summary>
        public SearchUserInputResult FindContainerByBarcode(string barcode,
            int folderId,
            string folderName,
            bool isUseUniq,
            bool isRequestFromMultiScannerManager = false,
            bool isDeleteModeEnabled = false)
        {
            // In this mode a barcode may be a vendor barcode shared by many containers, so every
            // lookup in this branch is scoped to folderId.
            if (!isUseUniq)
            {
                // The temp store is checked first, so a temp product with this vendor barcode
                // shadows any main or quarantine product with the same barcode.
                BaseProduct foundProduct = _repository.GetTempProductByVendorBarcode(barcode, folderId);
                if (foundProduct != null)
                {
                    // Picks the newest container of this product in this folder. For example, with
                    // timestamps t1 < t2 the container stamped t2 is returned.
                    var container = _repository.GetTempContainers().Where(x => x.ProductId == foundProduct.ProductId && x.FolderId == folderId)
                        .OrderByDescending(x => x.TimeStamp)
                        .FirstOrDefault();
                    if (container == null)
                    {
                        // In delete mode there is no new container to offer. Instead, the result
                        // lists the folders where containers carrying this vendor barcode already
                        // exist.
                        if (isDeleteModeEnabled)
                        {
                            // With globally unique barcodes, a vendor barcode with no container in
                            // this folder yields null rather than a folder list.
                            if (ApplicationSettings.UseUniqueBarcodes)
                            {
                                return null;
                            }

                            // Collects containers of the found product in any folder whose own
                            // barcode equals the product's vendor barcode.
                            var foundTheSameContainerInProduct = _repository
                                .GetAllTempContainersByProductId(foundProduct.ProductId.GetValueOrDefault())
                                .Where(x => x.Barcode == foundProduct.VendorBarcode).ToList();

                            // Other temp products sharing the same vendor barcode add their
                            // matching containers too. The found product is skipped here because
                            // its containers were already added above.
                            var productsId = _repository.GetTempProductIdsByVendorBarcode(barcode);

                            foreach (var item in productsId)
                            {
                                if (item != foundProduct.ProductId)
                                {
                                    foundTheSameContainerInProduct.AddRange(
                                        _repository.GetAllTempContainersByProductId(item).Where(x =>
                                            x.Barcode == foundProduct.VendorBarcode).ToList());
                                }
                            }

                            // One name is added per container, so a folder holding two matching
                            // containers appears twice; the list is not deduplicated.
                            var folderNamesWhereContainerPresented = new List<string>();
                            foreach (var item in foundTheSameContainerInProduct)
                            {
                                folderNamesWhereContainerPresented.Add(item.FolderName);
                            }

                            // This delete-mode result carries no Product or Container, only the
                            // folder names, with IsEditExist set.
                            return new SearchUserInputResult
                            {
                                FolderNamesWhereContainerPresented = folderNamesWhereContainerPresented,
                                IsEditExist = true
                            };
                        }

                        // Outside delete mode, a product with no container in this folder is
                        // passed to CleanProductToPrefilled before a new, unsaved container is
                        // built for it below.
                        CleanProductToPrefilled(foundProduct);
                    }

                    // Container is either the existing newest one or a new TempContainer bound to
                    // the scanned folder and barcode. IsEditExist tells the caller which case
                    // applies.
                    return new SearchUserInputResult
                    {
                        Product = foundProduct,
                        Container = container ?? new TempContainer
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            Barcode = barcode,
                            ProductId = foundProduct.ProductId
                        },
                        IsEditExist = container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode
                    };
                }

                // Same steps as the temp branch, run against the main store, with a Container as
                // the new-container type.
                foundProduct = _repository.GetProductByVendorBarcode(barcode, folderId);
                if (foundProduct != null)
                {
                    // A null ProductId is passed to the lookup as -1.
                    var container = _repository.GetContainersByProductId(foundProduct.ProductId ?? -1)
                        .Where(x => x.FolderId == folderId)
                        .OrderByDescending(x => x.TimeStamp)
                        .FirstOrDefault();
                    if (container == null)
                    {
                        if (isDeleteModeEnabled)
                        {
                            if (ApplicationSettings.UseUniqueBarcodes)
                            {
                                return null;
                            }

                            // Same cross-folder collection as in the temp branch, using main-store
                            // containers.
                            var foundTheSameContainerInProduct = _repository.GetContainersByProductId(foundProduct.ProductId).Where(x=>x.Barcode== foundProduct.VendorBarcode).ToList();
                            
                            var productsId = _repository.GetProductIdsByVendorBarcode(barcode);

                            foreach (var item in productsId)
                            {
                                if (item != foundProduct.ProductId)
                                {
                                    foundTheSameContainerInProduct.AddRange(_repository.GetContainersByProductId(item).Where(x=>x.Barcode== foundProduct.VendorBarcode).ToList());
                                }
                                
                            }
                            var folderNamesWhereContainerPresented = new List<string>();
                            foreach (var item in foundTheSameContainerInProduct)
                            {
                                folderNamesWhereContainerPresented.Add(item.FolderName);
                            }

                            return new SearchUserInputResult
                            {
                                FolderNamesWhereContainerPresented = folderNamesWhereContainerPresented,
                                IsEditExist = true
                            };
                        }

                        CleanProductToPrefilled(foundProduct);
                    }

                    // Builds a new main-store Container when this folder has none for the product.
                    return new SearchUserInputResult
                    {
                        Product = foundProduct,
                        Container = container ?? new Container
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            Barcode = barcode,
                            ProductId = foundProduct.ProductId
                        },
                        IsEditExist = container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode
                    };
                }

                // Same steps again, against the quarantine store, with a QuarantineContainer as
                // the new-container type.
                foundProduct = _repository.GetQuarantineProductByVendorBarcode(barcode, folderId);
                if (foundProduct != null)
                {
                    // A null ProductId is passed to the lookup as -1, as in the main-store branch.
                    var container = _repository.GetAllQuarantineContainersByProductId(foundProduct.ProductId ?? -1)
                        .Where(x => x.FolderId == folderId)
                        .OrderByDescending(x => x.TimeStamp)
                        .FirstOrDefault();
                    if (container == null)
                    {
                        if (isDeleteModeEnabled)
                        {
                            if (ApplicationSettings.UseUniqueBarcodes)
                            {
                                return null;
                            }

                            var foundTheSameContainerInProduct = _repository.GetAllQuarantineContainersByProductId(foundProduct.ProductId.GetValueOrDefault()).Where(x => x.Barcode == foundProduct.VendorBarcode).ToList();

                            var productsId = _repository.GetQuarantineProductIdsByVendorBarcode(barcode);

                            foreach (var item in productsId)
                            {
                                if (item != foundProduct.ProductId)
                                {
                                    foundTheSameContainerInProduct.AddRange(_repository.GetAllQuarantineContainersByProductId(item).Where(x => x.Barcode == foundProduct.VendorBarcode).ToList());
                                }

                            }

                            var folderNamesWhereContainerPresented = new List<string>();
                            foreach (var item in foundTheSameContainerInProduct)
                            {
                                folderNamesWhereContainerPresented.Add(item.FolderName);
                            }

                            return new SearchUserInputResult
                            {
                                FolderNamesWhereContainerPresented = folderNamesWhereContainerPresented,
                                IsEditExist = true
                            };
                        }

                        CleanProductToPrefilled(foundProduct);
                    }

                    // Builds a new QuarantineContainer when this folder has none for the product.
                    return new SearchUserInputResult
                    {
                        Product = foundProduct,
                        Container = container ?? new QuarantineContainer()
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            Barcode = barcode,
                            ProductId = foundProduct.ProductId
                        },
                        IsEditExist = container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode
                    };
                }

                // No product matched by vendor barcode, so the barcode is treated as a container
                // barcode within this folder. Stores are tried temp, main, quarantine, and the
                // owning product is read from the same store as the container.
                BaseContainer container2 = _repository.GetTempContainerByBarcodeAndFolderId(barcode, folderId);
                if (container2 != null)
                {
                    // The product is looked up in the temp store because the container came from
                    // there.
                    var prod = _repository.GetTempProductByProductId(container2.ProductId);
                    return new SearchUserInputResult
                    {
                        Product = prod,
                        Container = container2,
                        IsEditExist = true,
                        ScannedBarcode = barcode
                    };
                }

                container2 = _repository.GetContainerByBarcodeAndFolderId(barcode, folderId);
                if (container2 != null)
                {
                    // Main-store container, so its product is read from the main store.
                    var prod = _repository.GetProductByProductId(container2.ProductId);
                    return new SearchUserInputResult
                    {
                        Product = prod,
                        Container = container2,
                        IsEditExist = true,
                        ScannedBarcode = barcode
                    };
                }

                container2 = _repository.GetQuarantineContainerByBarcodeAndFolderId(barcode, folderId);
                if (container2 != null)
                {
                    // Quarantine container, so its product is read from the quarantine store.
                    var prod = _repository.GetQuarantineProductById(container2.ProductId);
                    return new SearchUserInputResult
                    {
                        Product = prod,
                        Container = container2,
                        IsEditExist = true,
                        ScannedBarcode = barcode
                    };
                }

                // Nothing matched in any store; the prefilled-data search runs with isUseUniq
                // false and forwards the multi-scanner and delete-mode flags.
                return FindPrefiledDataByBarcode(barcode, folderId, folderName, false, isRequestFromMultiScannerManager,isDeleteModeEnabled);
            }

            
            // Unique mode: the barcode identifies a single container, so folderId is not used in
            // these lookups and is only passed to the fallback.
            BaseContainer foundContainer = _repository.GetTempContainerByBarcode(barcode);
            if (foundContainer != null)
            {
                var product = _repository.GetTempProductByProductId(foundContainer.ProductId);
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = foundContainer,
                    IsEditExist = true,
                    ScannedBarcode = barcode
                };
            }

            foundContainer = _repository.GetContainerByBarcode(barcode);
            if (foundContainer != null)
            {
                var product = _repository.GetProductByProductId(foundContainer.ProductId);
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = foundContainer,
                    IsEditExist = true,
                    ScannedBarcode = barcode
                };
            }

            foundContainer = _repository.GetQuarantineContainerByBarcode(barcode);
            if (foundContainer != null)
            {
                var product = _repository.GetQuarantineProductById(foundContainer.ProductId);
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = foundContainer,
                    IsEditExist = true,
                    ScannedBarcode = barcode
                };
            }

            // This call passes four arguments, so the multi-scanner and delete-mode flags are not
            // forwarded in unique mode.
            return FindPrefiledDataByBarcode(barcode, folderId, folderName, true);
        }

        /// <summary>
        /// Finds the inventory item by id, or by container barcode, vendor barcode and folder (a
        /// null FolderId becomes 0). Returns false when no item is found or when nothing changed.
        /// Returns true after the item and container are saved together.
        /// </summary>
        public bool UpdateInventoryItem(BaseProduct product, BaseContainer container, UpdateInvetoryItemInfo updateInvetoryItemInfo, bool isThisItemCanBeSynched = true)
        {

            var item = _repository.GetInventoryItemById(updateInvetoryItemInfo.InventoryItemId);
            if (item == null)
            {
                item = _repository.GetInventoryItemByBarcode(container.Barcode, product.VendorBarcode, container.FolderId.GetValueOrDefault());
                if (item == null)
                {
                    return false;
                }
            }
            
           // Runs before the no-change check, so an owner-status update on its own is enough to
           // make the item save.
           var isOwnerStatusUpdated = UpdateFolderOwnerStatusIfNeed(container, item, updateInvetoryItemInfo);


            // Set before the early return, so the in-memory item carries this flag even when false
            // is returned and nothing is saved.
            item.IsEditContainer = updateInvetoryItemInfo.IsEditContainer;
            // Counts as a barcode change when the stored vendor flag differs from how this scan
            // was made, or when the caller reports a barcode change.
            var isVendorBarcodeUpdated =
                item.IsVendorBarcode != updateInvetoryItemInfo.IsVendorBarcodeScaned ||
                updateInvetoryItemInfo.IsBarcodeChanged;

            // Compares the stored flag with whether a list was supplied at all, while the flag
            // below is set only for a non-empty list. For example, a stored false plus an empty
            // list counts as a change, but the flag stays false.
            var isStoreOutsiderChanged = item.IsThisItemStoreOutsideBarcodes !=
                                         (updateInvetoryItemInfo.ListOfBarcodesFromTheSameProduct!=null);


            // Leaves early when owner status, edit flag, catalogue name, barcode kind, quantity
            // and outsider state are all unchanged.
            if (!isOwnerStatusUpdated&&!updateInvetoryItemInfo.IsEditContainer && string.IsNullOrEmpty(updateInvetoryItemInfo.CatalogueNameUpdated) &&
                !isVendorBarcodeUpdated && item.Quantity == updateInvetoryItemInfo.Quantity && !isStoreOutsiderChanged)
            {
                return false;
            }
            
            if (!string.IsNullOrEmpty(updateInvetoryItemInfo.CatalogueNameUpdated))
            {
                item.CatalogName = updateInvetoryItemInfo.CatalogueNameUpdated;
            }

            // Location always follows the current folder path once the update goes ahead.
            if (item.Location != updateInvetoryItemInfo.FolderFullPath)
            {
                item.Location = updateInvetoryItemInfo.FolderFullPath;
            }

            if (updateInvetoryItemInfo.IsBarcodeChanged)
            {
                // All three barcode fields get the product's vendor barcode, or the container
                // barcode when the product has none. For example, vendor "" and container "C1" set
                // all three to "C1".
                item.Barcode = item.CwBarcode = item.VendorBarcode =
                    string.IsNullOrEmpty(product.VendorBarcode) ? container.Barcode : product.VendorBarcode;
            }

            item.IsVendorBarcode = updateInvetoryItemInfo.IsVendorBarcodeScaned;
            item.IsNonRegContainer = updateInvetoryItemInfo.IsContainerNonRegistered;
            item.Quantity = updateInvetoryItemInfo.Quantity;
            item.IsThisItemCanBeSynched = isThisItemCanBeSynched;
            item.IsThisItemStoreOutsideBarcodes = updateInvetoryItemInfo.ListOfBarcodesFromTheSameProduct != null &&
                                                  updateInvetoryItemInfo.ListOfBarcodesFromTheSameProduct.Count > 0;

            // Records every other barcode of the same product as an outsider linked to this
            // container's barcode. The container's own barcode is skipped by an ordinal
            // comparison.
            if (item.IsThisItemStoreOutsideBarcodes)
            {
                foreach (var barcode in updateInvetoryItemInfo.ListOfBarcodesFromTheSameProduct)
                {
                    if (!string.Equals(barcode, container.Barcode))
                    {
                        _repository.SaveNewBarcodeOutsider(new ContainersToBeUpdated()
                        {
                            Barcode = barcode,
                            LinkedBarcode = container.Barcode
                        });
                    }
                }
            }

            // One repository call saves both the item and the container.
            _repository.UpdateInventoryItemAndContainer(item, container);
            return true;
        }

        /// <summary>
        /// Builds a new inventory item from a product (Item1) and container (Item2). Barcode is the
        /// vendor barcode for vendor scans and the container barcode otherwise. In delete mode
        /// Location is the container's own folder name rather than the scanned folder path.
        /// IsServerContainer is true for any container that is not a TempContainer.
        /// </summary>
        public void SaveInventoryItemByContainerAndProduct(Tuple<BaseProduct, BaseContainer> container, UpdateInvetoryItemInfo actualInfo, bool isDeleteMode)
        {
            var model = new InventoryItemModel
            {
                Barcode = actualInfo.IsVendorBarcodeScaned ? container.Item1.VendorBarcode : container.Item2.Barcode,
                CatalogName = container.Item1.CatalogueName,
                ContainerId = container.Item2.ContainerId,
                LocalContainerId = container.Item1.ProductId,
                Location = isDeleteMode ? container.Item2.FolderName : actualInfo.FolderFullPath,
                IsServerContainer = !(container.Item2 is TempContainer),
                IsVendorBarcode = actualInfo.IsVendorBarcodeScaned,
                FolderId = actualInfo.FolderId,
                FolderName = actualInfo.FolderFullPath,
                CwBarcode = container.Item2.Barcode,
                VendorBarcode = container.Item1.VendorBarcode,
                Quantity = container.Item1.Quantity,
                IsNonRegContainer = container.Item1.NonRegisteredContainer,
                IsDeleteContainer = isDeleteMode,
                IsThisItemCanBeSynched = true
            };

            // In delete mode the short-circuit skips the owner-status check. Otherwise, when owner
            // status changed, the container is written back to the store matching its kind. The
            // casts throw if IsNonRegContainer does not match the container's actual type.
            if (!isDeleteMode && UpdateFolderOwnerStatusIfNeed(container.Item2, model, actualInfo))
            {
                if (model.IsServerContainer)
                {
                    if (model.IsNonRegContainer)
                    {
                        UpdateQuarantineContainer((QuarantineContainer)container.Item2);
                    }
                    else
                    {
                        UpdateContainer((Container)container.Item2);
                    }
                }
                else
                {
                    UpdateTempContainer((TempContainer)container.Item2);
                }
            }

            // The model is saved whether or not the owner status changed.
            SaveInventoryItemModel(model);
        }

        /// <summary>
        /// Folderless lookup that searches main, then quarantine, then temp. That is a different
        /// order from the folder-scoped search, which checks temp first. Returns null when no store
        /// has the barcode.
        /// </summary>
        public Tuple<BaseProduct, BaseContainer> FindContainerByBarcode(string barcode)
        {
            BaseContainer container = _repository.GetContainerByBarcode(barcode);
            if (container != null)
            {
                return new Tuple<BaseProduct, BaseContainer>(_repository.GetProductByProductId(container.ProductId),
                    container);
            }

            container = _repository.GetQuarantineContainerByBarcode(barcode);
            if (container != null)
            {
                return new Tuple<BaseProduct, BaseContainer>(_repository.GetQuarantineProductById(container.ProductId),
                    container);

            }

            container = _repository.GetTempContainerByBarcode(barcode);
            if (container != null)
            {
                return new Tuple<BaseProduct, BaseContainer>(_repository.GetTempProductByProductId(container.ProductId),
                    container);
            }

            return null;
        }

        /// <summary>
        /// Lighter update keyed only on the container barcode. It ignores quantity, barcode kind
        /// and outsider barcodes, and saves only on an owner-status change, an edit flag or a new
        /// catalogue name.
        /// </summary>
        public bool UpdateInventoryItem(BaseContainer container, UpdateInvetoryItemInfo updateInvetoryItemInfo)
        {
            var item = _repository.GetInventoryItemByBarcode(container.Barcode);
            if (item == null)
            {
                return false;
            }

            // Evaluated before the no-change test so that an owner-status change by itself leads
            // to a save.
            var isOwnerStatusUpdated = UpdateFolderOwnerStatusIfNeed(container, item, updateInvetoryItemInfo);

            // Assigned before the early return, so the item keeps this value in memory even when
            // nothing is saved.
            item.IsEditContainer = updateInvetoryItemInfo.IsEditContainer;
            if (!isOwnerStatusUpdated && !updateInvetoryItemInfo.IsEditContainer && string.IsNullOrEmpty(updateInvetoryItemInfo.CatalogueNameUpdated))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(updateInvetoryItemInfo.CatalogueNameUpdated))
            {
                item.CatalogName = updateInvetoryItemInfo.CatalogueNameUpdated;
            }

            // Location is moved to the current folder path whenever the update proceeds.
            if (item.Location != updateInvetoryItemInfo.FolderFullPath)
            {
                item.Location = updateInvetoryItemInfo.FolderFullPath;
            }


            // Only the non-registered flag is copied here. The vendor flag, barcodes and quantity
            // keep their stored values.
            item.IsNonRegContainer = updateInvetoryItemInfo.IsContainerNonRegistered;

            // Saves the item and the container in one repository call, as the other overload does.
            _repository.UpdateInventoryItemAndContainer(item, container);
            return true;
        }

        /// <summary>
        /// Hands the whole clearing step to the repository's ClearDataBase.
        /// </summary>
        public void ClearAllDataBaseInfo()
        {
            _repository.ClearDataBase();
        }
    }
}
