/*
 * Reads and removes rows for products, containers and inventory items in a local SQLite database
 * through sqlite-net. It works across three parallel sets of tables: registered (Product,
 * Container), quarantine (QuarantineProduct, QuarantineContainer) and temporary (TempProduct,
 * TempContainer). Each method takes _locker before using the shared connection _conn.Value and
 * runs its query to completion inside the lock. Containers point at their product through
 * ProductId, and barcode lookups are often narrowed by FolderId. In the methods that check
 * ApplicationSettings.UseUniqueBarcodes, turning that setting on drops the folder condition, so a
 * barcode matches in every folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Enums;
using SQLite;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {
        #region TempProducts
        
        /// <summary>
        /// Runs the same query as GetAllProducts further down.
        /// </summary>
        public List<Product> GetProducts()
        {
            // Every method in this class section locks _locker, so callers on different threads
            // never use the shared connection at the same time.
            lock (_locker)
            {
                // ToList runs the query while the lock is held; returning the lazy table query
                // instead would let it execute later, outside the lock.
                return _conn.Value.Table<Product>().ToList();
            }
        }
        
        public List<TempProduct> GetTempProducts()
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempProduct>().ToList();
            }
        }
        
        public List<TempContainer> GetTempContainers()
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempContainer>().ToList();
            }
        }

        public TempContainer GetTempContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                // FirstOrDefault becomes a single-row SQL query and yields null when no temp
                // container has this barcode; if several share the barcode, which one comes back
                // is not fixed by any ordering.
                return _conn.Value.Table<TempContainer>().FirstOrDefault(t => t.Barcode == barcode);
            }
        }
        
        public TempContainer GetTempContainerByRifd(string rfid)
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempContainer>().FirstOrDefault(t => t.Rfid == rfid);
            }
        }
        
        /// <summary>
        /// Narrows the barcode match to one folder, so the same barcode can resolve to different
        /// temp containers in different folders.
        /// </summary>
        public TempContainer GetTempContainerByBarcodeAndFolderId(string barcode, int folderId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempContainer>().FirstOrDefault(t => t.Barcode == barcode && t.FolderId == folderId);
            }
        }

        public Container GetContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                return _conn.Value.Table<Container>().FirstOrDefault(t => t.Barcode == barcode);
            }
        }
        
        public Container GetContainerByRfid(string rfid)
        {
            lock (_locker)
            {
                return _conn.Value.Table<Container>().FirstOrDefault(t => t.Rfid == rfid);
            }
        }
        
        public Container GetContainerByBarcodeAndFolderId (string barcode, int folderId)
        {
            lock (_locker)
            {
                // Registered-table counterpart of GetTempContainerByBarcodeAndFolderId, with the
                // same null-on-no-match behavior.
                return _conn.Value.Table<Container>().FirstOrDefault(t => t.Barcode == barcode && t.FolderId == folderId);
            }
        }
        
        public Container GetContainerById(long? containerId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<Container>().FirstOrDefault(t => t.ContainerId == containerId);
            }
        }

        public TempProduct GetTempProductByVendorBarcode(string vendorBarcode)
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempProduct>().FirstOrDefault(t => t.VendorBarcode == vendorBarcode);    
            }
        }
        
        public TempProduct GetTempProductByProductId(long? productId)
        {
            lock (_locker)
            {
                // Matches the local ProductId key, not the server-side id.
                return _conn.Value.Table<TempProduct>().FirstOrDefault(t => t.ProductId == productId);    
            }
        }
        
        public Product GetProductByProductId(long? productId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<Product>().FirstOrDefault(t => t.ProductId == productId);    
            }
        }

        /// <summary>
        /// Records a SisotError on a temp container, stored as the enum's integer value.
        /// </summary>
        public void UpdateTempContainer(long tempContainerId, SisotError error)
        {
            lock (_locker)
            {
                var tempContainer = _conn.Value.Table<TempContainer>().FirstOrDefault(t => t.ContainerId == tempContainerId);
                // An unknown id is ignored silently: nothing is updated and no exception is
                // raised.
                if (tempContainer != null)
                {
                    tempContainer.Error = (int)error;
                    // Update writes the whole row back by primary key, so every other field keeps
                    // the value just read.
                    _conn.Value.Update(tempContainer);
                }
            }
        }

        public List<int> GetFolderChild(int folderId)
        {
            lock (_locker)
            {
                // The ParentId filter runs in SQL, then Id is projected in memory and duplicates
                // removed; only direct children come back, not deeper descendants, and a leaf
                // folder gives an empty list.
                return _conn.Value.Table<NodeModel>().Where(t => t.ParentId == folderId).ToList().Select(t => t.Id).Distinct().ToList();
            }
        }

        public List<Product> GetAllProducts()
        {
            lock (_locker)
            {
                return _conn.Value.Table<Product>().ToList();
            }
        }

        public List<TempProduct> GetAllTempProducts()
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempProduct>().ToList();
            }
        }

        /// <summary>
        /// Returns the barcodes of containers whose product carries the given server product id,
        /// not a bool; an empty list means none exist.
        /// </summary>
        public List<string> IsOtherContainersWithTheSameProductExist(long productId, int folderId, bool isQuarantineProductShouldBeChecked)
        {
            lock (_locker)
            {
                var existingContainers = new List<string>();
                
                // The flag picks which pair of tables is searched, quarantine or registered; the
                // two are never combined.
                if (isQuarantineProductShouldBeChecked)
                {
                    // Example with productId 42, folderId 7 and the setting off: every quarantine
                    // product with ProductIdFromServer 42 in folder 7 is found, then its
                    // containers are fetched by that product's local ProductId.
                    foreach (var product in _conn.Value.Table<QuarantineProduct>().Where(t => t.ProductIdFromServer == productId && (ApplicationSettings.UseUniqueBarcodes || t.FolderId == folderId)).ToList())
                    {
                        var containers = _conn.Value.Table<QuarantineContainer>().Where(t => t.ProductId == product.ProductId).ToList();

                        foreach (var container in containers)
                        {
                            // Barcodes from several matching products are appended in turn, so the
                            // list can hold the same barcode more than once.
                            existingContainers.Add(container.Barcode);
                        }
                    }    
                }
                else
                {
                    // Same two-step lookup as the quarantine branch, run against Product and
                    // Container.
                    foreach (var product in _conn.Value.Table<Product>().Where(t => t.ProductIdFromServer == productId && (ApplicationSettings.UseUniqueBarcodes || t.FolderId == folderId)).ToList())
                    {
                        var containers = _conn.Value.Table<Container>().Where(t => t.ProductId == product.ProductId).ToList();

                        foreach (var container in containers)
                        {
                            existingContainers.Add(container.Barcode);
                        }
                    }    
                }

                return existingContainers;
            }
        }


        public void RemoveInventoryItemsModel(InventoryItemModel inventoryItem)
        {
            lock (_locker)
            {
                // Only the Id of the argument is used; its other fields do not affect which row is
                // deleted.
                _conn.Value.Table<InventoryItemModel>().Delete(t => t.Id == inventoryItem.Id);
            }
        }

        public void RemoveTempItemsByBarcodeAndLocalProductId(string barcode, long productId)
        {
            lock (_locker)
            {
                // The barcode delete spans all folders, and the product delete below is by id
                // alone, whether or not that product belonged to the deleted containers.
                _conn.Value.Table<TempContainer>().Delete(t => t.Barcode == barcode);
                _conn.Value.Table<TempProduct>().Delete(t => t.ProductId == productId);
                
            }
        }


        public void RemoveInventoryItemModelByBarcode(string barcode)
        {
            lock (_locker)
            {
                // Removes every inventory item row with this barcode, not just the first.
                _conn.Value.Table<InventoryItemModel>().Delete(t => t.Barcode == barcode);
            }
        }
        
        public void RemoveInventoryItemModelById(int id)
        {
            lock (_locker)
            {
                _conn.Value.Table<InventoryItemModel>().Delete(t => t.Id == id);
            }
        }
        
        public void RemoveContainerModelByBarcode(string barcode)
        {
            lock (_locker)
            {
                // Deletes through the table mapped for BaseContainer, separate from the Container,
                // QuarantineContainer and TempContainer deletes elsewhere in this class.
                _conn.Value.Table<BaseContainer>().Delete(t => t.Barcode == barcode);
            }
        }

        public bool CheckInventoryItemsExist()
        {
            lock (_locker)
            {
                try
                {
                    var inventoryItems = _conn.Value.Table<InventoryItemModel>();
                    // Count() issues a COUNT query; any exception from it, such as a failing
                    // query, is turned into false.
                    return inventoryItems?.Count() != 0;
                }
                catch (Exception)
                {
                    return false;
                }
                
            }
        }

        public bool CheckAnyProductExist()
        {
            lock (_locker)
            {
                try
                {
                    var products = _conn.Value.Table<Product>();
                    var quarantineProducts = _conn.Value.Table<QuarantineProduct>();
                    // The || short-circuits, so the quarantine table is counted only when the
                    // product table is empty; false when both are empty or a query throws.
                    return (products?.Count() != 0 || quarantineProducts?.Count() != 0);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void ClearInventoryItemModels()
        {
            lock (_locker)
            {
                // Clears inventory items and both temp tables by raw table name; each statement
                // runs on its own, outside a transaction.
                _conn.Value.Execute("DELETE FROM InventoryItemModel");
                _conn.Value.Execute("DELETE FROM TempProductTable");
                _conn.Value.Execute("DELETE FROM TempContainerTable");
            }
        }

        public ObservableCollection<InventoryItemModel> GetAllInventoryItemModels()
        {
            lock (_locker)
            {
                // Rows come back ordered by Id, highest first, wrapped in a new
                // ObservableCollection that later database changes do not update.
                return new ObservableCollection<InventoryItemModel>(_conn.Value.Table<InventoryItemModel>().OrderByDescending(t => t.Id).ToList());
            }
        }

        public int SaveInventoryItemModel(InventoryItemModel inventoryItem)
        {
            lock (_locker)
            {
                // sqlite-net's Insert returns the number of rows added, and that count is what
                // callers receive.
                return  _conn.Value.Insert(inventoryItem);
            }
        }

        public void EditInventoryItemModel(InventoryItemModel inventoryItem)
        {
            lock (_locker)
            {
                // Update matches the row by primary key; the returned row count is discarded.
                _conn.Value.Update(inventoryItem);
            }
        }


        #endregion
        
        #region Quarantine

        /// <summary>
        /// Same query as GetQuarantineProductById below: both match the local ProductId.
        /// </summary>
        public QuarantineProduct GetQuarantineProductByProductId(long? productId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineProduct>().FirstOrDefault(t => t.ProductId == productId);
            }
        }
        
        public List<QuarantineProduct> GetAllQuarantineProductsByServerProductId(long? serverProductId)
        {
            lock (_locker)
            {
                // Several quarantine products can share one server id, so all are returned; an
                // empty list when none match.
                return _conn.Value.Table<QuarantineProduct>().Where(t => t.ProductIdFromServer == serverProductId).ToList();
            }
        }

        public QuarantineContainer GetQuarantineContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineContainer>().FirstOrDefault(t => t.Barcode == barcode);
            }
        }
        
        public QuarantineContainer GetQuarantineContainerByRfid(string rfid)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineContainer>().FirstOrDefault(t => t.Rfid == rfid);
            }
        }
        
        public QuarantineContainer GetQuarantineContainerByBarcodeAndFolderId (string barcode, int folderId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineContainer>().FirstOrDefault(t => t.Barcode == barcode && t.FolderId == folderId);
            }
        }
        
        public void UpdateQuarantineContainer(QuarantineContainer container)
        {
            lock (_locker)
            {
                 // Overwrites the stored row matching this container's primary key with all of its
                 // current field values.
                 _conn.Value.Update(container);
            }
        }
        
        #endregion
        
        public bool ExecuteScriptsInTransaction(List<string> scripts)
        {
            lock (_locker)
            {
                // The local variable ensures the transaction body and every Execute use one
                // connection instance.
                var conn = _conn.Value;

                bool result = true;
                try
                {
                    // RunInTransaction commits only if every script succeeds; the first failing
                    // script rolls back the earlier ones.
                    conn.RunInTransaction(() => 
                    {
                        foreach (var script in scripts)
                        {
                            conn.Execute(script);
                        }
                    });
                }
                catch (Exception)
                {
                    // The exception is swallowed, so callers learn of a failure only through the
                    // false result; an empty list commits nothing and returns true.
                    result = false;
                }

                return result;
            }
        }

        public List<QuarantineProduct> GetQuarantineProducts()
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineProduct>().ToList();
            }
        }

        public QuarantineContainer GetQuarantineContainerById(long id)
        {
            lock (_locker)
            {
                // Unlike the nullable-id lookups, the id here is a plain long.
                return _conn.Value.Table<QuarantineContainer>().FirstOrDefault(x => x.ContainerId == id);
            }
        }

        public QuarantineProduct GetQuarantineProductById(long? id)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineProduct>().FirstOrDefault(x => x.ProductId == id);
            }
        }

        public void RemoveRegistredContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                // Deletes every registered container with this barcode in any folder; the overload
                // below limits it to one folder.
                _conn.Value.Table<Container>()
                    .Delete(x => x.Barcode == barcode);
            }
        }
        
        public void RemoveRegistredContainerByBarcode(int folderId, string barcode)
        {
            lock (_locker)
            {
                _conn.Value.Table<Container>()
                    .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
            }
        }

        public void RemoveQuarantineContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                _conn.Value.Table<QuarantineContainer>()
                    .Delete(x => x.Barcode == barcode);
            }
        }
        
        public void RemoveQuarantineContainerByBarcode(int folderId, string barcode)
        {
            lock (_locker)
            {
                _conn.Value.Table<QuarantineContainer>()
                    .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
            }
        }

        public void RemoveTempContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                 // Temp-table counterpart of RemoveRegistredContainerByBarcode, matching the
                 // barcode in every folder.
                 _conn.Value.Table<TempContainer>()
                    .Delete(x => x.Barcode == barcode);
            }
        }
        
        public void RemoveTempContainerByBarcode(int folderId, string barcode)
        {
            lock (_locker)
            {
                _conn.Value.Table<TempContainer>()
                    .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
            }
        }

        public void RemoveContainersByBarcodes(List<string> barcodes)
        {
            lock (_locker)
            {
                // All deletes share one transaction: if any throws, all are rolled back and the
                // exception reaches the caller, since nothing here catches it.
                _conn.Value.RunInTransaction(() =>
                {
                    // Example: barcodes ["A", "B"] run six deletes, one per table for each
                    // barcode; an empty list deletes nothing.
                    barcodes.ForEach(barcode =>
                    {
                        _conn.Value.Table<Container>()
                            .Delete(x => x.Barcode == barcode);
                        _conn.Value.Table<QuarantineContainer>()
                            .Delete(x => x.Barcode == barcode);
                        _conn.Value.Table<TempContainer>()
                            .Delete(x => x.Barcode == barcode);
                    });
                });
            }
        }
        
        public void RemoveContainersByBarcodesAndFolderId(List<string> barcodes, long folderId)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction(() =>
                {
                    barcodes.ForEach(barcode =>
                    {
                        // The long folderId is compared against each table's FolderId, so only
                        // rows in that folder are removed.
                        _conn.Value.Table<Container>()
                            .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
                        _conn.Value.Table<QuarantineContainer>()
                            .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
                        _conn.Value.Table<TempContainer>()
                            .Delete(x => x.Barcode == barcode && x.FolderId == folderId);
                    });
                });
            }
        }

        /// <summary>
        /// The first transaction only looks up containers and discards the results, so it changes
        /// no data. The deletion that follows matches on barcode in all three container tables,
        /// and with non-unique barcodes on the folder too, whatever the isReg value is.
        /// </summary>
        public void RemoveContainersByBarcodesNonUniq(List<string> barcodes, int folderId, bool isReg)
        {
            lock (_locker)
            {
                if (!ApplicationSettings.UseUniqueBarcodes)
                    {
                        _conn.Value.RunInTransaction(() =>
                        {
                            barcodes.ForEach(barcode =>
                            {
                                if (isReg)
                                {
                                    // GetContainerByBarcodeAndFolderId takes _locker again; C#
                                    // locks are re-entrant on the same thread, so this nested call
                                    // does not block.
                                    GetContainerByBarcodeAndFolderId(barcode, folderId);
                                }
                            });
                        });
                    }

                _conn.Value.RunInTransaction(() =>
                {
                    barcodes.ForEach(barcode =>
                    {
                        // Example: barcode "X", folder 3, setting off: only rows with barcode "X"
                        // in folder 3 are deleted from each table; with the setting on, every "X"
                        // row is deleted regardless of folder.
                        _conn.Value.Table<Container>()
                            .Delete(x => x.Barcode == barcode && (ApplicationSettings.UseUniqueBarcodes || x.FolderId == folderId));
                        _conn.Value.Table<QuarantineContainer>()
                            .Delete(x => x.Barcode == barcode && (ApplicationSettings.UseUniqueBarcodes || x.FolderId == folderId));
                        _conn.Value.Table<TempContainer>()
                            .Delete(x => x.Barcode == barcode && (ApplicationSettings.UseUniqueBarcodes || x.FolderId == folderId));
                    });
                });
            }    
            
        }

        public void RemoveTempContainerAndProductByBarcode(string barcode)
        {
            lock (_locker)
            {
                // The container is read before the delete so its ProductId is still known; if
                // several temp containers share the barcode, all are deleted but only this one's
                // product is.
                var container = _conn.Value.Table<TempContainer>().FirstOrDefault(x => x.Barcode == barcode);

                _conn.Value.Table<TempContainer>()
                    .Delete(x => x.Barcode == barcode);
                if (container != null)
                {
                    // A temp container with no ProductId leaves the temp product table untouched.
                    if (container.ProductId != null)
                    {
                        _conn.Value.Table<TempProduct>()
                            .Delete(x => x.ProductId == container.ProductId);
                    }    
                }
            }
        }

        public void RemoveTempContainerAndProductByBarcode(int folderId, string barcode)
        {
           lock (_locker)
            {
                // Only the first match in the folder is found and deleted; other rows with the
                // same barcode and folder stay.
                var container = _conn.Value.Table<TempContainer>().FirstOrDefault(x => x.Barcode == barcode && x.FolderId == folderId);

                if (container != null)
                {
                    // Delete(object) removes the row by primary key.
                    _conn.Value
                        .Delete(container);
                    // The product row is removed only when the container points at a positive
                    // product id.
                    if (container.ProductId > 0 && container.ProductId != null)
                    {
                        _conn.Value.Table<TempProduct>()
                            .Delete(x => x.ProductId == container.ProductId);
                    }    
                }
            } 
        }

        public void SaveProductsCatalogue(List<CatalogueItemOffline> catalogueItemOfflines)
        {
            lock (_locker)
            {
                // The whole catalogue save runs inside the lock, so other repository calls wait
                // until it finishes.
                SaveProductCatalogueAction(catalogueItemOfflines);
            }    
        }

        public IEnumerable<Container> GetContainersByProductId(long productId)
        {
            lock (_locker)
            {
                // ToList materializes the containers while the lock is held; a product with no
                // containers gives an empty sequence.
                return _conn.Value.Table<Container>()
                    .Where(t => t.ProductId == productId).ToList();
            }
        }
    }
}
