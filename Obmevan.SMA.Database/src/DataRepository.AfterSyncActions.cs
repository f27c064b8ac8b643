/*
 * Rewrites local product rows that share a server product id or a barcode after a product changes
 * or a sync finishes, and moves their containers along with them. The first method finds rows in
 * other folders that carry the previous server id. It drops rows of the same barcode in each such
 * folder, then either merges the row into one carrying the new barcode or replaces it in place
 * with a clone of the edited record. Which edited record is passed decides whether the result
 * lands in the quarantine tables or the regular ones. The second method re-points containers found
 * by barcode onto the product that owns a key barcode, and the third refreshes every regular
 * product with a given server id from an edited copy. All three work directly on the shared _conn
 * connection: they snapshot lists with ToList before deleting and reinserting, and read each new
 * row's key straight after its insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database.Helpers;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Quarantine;
using SQLite;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {
        /// <summary>
        /// Carries an edit over to rows in other folders that still hold previousProductId as their
        /// server id. Exactly one of editedQuarantineProduct and editedProduct must be given. The
        /// quarantine table is searched first, and the regular product table only when no
        /// quarantine row matches, so one call rewrites rows from only one table. The edited record
        /// passed chooses the target: a QuarantineProduct clone with quarantine containers, or a
        /// Product clone with regular containers. Containers are converted between the two types
        /// when the source table differs.
        /// </summary>
        private void EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProductAction(int currentFolderId,
            string barcodeToCompare, QuarantineProduct? editedQuarantineProduct = null, Product? editedProduct = null,
            long previousProductId = 0)
        {
            // ToList takes a snapshot, so the loop still walks rows that later steps delete, and
            // deleting those again by ProductId removes nothing. Rows in currentFolderId are
            // excluded, so only other folders are touched.
            var listFromExistingOutsidersQuarantine = _conn.Value.Table<QuarantineProduct>()
                .Where(t => t.ProductIdFromServer == previousProductId && t.FolderId != currentFolderId).ToList();
            var listFromExistingOutsidersProduct = _conn.Value.Table<Product>()
                .Where(t => t.ProductIdFromServer == previousProductId && t.FolderId != currentFolderId).ToList();
            // Both flags are false when both or neither record is passed, and the whole method
            // then does nothing.
            var isUnregShouldBeEdited = editedProduct != null && editedQuarantineProduct == null;
            var isRegShouldBeEdited = editedProduct == null && editedQuarantineProduct != null;

            if (isUnregShouldBeEdited || isRegShouldBeEdited)
            {
                if (listFromExistingOutsidersQuarantine.Count > 0)
                {
                    foreach (var product in listFromExistingOutsidersQuarantine)
                    {
                        // Stays true until a row with barcodeToCompare turns up in the outsider's
                        // folder; if none does, the outsider is replaced in place further down.
                        var findTheSecondOutsider = true;
                        // Gathers containers from every row in the folder that shares the
                        // outsider's old barcode, including the outsider itself, because its own
                        // folder query lists it.
                        var containersOfOwnRow = new List<QuarantineContainer>();

                        // Re-queried for each outsider, so a folder already rewritten by an
                        // earlier outsider is seen in its current state.
                        var productsInTheSameOutsider = _conn.Value.Table<QuarantineProduct>()
                            .Where(t => t.FolderId == product.FolderId)
                            .ToList();

                        if (productsInTheSameOutsider.Count > 0)
                        {
                            foreach (var modifiedProduct in productsInTheSameOutsider)
                            {
                                // This branch removes the old-barcode row and its containers
                                // without inserting anything; the containers are kept for the
                                // merge or the replacement below.
                                if (string.Equals(modifiedProduct.VendorBarcode, product.VendorBarcode))
                                {
                                    var containersOfTheSecondOutsider = _conn.Value.Table<QuarantineContainer>()
                                        .Where(t =>
                                            t.ProductId == modifiedProduct.ProductId &&
                                            t.FolderId == modifiedProduct.FolderId)
                                        .ToList();

                                    // The outsider's row is deleted here too; from now on its id,
                                    // folder and quantity live only in the in-memory product
                                    // object.
                                    _conn.Value.Table<QuarantineProduct>()
                                        .Delete(x => x.ProductId == product.ProductId);
                                    _conn.Value.Table<QuarantineProduct>()
                                        .Delete(x => x.ProductId == modifiedProduct.ProductId);

                                    containersOfOwnRow.AddRange(containersOfTheSecondOutsider);

                                    // Both branches delete the containers the same way; the copies
                                    // kept in containersOfOwnRow are the ones reinserted later.
                                    if (isRegShouldBeEdited)
                                    {
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                        }
                                    }
                                    else
                                    {
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                        }
                                    }
                                }
                                else if (string.Equals(modifiedProduct.VendorBarcode, barcodeToCompare))
                                {
                                    // The first row in folder order with the new barcode becomes
                                    // the merge target, and the break below stops the scan there.
                                    var containersOfTheSecondOutsider = _conn.Value.Table<QuarantineContainer>()
                                        .Where(t =>
                                            t.ProductId == modifiedProduct.ProductId &&
                                            t.FolderId == modifiedProduct.FolderId)
                                        .ToList();

                                    _conn.Value.Table<QuarantineProduct>()
                                        .Delete(x => x.ProductId == product.ProductId);
                                    _conn.Value.Table<QuarantineProduct>()
                                        .Delete(x => x.ProductId == modifiedProduct.ProductId);

                                    // The outsider's own quantity is added whatever the folder
                                    // order, so 3 units under the old barcode and 2 under the new
                                    // one give 5, and containers taken from old-barcode rows follow
                                    // into the merged product.
                                    var newQuantities = modifiedProduct.Quantity + product.Quantity;
                                    containersOfTheSecondOutsider.AddRange(containersOfOwnRow);

                                    if (isRegShouldBeEdited)
                                    {
                                        // Only Quantity and FolderId are overwritten on the clone.
                                        // The new row's key is read with GetLastRowId straight
                                        // after the insert, before any other insert can move it.
                                        var editedProductFake = DeepCloneOfObjectHelper.Clone(editedQuarantineProduct);

                                        editedProductFake!.Quantity = newQuantities;
                                        editedProductFake.FolderId = modifiedProduct.FolderId;
                                        _conn.Value.Insert(editedProductFake);
                                        var lastInsertedId = GetLastRowId();
                                        // Every collected container, from the target row and from
                                        // the old-barcode rows, is deleted and reinserted pointing
                                        // at the merged row.
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                            var clone = container;
                                            clone.ProductId = lastInsertedId;
                                            _conn.Value.Insert(clone);
                                        }
                                    }
                                    else
                                    {
                                        // Here the edited Product is inserted, so the merged row
                                        // moves into the regular table. Each quarantine container
                                        // is converted to a Container before reinsertion.
                                        var editedProductFake = DeepCloneOfObjectHelper.Clone(editedProduct);

                                        editedProductFake!.Quantity = newQuantities;
                                        editedProductFake.FolderId = modifiedProduct.FolderId;
                                        _conn.Value.Insert(editedProductFake);
                                        var lastInsertedId = GetLastRowId();
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                            var containerBeforeConvert = Container.ConvertQuarantineContainerToContainer(container);
                                            containerBeforeConvert.ProductId = lastInsertedId;
                                            _conn.Value.Insert(containerBeforeConvert);
                                        }
                                    }


                                    // Clearing the flag skips the in-place replacement below,
                                    // since the outsider is already folded into the merge.
                                    findTheSecondOutsider = false;
                                    break;
                                }
                            }
                        }

                        if (findTheSecondOutsider)
                        {
                            // Because the outsider matches its own barcode above, its containers
                            // normally already sit in containersOfOwnRow; this query picks up any
                            // that are still stored under it.
                            var containersOfProduct = _conn.Value.Table<QuarantineContainer>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == product.FolderId)
                                .ToList();
                            containersOfProduct.AddRange(containersOfOwnRow);

                            _conn.Value.Table<QuarantineProduct>()
                                .Delete(x => x.ProductId == product.ProductId);

                            // Id, folder and quantity are taken from the outsider so the
                            // replacement stands in its place with the edited fields. Example: an
                            // outsider with ProductId 7, folder 3 and quantity 4 becomes a clone
                            // of the edited record carrying 7, 3 and 4.
                            var productId = product.ProductId;
                            var folderId = product.FolderId;
                            var quantity = product.Quantity;

                            if (isRegShouldBeEdited)
                            {
                                var editedProductFake = DeepCloneOfObjectHelper.Clone(editedQuarantineProduct);

                                editedProductFake!.ProductId = productId;
                                editedProductFake.FolderId = folderId;
                                editedProductFake.Quantity = quantity;
                                _conn.Value.Insert(editedProductFake);

                                // Containers point at GetLastRowId rather than productId, so they
                                // follow whatever key the insert actually gave the row.
                                var lastInsertedId = GetLastRowId();

                                foreach (var container in containersOfProduct)
                                {
                                    _conn.Value.Delete(container);
                                    var clone = container;

                                    clone.ProductId = lastInsertedId;
                                    _conn.Value.Insert(clone);
                                }
                            }
                            else
                            {
                                // In this branch a quarantine outsider is replaced by a regular
                                // Product, and its containers move to the Container table through
                                // the conversion below.
                                var editedProductFake = DeepCloneOfObjectHelper.Clone(editedProduct);

                                editedProductFake!.ProductId = productId;
                                editedProductFake.FolderId = folderId;
                                editedProductFake.Quantity = quantity;
                                _conn.Value.Insert(editedProductFake);
                                var lastInsertedId = GetLastRowId();
                                foreach (var container in containersOfProduct)
                                {
                                    _conn.Value.Delete(container);
                                    var clone = Container.ConvertQuarantineContainerToContainer(container);
                                    clone.ProductId = lastInsertedId;
                                    _conn.Value.Insert(clone);
                                }
                            }
                        }
                    }
                }
                else if (listFromExistingOutsidersProduct.Count > 0)
                {
                    // Mirrors the quarantine branch for regular Product outsiders. Only the
                    // container conversions differ: they run from Container to QuarantineContainer
                    // when editedQuarantineProduct is given.
                    foreach (var product in listFromExistingOutsidersProduct)
                    {
                        var findTheSecondOutsider = true;
                        var containersOfOwnRow = new List<Container>();

                        var productsInTheSameOutsider = _conn.Value.Table<Product>()
                            .Where(t => t.FolderId == product.FolderId)
                            .ToList();

                        if (productsInTheSameOutsider.Count > 0)
                        {
                            foreach (var modifiedProduct in productsInTheSameOutsider)
                            {
                                // As above, the outsider matches itself here, so its containers
                                // are collected and its row is deleted before any merge.
                                if (string.Equals(modifiedProduct.VendorBarcode, product.VendorBarcode))
                                {
                                    var containersOfTheSecondOutsider = _conn.Value.Table<Container>()
                                        .Where(t =>
                                            t.ProductId == modifiedProduct.ProductId &&
                                            t.FolderId == modifiedProduct.FolderId)
                                        .ToList();

                                    _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                                    _conn.Value.Table<Product>()
                                        .Delete(x => x.ProductId == modifiedProduct.ProductId);

                                    containersOfOwnRow.AddRange(containersOfTheSecondOutsider);

                                    if (isRegShouldBeEdited)
                                    {
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                        }
                                    }
                                    else
                                    {
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                        }
                                    }
                                }
                                else if (string.Equals(modifiedProduct.VendorBarcode, barcodeToCompare))
                                {
                                    var containersOfTheSecondOutsider = _conn.Value.Table<Container>()
                                        .Where(t =>
                                            t.ProductId == modifiedProduct.ProductId &&
                                            t.FolderId == modifiedProduct.FolderId)
                                        .ToList();

                                    _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                                    _conn.Value.Table<Product>()
                                        .Delete(x => x.ProductId == modifiedProduct.ProductId);

                                    // Example: 3 units on this outsider under the old barcode and
                                    // 2 on the new-barcode row give a merged quantity of 5.
                                    var newQuantities = modifiedProduct.Quantity + product.Quantity;
                                    containersOfTheSecondOutsider.AddRange(containersOfOwnRow);

                                    if (isRegShouldBeEdited)
                                    {
                                        // Passing editedQuarantineProduct moves the merged row out
                                        // of the regular table into quarantine, and each Container
                                        // is converted on the way.
                                        var editedProductFake = DeepCloneOfObjectHelper.Clone(editedQuarantineProduct);

                                        editedProductFake!.Quantity = newQuantities;
                                        editedProductFake.FolderId = modifiedProduct.FolderId;
                                        _conn.Value.Insert(editedProductFake);
                                        var lastInsertedId = GetLastRowId();
                                        
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                            var clone = QuarantineContainer.ConvertContainerToQuarantineContainer(container);
                                            clone.ProductId = lastInsertedId;
                                            _conn.Value.Insert(clone);
                                        }
                                    }
                                    else
                                    {
                                        var editedProductFake = DeepCloneOfObjectHelper.Clone(editedProduct);

                                        editedProductFake!.Quantity = newQuantities;
                                        editedProductFake.FolderId = modifiedProduct.FolderId;
                                        _conn.Value.Insert(editedProductFake);
                                        var lastInsertedId = GetLastRowId();
                                        
                                        // Same-table case: the containers stay Container rows and
                                        // only their ProductId changes to the merged row.
                                        foreach (var container in containersOfTheSecondOutsider)
                                        {
                                            _conn.Value.Delete(container);
                                            var clone = container;
                                            clone.ProductId = lastInsertedId;
                                            _conn.Value.Insert(clone);
                                        }
                                    }


                                    findTheSecondOutsider = false;
                                    break;
                                }
                            }
                        }

                        if (findTheSecondOutsider)
                        {
                            // The outsider's containers were normally moved into
                            // containersOfOwnRow already; this query adds any that are still
                            // stored under it.
                            var containersOfProduct = _conn.Value.Table<Container>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == product.FolderId)
                                .ToList();
                            containersOfProduct.AddRange(containersOfOwnRow);

                            _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);

                            var productId = product.ProductId;
                            var folderId = product.FolderId;
                            var quantity = product.Quantity;

                            if (isRegShouldBeEdited)
                            {
                                // The replacement lands in the quarantine table with the
                                // outsider's id, folder and quantity, and the regular containers
                                // are converted to quarantine ones.
                                var editedProductFake = DeepCloneOfObjectHelper.Clone(editedQuarantineProduct);

                                editedProductFake!.ProductId = productId;
                                editedProductFake.FolderId = folderId;
                                editedProductFake.Quantity = quantity;
                                _conn.Value.Insert(editedProductFake);

                                var lastInsertedId = GetLastRowId();
                                
                                foreach (var container in containersOfProduct)
                                {
                                    _conn.Value.Delete(container);
                                    var clone = QuarantineContainer.ConvertContainerToQuarantineContainer(container);
                                    clone.ProductId = lastInsertedId;
                                    _conn.Value.Insert(clone);
                                }
                            }
                            else
                            {
                                var editedProductFake = DeepCloneOfObjectHelper.Clone(editedProduct);

                                editedProductFake!.ProductId = productId;
                                editedProductFake.FolderId = folderId;
                                editedProductFake.Quantity = quantity;
                                _conn.Value.Insert(editedProductFake);
                                // As in the other branches, the key for the containers comes from
                                // GetLastRowId immediately after this insert.
                                var lastInsertedId = GetLastRowId();
                                
                                foreach (var container in containersOfProduct)
                                {
                                    _conn.Value.Delete(container);
                                    var clone = container;
                                    clone.ProductId = lastInsertedId;
                                    _conn.Value.Insert(clone);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a sync, hands containers found by barcode over to the product that owns
        /// barcodeToCheckOutsiders. When isUnregShouldBeSearched is true, both the owner lookup and
        /// the container lookups use the quarantine tables; when false, they use the regular ones.
        /// </summary>
        private void PerformNecessaryOperationsWithBarcodesOutsidersAfterSyncAction(string barcodeToCheckOutsiders = "", int folderId = 0,
            bool isUnregShouldBeSearched = false)
        {
            // An empty or whitespace barcode returns before any lookup, so callers may rely on the
            // default argument.
            if (string.IsNullOrWhiteSpace(barcodeToCheckOutsiders))
            {
                return;
            }
            var listOfProductFromExternalOutsiders =
                GetAllBarcodesOutsidersByKeyBarcode(barcodeToCheckOutsiders);
            // The owner's ProductId is read once, and every container moved in the loop is pointed
            // at it.
            var productIdOfNewProduct = !isUnregShouldBeSearched
                ? GetProductByBarcode(barcodeToCheckOutsiders).ProductId
                : GetQuarantineProductByBarcode(barcodeToCheckOutsiders).ProductId;


            foreach (var productToBeUpdated in listOfProductFromExternalOutsiders)
            {
                if (!isUnregShouldBeSearched)
                {
                    // A listed entry that has no container for its barcode is left in place; only
                    // entries whose container was moved get deleted.
                    var containerFromOtherOutsider = GetContainerByBarcode(productToBeUpdated.Barcode);
                    if (containerFromOtherOutsider != null)
                    {
                        // The container is deleted and inserted again carrying the owner's
                        // ProductId.
                        _conn.Value.Delete(containerFromOtherOutsider);
                        var copiedContainer = containerFromOtherOutsider;
                        copiedContainer.ProductId = productIdOfNewProduct;
                        _conn.Value.Insert(copiedContainer);
                        // The listed entry is removed only after its container has been reinserted
                        // under the owner.
                        _conn.Value.Delete(productToBeUpdated);
                    }
                }
                else
                {
                    // Quarantine variant of the same move: the container is looked up among
                    // quarantine containers and re-pointed at the quarantine owner's id.
                    var quarantineContainerFromOtherOutsider =
                        GetQuarantineContainerByBarcode(productToBeUpdated.Barcode);
                    if (quarantineContainerFromOtherOutsider != null)
                    {
                        _conn.Value.Delete(quarantineContainerFromOtherOutsider);
                        var copiedContainer = quarantineContainerFromOtherOutsider;
                        copiedContainer.ProductId = productIdOfNewProduct;
                        _conn.Value.Insert(copiedContainer);
                        _conn.Value.Delete(productToBeUpdated);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites every regular product row with a given server id by a copy of editedProduct,
        /// keeping each row's own id, folder and quantity. previousProductIdFromServer lets rows
        /// still under the old server id be found after it changed. Unlike the first method there
        /// is no folder filter, so the edited row's own folder is included.
        /// </summary>
        private void EditAllProductsWithSameIdFromServerAfterSyncAction(Product editedProduct,
            long previousProductIdFromServer = 0)
        {
            // Example: with previous 0 and editedProduct.ProductIdFromServer 42, the search uses
            // 42; with previous 17, it uses 17 whatever the edited record now holds.
            var idForCheck = previousProductIdFromServer == 0 ? editedProduct.ProductIdFromServer : previousProductIdFromServer;
            var listFromExistingOutsiders = _conn.Value.Table<Product>()
                .Where(t => t.ProductIdFromServer == idForCheck)
                .ToList();
            
            foreach (var product in listFromExistingOutsiders)
            {
                // Captured before the row is deleted, because the clone is rebuilt from these
                // values.
                long? currentProductId = product.ProductId;
                var folderId = product.FolderId;
                var quantity = product.Quantity;
                
                // Containers are matched by ProductId alone, with no folder check.
                var containersOfProduct = _conn.Value.Table<Container>()
                    .Where(t => t.ProductId == currentProductId)
                    .ToList();
                                
                // A matching row with no containers is deleted outright rather than updated, so
                // only rows that hold containers come through the refresh.
                if (containersOfProduct.Count <= 0)
                {
                    _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                }
                else
                {
                    // The clone takes the old row's id, folder and quantity. The old row is
                    // deleted first, so the clone can be inserted without meeting a row that
                    // already holds its key.
                    var editedProductFake = DeepCloneOfObjectHelper.Clone(editedProduct);
                    
                    editedProductFake!.ProductId = currentProductId;
                    editedProductFake.FolderId = folderId;
                    editedProductFake.Quantity = quantity;
                    _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                    
                    _conn.Value.Insert(editedProductFake);
                    
                    foreach (var container in containersOfProduct)
                    {
                        _conn.Value.Delete(container);
                        var containerClone = container;
                        // Containers take the clone's ProductId as it stands after Insert, not the
                        // saved currentProductId.
                        containerClone.ProductId = editedProductFake.ProductId;
                        _conn.Value.Insert(containerClone);
                    }
                }
            }
        }
    }
}
