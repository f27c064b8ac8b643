/*
 * Offline SQLite storage for the catalogue, SDS and vendor documents, inventory items, barcode
 * links, ingredients, and the three container families (temporary, registered and quarantine) with
 * their products. Every method here takes the shared _locker before it touches the connection in
 * _conn.Value, so calls on one repository run one at a time. Reads are single LINQ or raw SQL
 * queries that return null or an empty list when nothing matches. Bulk saves either skip incoming
 * rows that match stored rows on chosen fields, or pass the work to insert helpers inside
 * RunInTransaction. Container lookups and updates branch on the runtime subtype of BaseContainer
 * to reach the right table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Documents;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Database.Schema.Bases;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {
        #region catalog

        /// <summary>
        /// Search by catalogue number or name
        /// </summary>
        /// <returns>List catalogue items</returns>
        /// <param name="expression">Expression.</param>
        /// <param name="searchField">search field in the document autocomplete entry: name or number</param>
        public List<CatalogueItemOffline> SearchCatalogueItemsInOfflineMode(string expression, string searchField)
        {
            lock (_locker)
            {
                // searchField decides which column gets the prefix match. Any value other than
                // "number" or "name", including null, falls through to the empty list at the end.
                switch (searchField)
                {
                    case "number":
                        // Example: expression "12" returns items whose CatalogueNumber begins with
                        // "12", such as "123", but not "012".
                        return _conn.Value.Table<CatalogueItemOffline>()
                           .Where(x => x.CatalogueNumber.StartsWith(expression))
                           .ToList();
                    case "name":
                        return _conn.Value.Table<CatalogueItemOffline>()
                            .Where(x => x.CatalogueName
                            .StartsWith(expression)).ToList();
                }
                return new List<CatalogueItemOffline>();
            }
        }

        public CatalogueItemOffline GetCatalogueItemByCatalogName(string name)
        {
            lock (_locker)
            {
                // When several items share the name, LastOrDefault walks every match and keeps the
                // last one the query yields. The result is null when none match.
                return _conn.Value.Table<CatalogueItemOffline>().Where(x => x.CatalogueName == name).LastOrDefault();
            }
        }

        #endregion

        public void SaveDocumentSdsFileName(DocumentTypeEnum type, long materialId, string name, VendorDocumentResponse vendorDocument)
        {
            lock (_locker)
            {
                // Rows with the same type, material and file name are removed first, so saving the
                // same file again leaves one row that carries the latest vendor fields. Rows for
                // the same material and type under another file name are kept.
                _conn.Value.Table<DocumentSdsOffline>()
                    .Where(x => x.DocumentType == (int)type && x.MaterialId == materialId && x.FileName == name)
                    .ToList()
                    .ForEach(x => _conn.Value.Delete(x));
                // vendorDocument may be null. In that case every vendor column is stored as null,
                // and only material, file name and type are set.
                _conn.Value.InsertOrReplace(new DocumentSdsOffline()
                {
                    MaterialId = materialId,
                    FileName = name,
                    DocumentType = (int)type,
                    VendorId = vendorDocument?.VendorId,
                    VendorName = vendorDocument?.VendorName,
                    CountryName = vendorDocument?.CountryName,
                    DocumentName = vendorDocument?.DocumentName,
                    DocumentNumber = vendorDocument?.DocumentNumber,
                    CasNo = vendorDocument?.CasNo
                });
            }
        }

        public string GetDocumentSdsFileName(DocumentTypeEnum type, long materialId)
        {
            lock (_locker)
            {
                // Matches on material and type only. When more than one file is stored for that
                // pair, the first row the query returns decides the name; the result is null when
                // none exists.
                var documentSdsOffline = _conn.Value.Table<DocumentSdsOffline>()
                    .FirstOrDefault(x => x.MaterialId == materialId && x.DocumentType == (int)type);
                return documentSdsOffline?.FileName;
            }
        }

        public void ClearAllProductsAndContainers(int code)
        {
            lock (_locker)
            {
                // code selects one family: 0 clears the temporary tables, 1 the registered ones
                // and 2 the quarantine ones. Any other value deletes nothing. In each family the
                // containers are cleared before the products.
                if (code == 0)
                {
                    _conn.Value.DeleteAll<TempContainer>();
                    _conn.Value.DeleteAll<TempProduct>();
                }

                if (code == 1)
                {
                    _conn.Value.DeleteAll<Container>();
                    _conn.Value.DeleteAll<Product>();
                }
                if (code == 2)
                {
                    _conn.Value.DeleteAll<QuarantineContainer>();
                    _conn.Value.DeleteAll<QuarantineProduct>();
                }
            }
        }


        public InventoryItemModel GetInventoryItemById(int inventoryItemId)
        {
            lock (_locker)
            {
                // Returns the item with this Id, or null when there is none.
                return _conn.Value.Table<InventoryItemModel>().FirstOrDefault(x => x.Id == inventoryItemId);
            }
        }

        public InventoryItemModel GetInventoryItemByBarcode(string barcode)
        {
            lock (_locker)
            {
                // If several items share the barcode, the first row the query returns is used;
                // null when none match.
                return _conn.Value.Table<InventoryItemModel>().FirstOrDefault(x => x.Barcode == barcode);
            }
        }

        public InventoryItemModel GetInventoryItemByBarcode(string cwBarcode, string vendorBarcode, int folderId)
        {
            lock (_locker)
            {
                // All three values (CW barcode, vendor barcode and folder) must match exactly;
                // otherwise the result is null.
                return _conn.Value.Table<InventoryItemModel>().FirstOrDefault(x => x.CwBarcode == cwBarcode && x.VendorBarcode == vendorBarcode && x.FolderId == folderId);
            }
        }

        public void UpdateInventoryItemAndContainer(InventoryItemModel inventoryItemModel, BaseContainer container)
        {
            lock (_locker)
            {
                // Each subtype lives in its own table, so the cast selects the Update call for
                // that table. A null container or another subtype skips this step, and only the
                // inventory item is written.
                if (container is Container)
                {
                    _conn.Value.Update((Container)container);
                }
                if (container is QuarantineContainer)
                {
                    _conn.Value.Update((QuarantineContainer)container);
                }
                if (container is TempContainer)
                {
                    _conn.Value.Update((TempContainer)container);
                }

                // The container update and the item update are separate statements with no
                // transaction here. If the item update throws, the container change stays written.
                _conn.Value.Update(inventoryItemModel);
            }
        }

        public void SaveNewBarcodeOutsider(ContainersToBeUpdated barcode)
        {
            lock (_locker)
            {
                // Rows stored here are found again in two ways:
                // GetAllBarcodesOutsidersByKeyBarcode matches their LinkedBarcode, and
                // RemoveBarcodeOutsiderByBarcode matches their own Barcode.
                _conn.Value.Insert(barcode);
            }
        }

        public void RemoveBarcodeOutsiderByBarcode(string barcode)
        {
            lock (_locker)
            {
                // Deletes every row whose Barcode matches, not just the first. No match deletes
                // nothing.
                _conn.Value.Table<ContainersToBeUpdated>()
                    .Delete(x => x.Barcode == barcode);
            }
        }

        public List<ContainersToBeUpdated> GetAllBarcodesOutsidersByKeyBarcode(string barcode)
        {
            lock (_locker)
            {
                // Looks rows up by LinkedBarcode and returns an empty list when no row links to
                // this barcode.
                return _conn.Value.Table<ContainersToBeUpdated>().Where(x => x.LinkedBarcode == barcode).ToList();
            }
        }

        public void UpdateProductIdOfExistingContainerAndSwapTypes(string barcode, long newProductId, bool isUnreg,
            int folderId)
        {
            lock (_locker)
            {
                // isUnreg sends the work to the quarantine helper, otherwise to the registered
                // one. Each helper runs inside RunInTransaction, which rolls its writes back and
                // rethrows if the helper throws.
                if (isUnreg)
                    _conn.Value.RunInTransaction(() =>
                    {
                        UpdateProductIdOfExistingQuarantineContainer(barcode, newProductId, folderId);
                    });
                else
                    _conn.Value.RunInTransaction(() => { UpdateProductIdOfExistingContainer(barcode, newProductId, folderId); });
            }
        }

        public void UpdateProductIdOfExistingContainer(string barcode, long newProductId, bool isUnreg, int folderId, bool isTypesShouldBeSwapped)
        {
            lock (_locker)
            {
                // Without swapping, this behaves like
                // UpdateProductIdOfExistingContainerAndSwapTypes: isUnreg picks the quarantine
                // helper, otherwise the registered one.
                if (!isTypesShouldBeSwapped)
                {
                    if (isUnreg)
                        _conn.Value.RunInTransaction(() =>
                        {
                            UpdateProductIdOfExistingQuarantineContainer(barcode, newProductId, folderId);
                        });
                    else
                        _conn.Value.RunInTransaction(() => { UpdateProductIdOfExistingContainer(barcode, newProductId, folderId); });
                }
                else
                {
                    // With swapping, isUnreg picks between the two swap helpers, and each one runs
                    // in its own transaction.
                    if (isUnreg)
                        _conn.Value.RunInTransaction(() =>
                        {
                            UpdateProductIdOfExistingContainerAndSwapType(barcode, newProductId, folderId);
                        });
                    else
                        _conn.Value.RunInTransaction(() =>
                        {
                            UpdateProductIdOfExistingQuarantineContainerAndSwapType(barcode, newProductId, folderId);
                        });
                }
            }
        }

        public void SaveServerProductsWithContainers(IDictionary<Product, List<Container>> dataDictionary, bool needClear)
        {
            lock (_locker)
            {
                // The whole dictionary is written through InsertAllProductsAndContainers in one
                // transaction, so an exception leaves the tables as they were. needClear is passed
                // straight through.
                _conn.Value.RunInTransaction(() => InsertAllProductsAndContainers(dataDictionary, needClear));
            }
        }

        public void SaveServerQuarantineProductsWithContainers(IDictionary<QuarantineProduct, List<QuarantineContainer>> dataDictionary, bool needClear)
        {
            lock (_locker)
            {
                // Same pattern as the registered save, applied to quarantine products and
                // containers.
                _conn.Value.RunInTransaction(() => InsertAllQuarantineProductsAndContainers(dataDictionary, needClear));
            }
        }

        public void SaveInitData(InitDataSchema initData)
        {
            lock (_locker)
            {
                // All nine saves share one transaction. If any of them throws, every earlier step
                // in this block is rolled back and the exception reaches the caller.
                _conn.Value.RunInTransaction(() =>
                    {
                        SaveOwnersAction(initData.Owners);
                        SaveAllOwnersByFolderAction(initData.OwnersByFolder);
                        SaveCountriesAction(initData.Countries);
                        SaveFoldersAction(initData.Folders);
                        // Both container sets are inserted with clear set to true;
                        // SaveAllContainers makes the same pair of calls on its own.
                        InsertAllProductsAndContainers(initData.RegistredContainers, true);
                        InsertAllQuarantineProductsAndContainers(initData.UnregistredContainers, true);
                        SaveProductCatalogueAction(initData.Catalogue);
                        SaveNuclidesAction(initData.Nuclides);
                        SaveHCodesAction(initData.HCodes);
                    }
                );
            }
        }

        public void SaveAllContainers(InitDataSchema initData)
        {
            lock (_locker)
            {
                _conn.Value.RunInTransaction(() =>
                {
                    // Reloads only the registered and unregistered containers from initData.
                    // Owners, folders, catalogue, nuclides and H codes are left untouched.
                    InsertAllProductsAndContainers(initData.RegistredContainers, true);
                    InsertAllQuarantineProductsAndContainers(initData.UnregistredContainers, true);
                });
            }
        }

        public List<NuclideDataModelScheme> GetNuclides()
        {
            lock (_locker)
            {
                return _conn.Value.Table<NuclideDataModelScheme>().ToList();
            }
        }

        public List<DocumentSdsOffline> GetVendorsDocuments(SearchDocumentsRequest request)
        {
            lock (_locker)
            {
                // Only the first non-empty criterion is used, in the order name, number, CAS
                // number. With all three empty, every stored document is returned.
                if (!string.IsNullOrEmpty(request.DocumentName))
                {
                    // The name is bound as a parameter and matched anywhere in DocumentName,
                    // through LIKE with % on both sides. Example: "acid" matches "Boric acid
                    // solution". Only this branch also limits the rows to DocumentType 0.
                    return _conn.Value.Query<DocumentSdsOffline>("select * from DocumentSdsOfflineTable where DocumentType == 0 AND DocumentName like ?;", "%" + request.DocumentName + "%").ToList();
                }
                if (!string.IsNullOrEmpty(request.DocumentNo))
                {
                    // Number and CAS searches test for exact equality and keep every document
                    // type.
                    return _conn.Value.Table<DocumentSdsOffline>().Where(x =>  x.DocumentNumber == request.DocumentNo).ToList();
                }
                if (!string.IsNullOrEmpty(request.CASNo))
                {
                    return _conn.Value.Table<DocumentSdsOffline>().Where(x => x.CasNo == request.CASNo).ToList();
                }
                return _conn.Value.Table<DocumentSdsOffline>().ToList();
            }
        }

        public void InsertOrUpdateVendorAutocompleteItems(List<VendorAutoCompleteOffline> vendors)
        {
            lock (_locker)
            {
                // Every stored vendor is read once, and each incoming vendor is checked against
                // that snapshot. A vendor whose VendorId, VendorName and Address all equal a
                // stored row is skipped.
                var existedVendors = _conn.Value.Table<VendorAutoCompleteOffline>().ToList();
                var vendorsToSave = new List<VendorAutoCompleteOffline>();
                foreach (var vendor in vendors)
                {
                    if (existedVendors.FirstOrDefault(x =>
                        x.VendorId == vendor.VendorId &&
                        x.VendorName == vendor.VendorName &&
                        x.Address == vendor.Address) == null)
                    {
                        // Incoming entries are not compared with each other, so two equal new
                        // vendors in one call are both queued.
                        vendorsToSave.Add(vendor);
                    }
                }
                // No stored row is changed; only new rows are inserted, and the true argument runs
                // the batch in one transaction. An empty list inserts nothing.
                _conn.Value.InsertAll(vendorsToSave, true);
            }
        }

        public List<VendorAutoCompleteOffline> GetVendorAutocompleteItems(string vendorExpression)
        {
            lock (_locker)
            {
                // Prefix match on VendorName: "ab" becomes the pattern "ab%". So "Abcd Supply"
                // matches under SQLite's default ASCII case-insensitive LIKE, but "Lab ab" does
                // not.
                return _conn.Value.Query<VendorAutoCompleteOffline>("select * from VendorAutoCompleteOfflineTable where VendorName like ?;", vendorExpression + "%").ToList();
            }
        }

        public void SaveDocumentSearchResult(List<DocumentSearchOffline> documents)
        {
            lock (_locker)
            {
                // Deduplicates in the same way as the vendor save. Here an incoming document
                // counts as stored only when all seven fields, including IsFullSearch, match an
                // existing row.
                var existedDocuments = _conn.Value.Table<DocumentSearchOffline>().ToList();
                var documentsForSave = new List<DocumentSearchOffline>();
                foreach (var doc in documents)
                {
                    if (existedDocuments.FirstOrDefault(x =>
                            x.MaterialId == doc.MaterialId
                            && x.DocumentName == doc.DocumentName
                            && x.DocumentNumber == doc.DocumentNumber
                            && x.CasNo == doc.CasNo
                            && x.VendorId == doc.VendorId
                            && x.VendorName == doc.VendorName
                            && x.IsFullSearch == doc.IsFullSearch) == null)
                    {
                        documentsForSave.Add(doc);
                    }
                }
                _conn.Value.InsertAll(documentsForSave, true);
            }
        }

        public List<DocumentSearchOffline> GetDocumentSearchOffline(SearchDocumentsRequest request)
        {
            lock (_locker)
            {
                if (!string.IsNullOrEmpty(request.DocumentName))
                {
                    // The flag is written into the SQL text as 0 or 1, the integer form the SQLite
                    // column holds. The name itself stays a bound parameter.
                    int isFullSearch = request.IsFull ? 1 : 0;
                    return _conn.Value
                        .Query<DocumentSearchOffline>($"select * from DocumentSearchOfflineTable where IsFullSearch == {isFullSearch} AND DocumentName like ?;", "%" + request.DocumentName + "%")
                        .ToList();
                }
                if (!string.IsNullOrEmpty(request.DocumentNo))
                {
                    // Number and CAS searches also keep only rows saved with the same IsFullSearch
                    // value as the request.
                    return _conn.Value.Table<DocumentSearchOffline>().Where(x =>
                        x.DocumentNumber == request.DocumentNo && x.IsFullSearch == request.IsFull).ToList();
                }
                if (!string.IsNullOrEmpty(request.CASNo))
                {
                    return _conn.Value.Table<DocumentSearchOffline>().Where(x =>
                        x.CasNo == request.CASNo && x.IsFullSearch == request.IsFull).ToList();
                }
                // With no criterion, all rows are returned regardless of IsFullSearch.
                return _conn.Value.Table<DocumentSearchOffline>().ToList();
            }
        }

        public List<Hcode> GetHCodes()
        {
            lock (_locker)
            {
                return _conn.Value.Table<Hcode>().ToList();
            }
        }

        public void AddOrUpdateIngredients(List<UgdIngredientOffline> ugdIngredients)
        {
            lock (_locker)
            {
                // An incoming ingredient counts as already stored when MaterialId, CasNumber and
                // CwNumber all match a stored row; names are not compared. Only new rows are
                // inserted, in one transaction.
                var existedIngredients = _conn.Value.Table<UgdIngredientOffline>().ToList();
                var ingredientForSave = new List<UgdIngredientOffline>();
                foreach (var ingredient in ugdIngredients)
                {
                    if (existedIngredients.FirstOrDefault(x =>
                            x.MaterialId == ingredient.MaterialId
                            && x.CasNumber == ingredient.CasNumber
                            && x.CwNumber == ingredient.CwNumber) == null)
                    {
                        ingredientForSave.Add(ingredient);
                    }
                }
                _conn.Value.InsertAll(ingredientForSave, true);
            }
        }

        public List<UgdIngredientOffline> GetUgdIngredientsByNameOffline(string ingredientNameExpression)
        {
            lock (_locker)
            {
                // Prefix match on Name: "eth" finds every ingredient whose name starts with "eth".
                return _conn.Value.Query<UgdIngredientOffline>("select * from UgdIngredientOfflineTable where Name like ?;", ingredientNameExpression + "%").ToList();
            }
        }

        public BaseContainer GetBaseContainerByBarcode(string barcode)
        {
            lock (_locker)
            {
                // The tables are searched in a fixed order: temporary, then registered, then
                // quarantine. If a barcode exists in several of them, the temporary row wins; the
                // result is null when it is in none.
                var temp = _conn.Value.Table<TempContainer>().FirstOrDefault(t => t.Barcode == barcode);
                if (temp != null)
                    return temp;

                var reg = _conn.Value.Table<Container>().FirstOrDefault(t => t.Barcode == barcode);
                if (reg != null)
                    return reg;

                var unReg = _conn.Value.Table<QuarantineContainer>().FirstOrDefault(t => t.Barcode == barcode);
                if (unReg != null)
                    return unReg;
                return null;
            }
        }

        public void UpdateContainer(BaseContainer baseContainer)
        {

            lock (_locker)
            {
                // The first successful cast decides the table and returns at once. A null argument
                // or any other subtype updates nothing.
                var container = baseContainer as Container;
                if (container != null)
                {
                    _conn.Value.Update(container);
                    return;
                }
                var quarantineContainer = baseContainer as QuarantineContainer;
                if (quarantineContainer != null)
                {
                    _conn.Value.Update(quarantineContainer);
                    return;
                }
                var tempContainer = baseContainer as TempContainer;
                if (tempContainer != null)
                {
                    _conn.Value.Update(tempContainer);
                }
            }
        }

        public Product GetProductByVendorBarcode(string barcode,int folderId)
        {
            lock (_locker)
            {
                // Vendor barcodes are scoped by folder, so the same barcode stored under another
                // folderId does not match. The result is null when nothing matches.
                return _conn.Value.Table<Product>().FirstOrDefault(t => t.VendorBarcode == barcode && t.FolderId == folderId);
            }
        }

        public QuarantineProduct GetQuarantineProductByVendorBarcode(string barcode, int folderId)
        {
            lock (_locker)
            {
                // Same folder-scoped vendor barcode lookup, applied to the quarantine product
                // table.
                return _conn.Value.Table<QuarantineProduct>().FirstOrDefault(t => t.VendorBarcode == barcode && t.FolderId == folderId);
            }
        }

        public TempProduct GetTempProductByVendorBarcode(string barcode, int folderId)
        {
            lock (_locker)
            {
                // Same folder-scoped vendor barcode lookup, applied to the temporary product
                // table.
                return _conn.Value.Table<TempProduct>().FirstOrDefault(t => t.VendorBarcode == barcode && t.FolderId == folderId);
            }
        }
    }
}
