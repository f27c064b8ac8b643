using Obmevan.SMA.Database.Interfaces;
using Obmevan.SMA.Database.Migrations;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using SQLite;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Ugd;
using AppContext = Obmevan.SMA.Database.Schema.AppContext;
using Obmevan.SMA.Database.Extensions;

namespace Obmevan.SMA.Database
{
    public partial class DataRepository
    {
        /// <summary>
        /// Lazy defers opening the connection until the first .Value access. Its default mode is
        /// thread-safe, so this repository makes only one connection, and every method shares it.
        /// </summary>
        private readonly Lazy<SQLiteConnection> _conn;
        /// <summary>
        /// Resolved through Xamarin.Forms DependencyService as the instance is built, before the
        /// constructor body runs. This supplies both the connection and the existence check used by
        /// CreateDatabaseIfNotExist.
        /// </summary>
        private readonly ISQLite _database = DependencyService.Get<ISQLite>();
        /// <summary>
        /// The create methods write this number to user_version, and UpdateDatabase uses it as the
        /// migration target. Because it is const, its value is copied into other assemblies that
        /// read it, so they must be rebuilt when it changes.
        /// </summary>
        public const int CURRENT_DATABASE_VERSION = 17;
        /// <summary>
        /// Serialises the data methods on the shared connection.
        /// </summary>
        private readonly object _locker = new object();

        public DataRepository()
        {
            // The factory runs only on first access, so constructing a repository does not open
            // the database.
            _conn = new Lazy<SQLiteConnection>(() => _database.GetConnection());
        }

        /// <summary>
        /// Drops the 23 tables that RecreateDatabase creates, without taking _locker and without
        /// resetting user_version. Follow it with RecreateDatabase before any data method is used.
        /// </summary>
        public void EliminateDatabase()
        {
            _conn.Value.DropTable<AppContext>();
            _conn.Value.DropTable<NodeModel>();
            _conn.Value.DropTable<Product>();
            _conn.Value.DropTable<Container>();
            _conn.Value.DropTable<Owners>();
            _conn.Value.DropTable<AllOwnersByFolder>();
            _conn.Value.DropTable<TempProduct>();
            _conn.Value.DropTable<TempContainer>();
            _conn.Value.DropTable<CountryModel>();
            _conn.Value.DropTable<DeletedBarcodes>();
            _conn.Value.DropTable<InventoryItemModel>();
            _conn.Value.DropTable<QuarantineContainer>();
            _conn.Value.DropTable<QuarantineProduct>();
            _conn.Value.DropTable<CatalogueItemOffline>();
            _conn.Value.DropTable<DocumentSdsOffline>();
            _conn.Value.DropTable<VendorAutoCompleteOffline>();
            _conn.Value.DropTable<NuclideDataModelScheme>();
            _conn.Value.DropTable<DocumentSearchOffline>();
            _conn.Value.DropTable<Hcode>();
            _conn.Value.DropTable<UgdIngredientOffline>();
            _conn.Value.DropTable<ContainerPhoto>();
            _conn.Value.DropTable<RemovedContainerPhoto>();
            _conn.Value.DropTable<ContainersToBeUpdated>();
        }
                
        /// <summary>
        /// Creates the same 23 tables and stamps the current version, but inserts no AppContext
        /// row, so GetAppContext throws until a row is added.
        /// </summary>
        public void RecreateDatabase()
        {
            _conn.Value.CreateTable<AppContext>();
            _conn.Value.CreateTable<NodeModel>();
            _conn.Value.CreateTable<Product>();
            _conn.Value.CreateTable<Container>();
            _conn.Value.CreateTable<Owners>();
            _conn.Value.CreateTable<AllOwnersByFolder>();
            _conn.Value.CreateTable<TempProduct>();
            _conn.Value.CreateTable<TempContainer>();
            _conn.Value.CreateTable<CountryModel>();
            _conn.Value.CreateTable<DeletedBarcodes>();
            _conn.Value.CreateTable<InventoryItemModel>();
            _conn.Value.CreateTable<QuarantineContainer>();
            _conn.Value.CreateTable<QuarantineProduct>();
            _conn.Value.CreateTable<CatalogueItemOffline>();
            _conn.Value.CreateTable<DocumentSdsOffline>();
            _conn.Value.CreateTable<VendorAutoCompleteOffline>();
            _conn.Value.CreateTable<NuclideDataModelScheme>();
            _conn.Value.CreateTable<DocumentSearchOffline>();
            _conn.Value.CreateTable<Hcode>();
            _conn.Value.CreateTable<UgdIngredientOffline>();
            _conn.Value.CreateTable<ContainerPhoto>();
            _conn.Value.CreateTable<RemovedContainerPhoto>();
            _conn.Value.CreateTable<ContainersToBeUpdated>();
            // Reached only after every CreateTable call has succeeded; an exception earlier leaves
            // user_version unchanged.
            SetDatabaseVersion(CURRENT_DATABASE_VERSION);
        }

