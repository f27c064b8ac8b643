/*
 * Replaces a product and its containers with an edited version when a domain edit arrives for a
 * product identified by its server id. Temp products come first: when one has matching containers,
 * the edit is inserted in its place; otherwise the method calls itself with the recursion flag
 * set, which sends it down the second path. The second path walks registered products and then
 * quarantine products and finds containers carrying the initial barcode. It reinserts the edit in
 * their place, or merges with another product in the same folder when the vendor barcode changed
 * to one already in use. The edited product object is shared by all passes: its FolderId is
 * overwritten per product and written back to the caller's folder at the end of the second path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities;
using SQLite;
using Xamarin.Forms;
using Obmevan.SMA.Database.Schema;
using Xamarin.Forms.Internals;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.Quarantine;
using Plugin.Settings;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {


        #region DomainActions





        /// <summary>
        /// isUnregMadeReg and isRegMadeUnreg choose which container table is searched for
        /// registered and quarantine products. initialBarcode is what containers are matched by,
        /// and initialVendorBarcode is compared with the edit to detect a vendor barcode change.
        /// Passing true for recursiveContainerUniqStatus skips the temp product pass. Recursive
        /// calls always pass true and the second path never recurses, so nesting is at most one
        /// level deep.
        /// </summary>
        private void EditProductAndContainerOnDomainAction(long productIdFromServer, TempProduct editTempProduct,
            TempContainer editTempContainer,
            bool isUnregMadeReg = false, bool isRegMadeUnreg = false,
            string initialVendorBarcode = "", string initialBarcode = "", bool recursiveContainerUniqStatus = false)
        {
            // Example: with unique barcodes off, an initial vendor barcode "A" and an edit of "B"
            // give true. An edit that is empty or whitespace gives false. With unique barcodes on
            // it is always false, so the merge scans below run only when unique barcodes are off.
            bool hasVendorBarcodeChanged = (!ApplicationSettings.UseUniqueBarcodes) && !(string.Equals(editTempProduct.VendorBarcode,
                                               initialVendorBarcode)) && !(string.IsNullOrWhiteSpace(editTempProduct.VendorBarcode));
            //using folder and container with feature we are replacing
            long lastRowId = -1;
            // Saved because editTempProduct.FolderId is overwritten with each matched product's
            // folder before insertion. Container and duplicate lookups keep using this original
            // folder, and it is written back at the end of the second path.
            var editProductFolderId = editTempProduct.FolderId;

            // Materialized as a list before the loop, since the loop deletes and inserts rows of
            // this same table.
            var iterProducts = _conn.Value.Table<TempProduct>().Where(t => t.ProductIdFromServer == productIdFromServer).ToList();

            // An empty result, or a recursive call, goes to the registered and quarantine passes
            // instead.
            if (iterProducts.Count > 0 && !recursiveContainerUniqStatus)
            {
                foreach (var product in iterProducts)
                {

                    List<TempContainer> tempContainers;

                    // Without unique barcodes, containers must belong to this temp product and sit
                    // in the edit's original folder. With unique barcodes, the barcode alone
                    // identifies them, whichever product owns them.
                    if (!ApplicationSettings.UseUniqueBarcodes)
                    {


                        tempContainers = _conn.Value.Table<TempContainer>()
                            .Where(t => t.ProductId == product.ProductId && t.FolderId == editProductFolderId).ToList();
                    }
                    else
                    {

                        tempContainers = _conn.Value.Table<TempContainer>()
                            .Where(t => t.Barcode == initialBarcode).ToList();
                    }


                    if (tempContainers.Count > 0)
                    {
                        // With product creation enabled, containers owned by another product are
                        // not taken over here but left to the second path.
                        if (editTempProduct.ProductCreationEnabled)
                        {
                            // tempContainers is non-empty at this point, so this is never null.
                            // Only the first container's owner is checked.
                            var firstPackagePid = tempContainers.FirstOrDefault()?.ProductId;
                            // In non-unique mode the query already filters by this product's id,
                            // so a mismatch can only occur with unique barcodes on.
                            if (firstPackagePid != product.ProductId)
                            {
                                // The flag true makes the nested call skip the temp pass and work
                                // on registered and quarantine products; continue then leaves this
                                // temp product untouched.
                                this.EditProductAndContainerOnDomainAction(productIdFromServer, editTempProduct,
                                    editTempContainer,
                                    isUnregMadeReg, isRegMadeUnreg, initialVendorBarcode, initialBarcode, true);
                                continue;
                            }
                        }
                        // The old temp product row is removed before the edit is inserted, so the
                        // temp table does not keep both versions.
                        _conn.Value.Table<TempProduct>().Delete(x => x.ProductId == product.ProductId);
                        // The edit takes the folder of the product it replaces, not the caller's
                        // folder.
                        editTempProduct.FolderId = product.FolderId;
                        _conn.Value.Insert(editTempProduct);
                        // Read right after the insert so that the new row's id is what the
                        // reinserted containers point to.
                        lastRowId = this.GetLastRowId();
                        //Reinsert containers
                        foreach (var container in tempContainers)
                        {
                            // Each matched container is deleted and the edited container is
                            // inserted once per match, each time with ProductId set to the new row
                            // id; two matches give two inserts.
                            _conn.Value.Delete(container);
                            var cont = editTempContainer;
                            cont.ProductId = lastRowId;
                            _conn.Value.Insert(cont);
                        }
                    }
                    else
                    {
                        // No matching temp containers: the registered and quarantine passes run
                        // through recursion. This happens once for each temp product without
                        // containers, so those passes can run several times in one call.
                        this.EditProductAndContainerOnDomainAction(productIdFromServer, editTempProduct, editTempContainer,
                            isUnregMadeReg, isRegMadeUnreg, initialVendorBarcode, initialBarcode, true);
                    }

                 
                }
            }
            else
            {
                // Registered products sharing the server id; each is checked for containers
                // holding the initial barcode.
                var products = _conn.Value.Table<Product>().Where(t => t.ProductIdFromServer == productIdFromServer)
                    .ToList();

                // Set once a registered product has been deleted with product creation disabled.
                // It stays set for the rest of this loop and drives the cleanup of later products
                // without matches.
                bool deleteExistingTempProduct = false;

                foreach (var product in products)
                {
                    // Both lists start empty so the match check and the reinsert steps work
                    // whichever table was queried; only one list is filled per product.
                    List<Container> containers = new List<Container>();
                    List<QuarantineContainer> qContainers = new List<QuarantineContainer>();

                    // When isUnregMadeReg is set, this registered product's containers are looked
                    // up in the quarantine container table instead of the regular one.
                    if (isUnregMadeReg)
                    {
                        if (!ApplicationSettings.UseUniqueBarcodes)
                        {
                            // Without unique barcodes, product, original folder and initial
                            // barcode must all match.
                            qContainers = _conn.Value.Table<QuarantineContainer>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == editProductFolderId &&
                                            t.Barcode == initialBarcode).ToList();

                        }
                        else
                        {
                            qContainers = _conn.Value.Table<QuarantineContainer>()
                                .Where(t => t.Barcode == initialBarcode).ToList();
                        }
                    }
                    else
                    {

                        if (!ApplicationSettings.UseUniqueBarcodes)
                        {
                            containers = _conn.Value.Table<Container>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == editProductFolderId &&
                                            t.Barcode == initialBarcode).ToList();
                        }
                        else
                        {
                            containers = _conn.Value.Table<Container>()
                                .Where(t => t.Barcode == initialBarcode).ToList();
                        }


                    }

                    // With no matching containers the product is either left alone or, once the
                    // flag is set, deleted below.
                    if (qContainers.Count > 0 || containers.Count > 0)
                    {
                        if (hasVendorBarcodeChanged)
                        {
                            // Merge candidates are all registered products in the original folder;
                            // the vendor barcode comparison below picks the duplicate, which can
                            // be this same product.
                            var alreadyExistingProduct = _conn.Value.Table<Product>()
                                .Where(t => t.FolderId == editProductFolderId).ToList();

                            // Stays true unless a merge happens; true means the plain replacement
                            // below still runs.
                            bool skipFirstStep = true;

                            foreach (var modifiedProduct in alreadyExistingProduct)
                            {
                                if (string.Equals(modifiedProduct.VendorBarcode, editTempProduct.VendorBarcode))
                                {
                                    IEnumerable<QuarantineContainer> qualreadyExistingContainers = new List<QuarantineContainer>() ;
                                    IEnumerable<Container> alreadyExistingContainers = new List<Container>();

                                    // NonRegisteredContainer decides which table holds the
                                    // duplicate's containers. The queries stay deferred: Count()
                                    // runs them here and the helper runs them again.
                                    if (modifiedProduct.NonRegisteredContainer)
                                    {
                                        qualreadyExistingContainers = _conn.Value.Table<QuarantineContainer>()
                                            .Where(t => t.ProductId == modifiedProduct.ProductId &&
                                                        t.FolderId == modifiedProduct.FolderId
                                                        && t.Barcode == initialBarcode);
                                    }
                                    else
                                    {
                                        alreadyExistingContainers = _conn.Value.Table<Container>()
                                            .Where(t => t.ProductId == modifiedProduct.ProductId &&
                                                        t.FolderId == modifiedProduct.FolderId
                                                        && t.Barcode == initialBarcode);
                                    }

                                    // Both the current product and the duplicate are removed with
                                    // their matched containers. The edited product and container
                                    // are then inserted once, so one product carrying the new
                                    // vendor barcode remains. The break stops the scan after the
                                    // first merge.
                                    if (qualreadyExistingContainers.Count() > 0 || alreadyExistingContainers.Count() > 0)
                                    {
                                        // Both product rows are deleted before the helper removes
                                        // their containers and inserts the single edited product.
                                        _conn.Value.Table<Product>()
                                            .Delete(x => x.ProductId == product.ProductId);
                                        _conn.Value.Table<Product>()
                                            .Delete(x => x.ProductId == modifiedProduct.ProductId);
                                        // Concat<object> joins the duplicate's containers with
                                        // this product's matched lists, which are of two container
                                        // types, so all of them can be deleted in one pass.
                                        InsertEditInPlaceOfMergedProducts(qualreadyExistingContainers.Concat<object>(alreadyExistingContainers)
                                            .Concat(qContainers).Concat(containers), editTempProduct, editTempContainer, product.FolderId);
                                        skipFirstStep = false;
                                        // Only the first duplicate with matching containers is
                                        // merged; later candidates are not scanned.
                                        break;
                                    }
                                }

                            }

                            // No duplicate with matching containers was found, so this product is
                            // replaced as if the vendor barcode had not changed.
                            if (skipFirstStep)
                            {

                                // With product creation disabled the existing product is removed
                                // and replaced; with it enabled the old row stays and the edit is
                                // inserted beside it.
                                if (!editTempProduct.ProductCreationEnabled)
                                {
                                    _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                                    deleteExistingTempProduct = true;
                                }

                                editTempProduct.FolderId = product.FolderId;
                                _conn.Value.Insert(editTempProduct);
                                // Read immediately after the insert so that the reinserted
                                // containers point to the new product.
                                lastRowId = this.GetLastRowId();
                                //Reinsert containers
                                if (qContainers.Count > 0)
                                {
                                    // The quarantine list is tried first; since only one list is
                                    // filled, the else branch handles the regular containers.
                                    foreach (var container in qContainers)
                                    {
                                        _conn.Value.Delete(container);
                                        var cont = editTempContainer;
                                        cont.ProductId = lastRowId;
                                        _conn.Value.Insert(cont);
                                    }
                                }
                                else if (containers.Count > 0)
                                {
                                    foreach (var container in containers)
                                    {
                                        _conn.Value.Delete(container);
                                        var cont = editTempContainer;
                                        cont.ProductId = lastRowId;
                                        _conn.Value.Insert(cont);
                                    }
                                }
                            }
                        }
                        else
                        {

                            // Vendor barcode unchanged, or unique barcodes on: the same
                            // replacement without any merge scan.
                            if (!editTempProduct.ProductCreationEnabled)
                            {
                                _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                                deleteExistingTempProduct = true;
                            }
                            editTempProduct.FolderId = product.FolderId;
                            _conn.Value.Insert(editTempProduct);
                            // Taken right after the insert so the reinserted containers get the id
                            // of the new product row.
                            lastRowId = this.GetLastRowId();
                            //Reinsert containers
                            if (qContainers.Count > 0)
                            {
                                // Each matched quarantine container is swapped for one edited
                                // container under the new product.
                                foreach (var container in qContainers)
                                {
                                    _conn.Value.Delete(container);
                                    var cont = editTempContainer;
                                    cont.ProductId = lastRowId;
                                    _conn.Value.Insert(cont);
                                }
                            }
                            else if (containers.Count > 0)
                            {
                                // Same swap for regular containers when no quarantine containers
                                // matched.
                                foreach (var container in containers)
                                {
                                    _conn.Value.Delete(container);
                                    var cont = editTempContainer;
                                    cont.ProductId = lastRowId;
                                    _conn.Value.Insert(cont);
                                }
                            }
                        }
                      

                       
                    }
                    else if (deleteExistingTempProduct)
                    {
                        // Example with product creation disabled: P1 has no match, P2 matches, P3
                        // has no match. P1 stays because the flag is not yet set, P2 is replaced,
                        // and P3 is deleted here.
                        if (!editTempProduct.ProductCreationEnabled)
                        {
                            _conn.Value.Table<Product>().Delete(x => x.ProductId == product.ProductId);
                        }
                    }
                }

                //handle quarentine products

                var qproducts = _conn.Value.Table<QuarantineProduct>()
                    .Where(t => t.ProductIdFromServer == productIdFromServer)
                    .ToList();
                // Plays the same role for the quarantine pass and is tracked apart from the
                // registered pass flag.
                bool deleteExistingTempRegulaProduct = false;

                // Quarantine products sharing the server id, handled like the registered ones but
                // against the quarantine product table.
                foreach (var product in qproducts)
                {
                    List<Container> containers = new List<Container>();
                    List<QuarantineContainer> qContainers = new List<QuarantineContainer>();

                    // When isRegMadeUnreg is set, this quarantine product's containers are looked
                    // up in the regular container table.
                    if (isRegMadeUnreg)
                    {
                        if (!ApplicationSettings.UseUniqueBarcodes)
                        {
                            containers = _conn.Value.Table<Container>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == editProductFolderId &&
                                            t.Barcode == initialBarcode).ToList();
                        }
                        else
                        {
                            containers = _conn.Value.Table<Container>()
                                .Where(t => t.Barcode == initialBarcode).ToList();
                        }
                    }
                    else
                    {
                        if (!ApplicationSettings.UseUniqueBarcodes)
                        {
                            qContainers = _conn.Value.Table<QuarantineContainer>()
                                .Where(t => t.ProductId == product.ProductId && t.FolderId == editProductFolderId &&
                                            t.Barcode == initialBarcode).ToList();
                        }
                        else
                        {
                            qContainers = _conn.Value.Table<QuarantineContainer>()
                                .Where(t => t.Barcode == initialBarcode).ToList();
                        }
                    }

                    // Nothing matched for this quarantine product: only the flag-driven cleanup
                    // below may apply.
                    if (qContainers.Count > 0 || containers.Count > 0)
                    {
                        if (hasVendorBarcodeChanged)
                        {
                            // Merge candidates are quarantine products in the original folder; the
                            // vendor barcode match picks the duplicate.
                            var alreadyExistingProduct = _conn.Value.Table<QuarantineProduct>()
                                .Where(t => t.FolderId == editProductFolderId).ToList();

                            bool skipFirstStep = true;

                            foreach (var modifiedProduct in alreadyExistingProduct)
                            {
                                if (string.Equals(modifiedProduct.VendorBarcode, editTempProduct.VendorBarcode))
                                {
                                    IEnumerable<QuarantineContainer> qualreadyExistingContainers = new List<QuarantineContainer>();
                                    IEnumerable<Container> alreadyExistingContainers = new List<Container>();
                                    // The duplicate's NonRegisteredContainer flag picks the
                                    // container table, as in the registered pass.
                                    if (modifiedProduct.NonRegisteredContainer)
                                    {
                                        qualreadyExistingContainers = _conn.Value.Table<QuarantineContainer>()
                                            .Where(t => t.ProductId == modifiedProduct.ProductId &&
                                                        t.FolderId == modifiedProduct.FolderId
                                                        && t.Barcode == initialBarcode);
                                    }
                                    else
                                    {
                                        alreadyExistingContainers = _conn.Value.Table<Container>()
                                            .Where(t => t.ProductId == modifiedProduct.ProductId &&
                                                        t.FolderId == modifiedProduct.FolderId
                                                        && t.Barcode == initialBarcode);
                                    }

                                    // Same merge as in the registered pass: both quarantine
                                    // products are dropped and the edit is inserted in their
                                    // place.
                                    if (qualreadyExistingContainers.Count() > 0 || alreadyExistingContainers.Count() > 0)
                                    {
                                        // The current and the duplicate quarantine products are
                                        // removed before the helper deletes the matched containers
                                        // and inserts the edit.
                                        _conn.Value.Table<QuarantineProduct>()
                                            .Delete(x => x.ProductId == product.ProductId);
                                        _conn.Value.Table<QuarantineProduct>()
                                            .Delete(x => x.ProductId == modifiedProduct.ProductId);
                                        InsertEditInPlaceOfMergedProducts(qualreadyExistingContainers.Concat<object>(alreadyExistingContainers)
                                            .Concat(qContainers).Concat(containers), editTempProduct, editTempContainer, product.FolderId);
                                        skipFirstStep = false;
                                        // Stops at the first merge, so the plain replacement below
                                        // is skipped.
                                        break;
                                    }
                                }

                            }

                            // No merge took place, so this quarantine product is replaced
                            // directly.
                            if (skipFirstStep)
                            {
                                // With product creation disabled the quarantine row is removed and
                                // the flag is set for later products in this pass.
                                if (!editTempProduct.ProductCreationEnabled)
                                {
                                    _conn.Value.Table<QuarantineProduct>().Delete(x => x.ProductId == product.ProductId);
                                    deleteExistingTempRegulaProduct = true;

                                }

                                // The edit takes this quarantine product's folder before it is
                                // inserted.
                                editTempProduct.FolderId = product.FolderId;

                                _conn.Value.Insert(editTempProduct);
                                // Read right after the insert so the containers below reference
                                // the new row.
                                lastRowId = GetLastRowId();
                                //Reinsert containers
                                if (qContainers.Count > 0)
                                {
                                    // Quarantine containers are swapped first; the regular list is
                                    // empty whenever this one is filled.
                                    foreach (var container in qContainers)
                                    {
                                        _conn.Value.Delete(container);
                                        var cont = editTempContainer;
                                        cont.ProductId = lastRowId;
                                        _conn.Value.Insert(cont);
                                    }
                                }
                                else if (containers.Count > 0)
                                {
                                    foreach (var container in containers)
                                    {
                                        _conn.Value.Delete(container);
                                        var cont = editTempContainer;
                                        cont.ProductId = lastRowId;
                                        _conn.Value.Insert(cont);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Vendor barcode unchanged: the quarantine product is replaced without
                            // a merge scan.
                            if (!editTempProduct.ProductCreationEnabled)
                            {
                                _conn.Value.Table<QuarantineProduct>().Delete(x => x.ProductId == product.ProductId);
                                deleteExistingTempRegulaProduct = true;
                            }

                            editTempProduct.FolderId = product.FolderId;

                            _conn.Value.Insert(editTempProduct);
                            // Taken right after the insert so the containers below point to the
                            // new row.
                            lastRowId = GetLastRowId();
                            //Reinsert containers
                            if (qContainers.Count > 0)
                            {
                                foreach (var container in qContainers)
                                {
                                    _conn.Value.Delete(container);
                                    var cont = editTempContainer;
                                    cont.ProductId = lastRowId;
                                    _conn.Value.Insert(cont);
                                }
                                // containers is always empty when qContainers was filled in this
                                // branch, so continue only ends work on this product early.
                                continue;
                            }
                            // Reached only when no quarantine containers matched.
                            if (containers.Count > 0)
                            {
                                foreach (var container in containers)
                                {
                                    _conn.Value.Delete(container);
                                    var cont = editTempContainer;
                                    cont.ProductId = lastRowId;
                                    _conn.Value.Insert(cont);
                                }
                            }
                        }
                    }
                    else if (deleteExistingTempRegulaProduct)
                    {
                        // Same cleanup as in the registered pass: once a quarantine product has
                        // been replaced with creation disabled, later ones without matches are
                        // deleted.
                        if (!editTempProduct.ProductCreationEnabled)
                        {
                            _conn.Value.Table<QuarantineProduct>().Delete(x => x.ProductId == product.ProductId);
                        }
                    }
                }

                // Writes the caller's folder back after both passes have overwritten it with each
                // product's folder.
                editTempProduct.FolderId = editProductFolderId;
            }
        }


        #endregion

        /// <summary>
        /// Deletes the matched containers of a product and the duplicate it is merged with, then
        /// inserts the edited product into the folder with the edited container under it.
        /// </summary>
        private void InsertEditInPlaceOfMergedProducts(IEnumerable<object> matchedContainers, TempProduct editTempProduct,
            TempContainer editTempContainer, int folderId)
        {
            // The container queries are read in full before the first delete runs.
            foreach (var container in matchedContainers.ToList())
            {
                // Each item is passed to Delete as object, which lets Container and
                // QuarantineContainer rows share one list.
                _conn.Value.Delete(container);
            }

            // The edit goes into the folder of the product being merged, not the caller's folder.
            editTempProduct.FolderId = folderId;
            _conn.Value.Insert(editTempProduct);
            // GetLastRowId is read right after the product insert so the container points to the
            // new product.
            editTempContainer.ProductId = GetLastRowId();
            // Only one edited container is inserted however many containers were deleted, unlike
            // the plain replacement, which inserts one per match.
            _conn.Value.Insert(editTempContainer);
        }
    }
}
