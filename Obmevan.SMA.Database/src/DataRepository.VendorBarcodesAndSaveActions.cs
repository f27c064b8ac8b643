/*
 * Looks up products, quarantine products and quarantine containers by barcode, and holds the write
 * steps that keep the local SQLite copy in line with server data. Each public method takes _locker
 * and reads or writes through the shared lazy connection _conn; the editing methods also wrap a
 * private Action method in RunInTransaction, so a throw rolls the whole edit back. The private
 * methods shown here take no lock and open no transaction of their own, so they need a caller that
 * does. Those methods replace reference tables by clearing and refilling them, move containers
 * between the permanent and quarantine tables while re-pointing ProductId, bulk-insert products
 * together with their containers, and rewrite quarantine products that share a server id.
 */
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Database.Settings;
using Obmevan.SMA.Entities;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database.Extensions;
using Obmevan.SMA.Database.Helpers;
using static Obmevan.SMA.Database.Settings.DatabaseConstants;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {
        /// <summary>
        /// Returns the first Product whose VendorBarcode equals barcode, or null if none does; no
        /// order is given, so when several rows share the barcode, which one comes back is not
        /// fixed.
        /// </summary>
        public Product GetProductByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                var productFromDb = _conn.Value.Table<Product>().FirstOrDefault(t => t.VendorBarcode == barcode);
                return productFromDb;
            }
        }
        /// <summary>
        /// Same lookup as GetProductByVendorBarcode, but on the quarantine product table.
        /// </summary>
        public QuarantineProduct GetQuarantineProductByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                var productFromDb = _conn.Value.Table<QuarantineProduct>().FirstOrDefault(t => t.VendorBarcode == barcode);
                return productFromDb;
            }
        }
        /// <summary>
        /// Collects the local ProductId of every quarantine product with this vendor barcode; the
        /// list is empty when nothing matches.
        /// </summary>
        public List<long> GetQuarantineProductIdsByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                var productFromDb = _conn.Value.Table<QuarantineProduct>().Where(t => t.VendorBarcode == barcode).ToList();
                List<long> toReturn = new List<long>();
                foreach (var prod in productFromDb)
                {
                    // A null ProductId is reported as 0, so callers can get 0 entries next to real
                    // ids.
                    toReturn.Add(prod.ProductId ?? 0L);
                }
                return toReturn;
            }
        }
        /// <summary>
        /// Matches on the container's own Barcode, not a vendor barcode, and returns one FolderName
        /// per matching container, so duplicates and nulls pass through as stored.
        /// </summary>
        public List<string> GetQuarantineContainerFolderNamesByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                List<string> toReturn = new List<string>();
                var containersFromDb = _conn.Value.Table<QuarantineContainer>().Where(t => t.Barcode == barcode).ToList();
                foreach (var containerFromDb in containersFromDb)
                {
                    toReturn.Add(containerFromDb.FolderName);
                }
                return toReturn;
            }
        }
        /// <summary>
        /// Runs the domain edit inside a transaction under the lock; the last argument, false, is
        /// fixed here and not exposed to callers.
        /// </summary>
        public void EditProductAndContainerOnDomain(long productIdFromServer, TempProduct tempProduct, TempContainer tempContainer, bool isUnregMadeReg = false, bool isRegMadeUnreg = false, string initialVendorBarcode = "", string initialBarcode = "")
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    EditProductAndContainerOnDomainAction(productIdFromServer, tempProduct, tempContainer, isUnregMadeReg, isRegMadeUnreg, initialVendorBarcode, initialBarcode, false);
                }));
            }
        }
        /// <summary>
        /// Transactional, locked entry point for rewriting every product that shares a server id
        /// after a sync.
        /// </summary>
        public void EditAllProductsWithSameIdFromServerAfterSync(Product editedProduct, long previousProductIdFromServer = 0)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    EditAllProductsWithSameIdFromServerAfterSyncAction(editedProduct, previousProductIdFromServer);
                }));
            }
        }
        /// <summary>
        /// Runs the post-sync barcode handling atomically; the defaults (empty barcode, folder 0,
        /// false) are passed through unchanged.
        /// </summary>
        public void PerformNecessaryOperationsWithBarcodesOutsidersAfterSync(string barcodeToCheckOutsiders = "", int folderId = 0, bool isUnregShouldBeSearched = false)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    PerformNecessaryOperationsWithBarcodesOutsidersAfterSyncAction(barcodeToCheckOutsiders, folderId, isUnregShouldBeSearched);
                }));
            }
        }
        /// <summary>
        /// Locked, transactional wrapper for
        /// EditAllQuarantineProductsWithSameIdFromServerAfterSyncAction below; a failure part way
        /// leaves no product or container half rewritten.
        /// </summary>
        public void EditAllQuarantineProductsWithSameIdFromServerAfterSync(QuarantineProduct editedProduct, QuarantineProduct productAfterChangeBarcodeForNonUniq = null, long previousProductIdFromServer = 0)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    EditAllQuarantineProductsWithSameIdFromServerAfterSyncAction(editedProduct, productAfterChangeBarcodeForNonUniq, previousProductIdFromServer);
                }));
            }
        }
        /// <summary>
        /// Transactional wrapper for the quarantine rewrite that follows a product change; either
        /// edited product argument may be null.
        /// </summary>
        public void EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProduct(int folderId, string barcodeToCompare, QuarantineProduct editedQuarantineProduct = null, Product editedProduct = null, long previousProductId = 0)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProductAction(folderId, barcodeToCompare, editedQuarantineProduct, editedProduct, previousProductId);
                }));
            }
        }
        /// <summary>
        /// Transactional wrapper for editing a product that has not been synced yet, identified by
        /// its local temp id.
        /// </summary>
        public void EditNotSynchedProductAndContainerOnDomain(long localTempProductId, TempProduct tempProduct, TempContainer tempContainer, string initialVendorBarcode = "")
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction((() =>
                {
                    EditNotSynchedProductAndContainerOnDomainAction(localTempProductId, tempProduct, tempContainer, initialVendorBarcode);
                }));
            }
        }
        /// <summary>
        /// Replaces the whole owners table: every existing row is deleted first, so an empty list
        /// leaves the table empty.
        /// </summary>
        private void SaveOwnersAction(List<Owners> ownersList)
        {
            _conn.Value.Execute("DELETE FROM OwnersTable");
            _conn.Value.InsertOrReplaceAll(ownersList);
        }
        /// <summary>
        /// Same clear-then-refill pattern, for the owners-by-folder table.
        /// </summary>
        private void SaveAllOwnersByFolderAction(List<AllOwnersByFolder> allOwnersByFolder)
        {
            _conn.Value.Execute("DELETE FROM OwnersByFolderTable");
            _conn.Value.InsertOrReplaceAll(allOwnersByFolder);
        }
        /// <summary>
        /// Same clear-then-refill pattern, for countries.
        /// </summary>
        private void SaveCountriesAction(List<CountryModel> countriesList)
        {
            _conn.Value.Execute("DELETE FROM CountryModelTable");
            _conn.Value.InsertOrReplaceAll(countriesList);
        }
        /// <summary>
        /// Same clear-then-refill pattern, for the folder node table.
        /// </summary>
        private void SaveFoldersAction(List<NodeModel> nodeList)
        {
            _conn.Value.Execute("DELETE FROM NodeTable");
            _conn.Value.InsertOrReplaceAll(nodeList);
        }
        /// <summary>
        /// Moves the first quarantine container with this barcode into the permanent Container
        /// table and points it at newProductId; it does nothing when no container matches.
        /// </summary>
        private void UpdateProductIdOfExistingQuarantineContainerAndSwapType(string barcode, long newProductId, int folderId)
        {
            var existingContainer = _conn.Value.Table<QuarantineContainer>().FirstOrDefault(x => x.Barcode == barcode);
            if (existingContainer != null)
            {
                // The source row is deleted before the converted copy is inserted, so the
                // container sits in only one table at a time.
                _conn.Value.Delete(existingContainer);
                var container = Container.ConvertQuarantineContainerToContainer(existingContainer);
                container.ProductId = newProductId;
                _conn.Value.Insert(container);
            }
        }
        /// <summary>
        /// The reverse move: the first permanent container with this barcode becomes a quarantine
        /// container pointing at newProductId.
        /// </summary>
        private void UpdateProductIdOfExistingContainerAndSwapType(string barcode, long newProductId, int folderId)
        {
            var existingContainer = _conn.Value.Table<Container>().FirstOrDefault(x => x.Barcode == barcode);
            if (existingContainer != null)
            {
                _conn.Value.Delete(existingContainer);
                var container = QuarantineContainer.ConvertContainerToQuarantineContainer(existingContainer);
                container.ProductId = newProductId;
                _conn.Value.Insert(container);
            }
        }
        /// <summary>
        /// Re-points a quarantine container to newProductId by deleting the row and inserting it
        /// again, rather than updating it in place.
        /// </summary>
        private void UpdateProductIdOfExistingQuarantineContainer(string barcode, long newProductId, int folderId)
        {
            var existingContainer = _conn.Value.Table<QuarantineContainer>().FirstOrDefault(x => x.Barcode == barcode);
            if (existingContainer != null)
            {
                _conn.Value.Delete(existingContainer);
                existingContainer.ProductId = newProductId;
                _conn.Value.Insert(existingContainer);
            }
        }
        //using permanent containers
        private void UpdateProductIdOfExistingContainer(string barcode, long newProductId, int folderId)
        {
            // Same delete-and-reinsert re-pointing as the quarantine version, on the permanent
            // Container table.
            var existingContainer = _conn.Value.Table<Container>().FirstOrDefault(x => x.Barcode == barcode);
            if (existingContainer != null)
            {
                _conn.Value.Delete(existingContainer);
                existingContainer.ProductId = newProductId;
                _conn.Value.Insert(existingContainer);
            }
        }
        /// <summary>
        /// Inserts each product and then its containers, linking them through the row id SQLite
        /// gives the product; with needClear, the product, container and both temp tables are
        /// emptied first.
        /// </summary>
        private void InsertAllProductsAndContainers(IDictionary<Product, List<Container>> dataDictionary, bool needClear)
        {
            if (needClear)
            {
                _conn.Value.DeleteAll<Product>();
                _conn.Value.DeleteAll<Container>();
                _conn.Value.DeleteAll<TempContainer>();
                _conn.Value.DeleteAll<TempProduct>();
            }
            foreach (var pair in dataDictionary)
            {
                _conn.Value.Insert(pair.Key);
                // last_insert_rowid is read right after the product insert, before the container
                // insert replaces it; for example, a product stored as row 42 gives every
                // container in its list ProductId 42.
                var query = "select last_insert_rowid()";
                var lastId = _conn.Value.ExecuteScalar<int>(query);
                pair.Value.ForEach(x => x.ProductId = lastId);

                try
                {
                    // On failure the original exception is replaced by a general one naming this
                    // method, and insertion stops at that product.
                    _conn.Value.InsertAll(pair.Value, true);
                }
                catch (Exception e)
                {
                    var s = e.Message;
                    throw new Exception("Error in method InsertAllProductsAndContainers");
                }
            }
        }
        /// <summary>
        /// Same product-then-containers insertion for the quarantine tables; needClear clears only
        /// the two quarantine tables.
        /// </summary>
        private void InsertAllQuarantineProductsAndContainers(IDictionary<QuarantineProduct, List<QuarantineContainer>> dataDictionary, bool needClear)
        {
            if (needClear)
            {
                _conn.Value.DeleteAll<QuarantineProduct>();
                _conn.Value.DeleteAll<QuarantineContainer>();
            }
            foreach (var pair in dataDictionary)
            {
                _conn.Value.Insert(pair.Key);
                var query = "select last_insert_rowid()";
                var lastId = _conn.Value.ExecuteScalar<int>(query);
                pair.Value.ForEach(x => x.ProductId = lastId);
                try
                {
                    _conn.Value.InsertAll(pair.Value, true);
                }
                catch (Exception e)
                {
                    var s = e.Message;
                    throw new Exception("Error in method InsertAllQuarantineProductsAndContainers");
                }
            }
        }
        /// <summary>
        /// Replaces the offline catalogue: the table is cleared, then all items are inserted in one
        /// inner transaction.
        /// </summary>
        private void SaveProductCatalogueAction(List<CatalogueItemOffline> catalogueItemOfflines)
        {
            _conn.Value.Execute("DELETE FROM CatalogueItemOfflineTable");
            _conn.Value.InsertAll(catalogueItemOfflines, true);
        }

        /// <summary>
        /// Same clear-then-insert replacement, for nuclide data.
        /// </summary>
        private void SaveNuclidesAction(List<NuclideDataModelScheme> initDataNuclides)
        {
            _conn.Value.Execute("DELETE FROM NuclideDataModelTable");
            _conn.Value.InsertAll(initDataNuclides, true);
        }

        /// <summary>
        /// Same clear-then-insert replacement, for H codes.
        /// </summary>
        private void SaveHCodesAction(List<Hcode> hcodes)
        {
            _conn.Value.Execute("DELETE FROM HcodeTable");
            _conn.Value.InsertAll(hcodes, true);
        }
        private void EditAllQuarantineProductsWithSameIdFromServerAfterSyncAction(QuarantineProduct editedProduct, QuarantineProduct productAfterChangeBarcodeForNonUniq = null, long previousProductIdFromServer = 0)
        {
            // The server id to match is previousProductIdFromServer unless that is 0: with
            // previous 0 and edited id 15, rows with 15 are rewritten; with previous 9, rows still
            // holding the old id 9 are.
            var idForCheck = previousProductIdFromServer == 0 ? editedProduct.ProductIdFromServer : previousProductIdFromServer;
            List<QuarantineProduct> productsToEdit = _conn.Value.Table<QuarantineProduct>().Where(t => t.ProductIdFromServer == idForCheck).ToList();
            // A product given for the non-unique barcode case takes precedence as the template for
            // every rewritten row.
            var productToUse = productAfterChangeBarcodeForNonUniq ?? editedProduct;
            foreach (var product in productsToEdit)
            {
                // The local id, folder and quantity are captured so each rewritten row keeps its
                // own values rather than the template's.
                var prodId = product.ProductId;
                var folderId = product.FolderId;
                var prodQuant = product.Quantity;
                var containers = _conn.Value.Table<QuarantineContainer>().Where(t => t.ProductId == prodId).ToList();
                // A matching quarantine product with no containers is deleted instead of
                // rewritten.
                if (!containers.Any())
                {
                        _conn.Value.Table<QuarantineProduct>().Delete(x => x.ProductId == product.ProductId);
                        continue;
                }
                // A deep clone is made for each row so that rows do not share one template
                // instance.
                var newProduct = DeepCloneOfObjectHelper.Clone(productToUse);
                newProduct.ProductId = prodId;
                newProduct.FolderId = folderId;
                newProduct.Quantity = prodQuant;
                // The old row is removed before the clone with the same ProductId is inserted, so
                // the insert does not clash with the existing key.
                _conn.Value.Table<QuarantineProduct>().Delete(x => x.ProductId == product.ProductId);
                _conn.Value.Insert(newProduct);
                // The containers were loaded before the product was replaced; each is deleted and
                // reinserted pointing at the new row's ProductId, which equals prodId.
                foreach (var container in containers)
                {
                    _conn.Value.Delete(container);
                    container.ProductId = newProduct.ProductId;
                    _conn.Value.Insert(container);
                }
            }
        }
    }
}