        /// <summary>
        /// Does nothing when the platform reports that the database exists. Otherwise it builds the
        /// full schema, seeds the single AppContext row and stamps the version. An existing
        /// database is brought forward through UpdateDatabase instead.
        /// </summary>
        public void CreateDatabaseIfNotExist()
        {
            if (!_database.CheckDatabaseExistance())
            {
                _conn.Value.CreateTable<AppContext>();
                // Default row: mode 0, with no folder or owner selected (empty names, ids 0). It
                // is only built here and is inserted once every table exists.
                var appCon = new AppContext
                {
                    ModeId = 0,
                    SelectedLatestFolder = string.Empty,
                    SelectedLatestOwner = string.Empty,
                    SelectedLatestFolderId = 0,
                    SelectedLatestOwnerId = 0
                };
                _conn.Value.CreateTable<NodeModel>();
                _conn.Value.CreateTable<Product>();
                _conn.Value.CreateTable<Container>();
                _conn.Value.CreateTable<Owners>();
                _conn.Value.CreateTable<AllOwnersByFolder>();
                _conn.Value.CreateTable<TempProduct>();
                _conn.Value.CreateTable<TempContainer>();
                _conn.Value.CreateTable<CountryModel>();
                _conn.Value.CreateTable<DeletedBarcodes>();
                _conn.Value.CreateTable<InventoryItemModel>();
                _conn.Value.CreateTable<QuarantineContainer>();
                _conn.Value.CreateTable<QuarantineProduct>();
                _conn.Value.CreateTable<CatalogueItemOffline>();
                _conn.Value.CreateTable<DocumentSdsOffline>();
                _conn.Value.CreateTable<VendorAutoCompleteOffline>();
                _conn.Value.CreateTable<NuclideDataModelScheme>();
                _conn.Value.CreateTable<DocumentSearchOffline>();
                _conn.Value.CreateTable<Hcode>();
                _conn.Value.CreateTable<UgdIngredientOffline>();
                _conn.Value.CreateTable<ContainerPhoto>();
                _conn.Value.CreateTable<RemovedContainerPhoto>();
                _conn.Value.CreateTable<ContainersToBeUpdated>();
                // This is the row that GetAppContext reads and UpdateValue rewrites.
                _conn.Value.Insert(appCon);
                SetDatabaseVersion(CURRENT_DATABASE_VERSION);
            }
        }

        /// <summary>
        /// Empties the data tables but keeps the schema. It leaves AppContext, DeletedBarcodes,
        /// InventoryItemModel, the offline document, vendor and ingredient tables, and both photo
        /// tables untouched. The raw DELETE statements use literal table names that must match the
        /// names mapped for those types; DeleteAll&lt;T&gt; takes the name from the mapping.
        /// </summary>
        public void ClearDataBase()
        {
            _conn.Value.Execute("DELETE FROM OwnersTable");
            _conn.Value.Execute("DELETE FROM OwnersByFolderTable");
            _conn.Value.Execute("DELETE FROM CountryModelTable");
            _conn.Value.Execute("DELETE FROM NodeTable");
            _conn.Value.Execute("DELETE FROM CatalogueItemOfflineTable");
            _conn.Value.Execute("DELETE FROM NuclideDataModelTable");
            _conn.Value.Execute("DELETE FROM HcodeTable");
            _conn.Value.DeleteAll<Product>();
            _conn.Value.DeleteAll<Container>();
            _conn.Value.DeleteAll<TempContainer>();
            _conn.Value.DeleteAll<TempProduct>();
            _conn.Value.DeleteAll<QuarantineProduct>();
            _conn.Value.DeleteAll<QuarantineContainer>();
            _conn.Value.DeleteAll<ContainersToBeUpdated>();
        }

        public int GetDatabaseVerison()
        {
            // Reads the user_version value from the SQLite file header; a freshly created file
            // reads 0.
            return _conn.Value.ExecuteScalar<int>("pragma user_version");
        }

        public void SetDatabaseVersion(int dbVersion)
        {
            // The number is put into the SQL text directly. Because dbVersion is an int, only
            // digits and an optional minus sign can reach the statement.
            _conn.Value.Execute($"pragma user_version = {dbVersion}");
        }

        /// <summary>
        /// current is read from the file and target is CURRENT_DATABASE_VERSION; MigrationScripts
        /// chooses the scripts between them. Only when ExecuteScriptsInTransaction returns true is
        /// user_version rewritten, and it is set to the dbVersion argument. Example: stored 15,
        /// constant 17, UpdateDatabase(17) selects the scripts for 15 to 17 and, on success, stores
        /// 17.
        /// </summary>
        public void UpdateDatabase(int dbVersion)
        {
            var current = GetDatabaseVerison();
            var target = CURRENT_DATABASE_VERSION;
            var migrationScripts = new MigrationScripts(dbVersion, _conn.Value);

            if (ExecuteScriptsInTransaction(migrationScripts.GetRequiredScripts(current, target)))
            {
                SetDatabaseVersion(dbVersion);
            }
        }

        public AppContext GetAppContext()
        {
            lock (_locker)
            {
                // First throws when the table is empty, so this depends on
                // CreateDatabaseIfNotExist having seeded the row.
                return _conn.Value.Table<AppContext>().First();
            }
        }

        public NodeModel GetFolderById(int id)
        {
            lock (_locker)
            {
                // Returns null when no folder has this id.
                return _conn.Value.Table<NodeModel>().FirstOrDefault(t => t.Id == id);
            }
        }

        public List<NodeModel> GetFolders()
        {
            lock (_locker)
            {
                // ToList runs the query while the lock is still held; a deferred query returned
                // from here would run after the lock is released.
                return _conn.Value.Table<NodeModel>().ToList();
            }
        }

        public void UpdateContainer(Container container)
        {
            lock (_locker)
            {
                // sqlite-net matches the row by the type's primary key. The count of changed rows
                // is discarded, so an object whose key is not stored changes nothing and raises no
                // error.
                _conn.Value.Update(container);
            }
        }

        public void UpdateTempContainer(TempContainer container)
        {
            lock (_locker)
            {
                _conn.Value.Update(container);
            }
        }

        public void UpdateProduct(Product product)
        {
            lock (_locker)
            {
                _conn.Value.Update(product);
            }
        }

        public void UpdateQuarantineProduct(QuarantineProduct product)
        {
            lock (_locker)
            {
                _conn.Value.Update(product);
            }
        }

        public void UpdateQuarantineProducts(List<QuarantineProduct> products)
        {
            lock (_locker)
            {
                // Updates existing rows by primary key in a single call for the whole list; it
                // adds no new rows.
                _conn.Value.UpdateAll(products);
            }
        }

        public void UpdateTempProduct(TempProduct product)
        {
            lock (_locker)
            {
                _conn.Value.Update(product);
            }
        }

        /// <summary>
        /// Writes one column of AppContext, with the value bound as a parameter. The statement has
        /// no WHERE clause, so it changes every AppContext row, which is normally the single seeded
        /// one. Example: UpdateValue&lt;int&gt;("ModeId", 1) sets ModeId to 1 and leaves the other
        /// columns as they were.
        /// </summary>
        public void UpdateValue<T>(string columnName, object value)
        {
            lock (_locker)
            {
                // The name is checked against the AppContext mapping, so only a mapped column name
                // is ever placed in the SQL text. A null or unknown name throws ArgumentException
                // before any SQL runs.
                var column = columnName == null ? null : _conn.Value.GetMapping<AppContext>().FindColumn(columnName);
                if (column == null)
                    throw new ArgumentException("Unknown column: " + columnName, nameof(columnName));
                // The cast (T)value throws InvalidCastException when value is not a T; for
                // example, a boxed long passed with T as int fails here.
                _conn.Value.Execute("UPDATE AppContext SET \"" + column.Name + "\" = ?", (T)value);
            }
        }

        /// <summary>
        /// When needClearTables is true, Product, Container, TempProduct and TempContainer are all
        /// emptied first. Container and temporary rows removed this way must be saved again
        /// separately. When it is false, the products are written over the existing rows.
        /// </summary>
        public void SaveProducts(IEnumerable<Product> products, bool needClearTables)
        {
            lock (_locker)
            {
                if (needClearTables)
                {
                    _conn.Value.Execute("DELETE FROM ProductTable");
                    _conn.Value.Execute("DELETE FROM ContainerTable");
                    _conn.Value.Execute("DELETE FROM TempProductTable");
                    _conn.Value.Execute("DELETE FROM TempContainerTable");
                }
                // Runs after the clearing, so the clearing never removes the incoming rows.
                _conn.Value.InsertOrReplaceAll(products);
            }
        }

        /// <summary>
        /// Same pattern as SaveProducts, but it clears only the two quarantine tables.
        /// </summary>
        public void SaveQuarantineProducts(IEnumerable<QuarantineProduct> products, bool needClearTables)
        {
            lock (_locker)
            {
                if (needClearTables)
                {
                    _conn.Value.Execute("DELETE FROM QuarantineProductTable");
                    _conn.Value.Execute("DELETE FROM QuarantineContainerTable");
                }
                _conn.Value.InsertOrReplaceAll(products);
            }
        }

        /// <summary>
        /// Replaces the whole table, so the list becomes its entire contents; an empty list leaves
        /// the table empty.
        /// </summary>
        public void SaveDeletedBarcodes(List<DeletedBarcodes> barcodes)
        {
            lock (_locker)
            {
                // The literal name DeletedBarcodes must match the table name mapped for the
                // DeletedBarcodes type.
                _conn.Value.Execute("Delete from DeletedBarcodes");
                _conn.Value.InsertOrReplaceAll(barcodes);
            }
        }

        public List<QuarantineContainer> GetAllQuarantineContainers()
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineContainer>().ToList();
            }
        }

        public List<QuarantineContainer> GetAllQuarantineContainersByProductId(long productId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<QuarantineContainer>().Where(x => x.ProductId == productId).ToList();
            }
        }
        
        public List<TempContainer> GetAllTempContainersByProductId(long productId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<TempContainer>().Where(x => x.ProductId == productId).ToList();
            }
        }

        /// <summary>
        /// Returns one entry per matching temporary product, keeping duplicates; a null ProductId
        /// shows as 0. When nothing matches, the list is empty.
        /// </summary>
        public List<long> GetTempProductIdsByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                var vendorProductIds = new List<long>();
                // ToList materialises the rows inside the lock before the loop reads them.
                foreach (var tempProduct in _conn.Value.Table<TempProduct>().Where(t => t.VendorBarcode == barcode).ToList())
                {
                    vendorProductIds.Add(tempProduct.ProductId.GetValueOrDefault());
                }
                return vendorProductIds;
            }
        }

        public List<DeletedBarcodes> GetDeletedBarcodes()
        {
            lock (_locker)
            {
                return _conn.Value.Table<DeletedBarcodes>().ToList();
            }
        }
        
        /// <summary>
        /// The lock is held for the whole of the delegated write.
        /// </summary>
        public void SaveFolders(List<NodeModel> nodeList)
        {
            lock (_locker)
            {
                SaveFoldersAction(nodeList);
            }
        }

        /// <summary>
        /// Returns direct children only. Example: id 5 yields the rows whose ParentId is 5, not the
        /// children of those rows.
        /// </summary>
        public List<NodeModel> GetFolderContent(int id)
        {
            lock (_locker)
            {
                return _conn.Value.Table<NodeModel>().Where(t => t.ParentId == id).ToList();
            }
        }

        public QuarantineProduct GetQuarantineProductByBarcode(string barcode)
        {
            lock (_locker)
            {
                try
                {
                    // FirstOrDefault returns null for an unknown barcode, and callers then get a
                    // null result; other exceptions are logged and rethrown.
                    var quarantineContainer = _conn.Value.Table<QuarantineContainer>().FirstOrDefault(t => t.Barcode == barcode);
                    // When several quarantine containers share a barcode, the first row SQLite
                    // returns decides the product.
                    if (quarantineContainer == null)
                        return null;
                    var productId = quarantineContainer.ProductId;
                    return _conn.Value.Table<QuarantineProduct>().FirstOrDefault(t => t.ProductId == productId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same two-step lookup as the quarantine version, over the Container and Product tables.
        /// </summary>
        public Product GetProductByBarcode(string barcode)
        {
            lock (_locker)
            {
                try
                {
                    // As with the quarantine lookup, a barcode with no Container row returns
                    // null. A known barcode whose product row is missing also returns null.
                    var container = _conn.Value.Table<Container>().FirstOrDefault(t => t.Barcode == barcode);
                    if (container == null)
                        return null;
                    var productId = container.ProductId;
                    return _conn.Value.Table<Product>().FirstOrDefault(t => t.ProductId == productId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// The lock covers the whole of the delegated write.
        /// </summary>
        public void SaveOwners(List<Owners> ownersList)
        {
            lock (_locker)
            {
                SaveOwnersAction(ownersList);
            }
        }

        /// <summary>
        /// The lock covers the whole of the delegated write.
        /// </summary>
        public void SaveCountries(List<CountryModel> countriesList)
        {
            lock (_locker)
            {
                SaveCountriesAction(countriesList);
            }
        }

        public List<Owners> GetAllOwners()
        {
            lock (_locker)
            {
                return _conn.Value.Table<Owners>().ToList();
            }
        }

        public AllOwnersByFolder GetAllOwnersByFolderId(int folderId)
        {
            lock (_locker)
            {
                // Returns only the first row for the folder, or null when there is none.
                return _conn.Value.Table<AllOwnersByFolder>().FirstOrDefault(x=>x.FolderId==folderId);
            }
        }

        public List<CountryModel> GetAllCountries()
        {
            lock (_locker)
            {
                return _conn.Value.Table<CountryModel>().ToList();
            }
        }

        /// <summary>
        /// Returns the row id SQLite assigned. last_insert_rowid reports the latest insert on this
        /// connection, and the lock stops another locked insert from running between the two
        /// statements. ExecuteScalar&lt;int&gt; reads the result as an int.
        /// </summary>
        public int SaveProduct(Product product)
        {
            lock (_locker)
            {
                _conn.Value.Insert(product);
                var lastInsertId = "select last_insert_rowid()";
                return _conn.Value.ExecuteScalar<int>(lastInsertId);
            }
        }

        /// <summary>
        /// Same insert-then-read-rowid pattern as SaveProduct.
        /// </summary>
        public int SaveQuarantineProduct(QuarantineProduct quarantineProduct)
        {
            lock (_locker)
            {
                _conn.Value.Insert(quarantineProduct);
                var lastInsertId = "select last_insert_rowid()";
                return _conn.Value.ExecuteScalar<int>(lastInsertId);
            }
        }

        /// <summary>
        /// Same insert-then-read-rowid pattern as SaveProduct.
        /// </summary>
        public int SaveTempProduct(TempProduct tempProduct)
        {
            lock (_locker)
            {
                _conn.Value.Insert(tempProduct);
                var lastInsertId = "select last_insert_rowid()";
                return _conn.Value.ExecuteScalar<int>(lastInsertId);
            }
        }

        /// <summary>
        /// Same insert-then-read-rowid pattern as SaveProduct.
        /// </summary>
        public int SaveTempContainer(TempContainer tempContainer)
        {
            lock (_locker)
            {
                _conn.Value.Insert(tempContainer);
                var lastInsertId = "select last_insert_rowid()";
                return _conn.Value.ExecuteScalar<int>(lastInsertId);
            }
        }

        public void SaveContainerPhotos(List<ContainerPhoto> containerPhotos)
        {
            lock (_locker)
            {
                _conn.Value.InsertOrReplaceAll(containerPhotos);
            }
        }

        public List<ContainerPhoto> GetContainerPhotos(long containerId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<ContainerPhoto>().Where(x => x.ContainerId == containerId).ToList();
            }
        }

        /// <summary>
        /// Removes every photo of one container; DeleteContainerPhotosById removes a single row by
        /// its id.
        /// </summary>
        public void DeleteContainerPhotos(long containerId)
        {
            lock (_locker)
            {
                _conn.Value.Table<ContainerPhoto>().Delete(x => x.ContainerId == containerId);    
            }
        }

        public void DeleteContainerPhotosById(int id)
        {
            lock (_locker)
            {
                _conn.Value.Table<ContainerPhoto>().Delete(x => x.Id == id);
            }
        }

        /// <summary>
        /// Records removed photos, which stay keyed by container until DeleteRemovedContainerPhotos
        /// or ClearDataAboutContainerPhotos clears them.
        /// </summary>
        public void AddRemovedPhoto(List<RemovedContainerPhoto> removed)
        {
            lock (_locker)
            {
                _conn.Value.InsertOrReplaceAll(removed);
            }
        }

        public List<RemovedContainerPhoto> GetRemovedContainerPhotos(long containerId)
        {
            lock (_locker)
            {
                return _conn.Value.Table<RemovedContainerPhoto>().Where(x => x.ContainerId == containerId).ToList();
            }
        }

        public void DeleteRemovedContainerPhotos(long containerId)
        {
            lock (_locker)
            {
                _conn.Value.Table<RemovedContainerPhoto>().Delete(x => x.ContainerId == containerId);
            }
        }
        
        /// <summary>
        /// Empties both photo tables, which ClearDataBase leaves in place.
        /// </summary>
        public void ClearDataAboutContainerPhotos()
        {
            lock (_locker)
            {
                _conn.Value.DeleteAll<ContainerPhoto>();
                _conn.Value.DeleteAll<RemovedContainerPhoto>();
            }
        }

        public void SaveContainers(List<Container> containers)
        {
            lock (_locker)
            {
                _conn.Value.InsertOrReplaceAll(containers);
            }
        }

        /// <summary>
        /// List overload of UpdateContainer: it only changes rows already stored, unlike
        /// SaveContainers.
        /// </summary>
        public void UpdateContainer(List<Container> containers)
        {
            lock (_locker)
            {
                _conn.Value.UpdateAll(containers);
            }
        }

        public void SaveQuarantineContainers(List<QuarantineContainer> quarantineContainers)
        {
            lock (_locker)
            {
                _conn.Value.InsertOrReplaceAll(quarantineContainers);
            }
        }

        public List<Container> GetAllContainers()
        {
            lock (_locker)
            {
                return _conn.Value.Table<Container>().ToList();
            }
        }

        public IEnumerable<Container> GetContainersByProductId(long? productId)
        {
            lock (_locker)
            {
                // The comparison uses the nullable ProductId as passed in.
                return _conn.Value.Table<Container>().Where(t => t.ProductId == productId).ToList();
            }
        }

        /// <summary>
        /// Same as GetTempProductIdsByVendorBarcode, but over the Product table.
        /// </summary>
        public List<long> GetProductIdsByVendorBarcode(string barcode)
        {
            lock (_locker)
            {
                var vendorProductIds = new List<long>();
                foreach (var product in _conn.Value.Table<Product>().Where(t => t.VendorBarcode == barcode).ToList())
                {
                    vendorProductIds.Add(product.ProductId.GetValueOrDefault());
                }
                return vendorProductIds;
            }
        }
    }
}
