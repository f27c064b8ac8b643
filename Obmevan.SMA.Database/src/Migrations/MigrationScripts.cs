/*
 * Builds the schema upgrade plan for the local SQLite database. The constructor records ALTER
 * TABLE ADD COLUMN commands, each tagged with the schema version that added it, and also creates
 * several tables directly on the given connection. GetRequiredScripts then picks the commands
 * whose versions lie after the current version and up to the target, keeps the order in which they
 * were registered, and returns them as SQL text for the caller to run. UpdateScript is the
 * immutable version and command pair that the list holds.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Ugd;
using SQLite;

namespace Obmevan.SMA.Database.Migrations
{
    /// <summary>
    /// An instance keeps only the commands chosen when it was built, so construct it with the
    /// database's real current version before asking for scripts, because the version 1 check
    /// happens only in the constructor.
    /// </summary>
    public class MigrationScripts
    {
        /// <summary>
        /// Filled only in the constructor and never changed afterwards, in ascending version order;
        /// that order is the order in which GetRequiredScripts returns commands.
        /// </summary>
        private readonly List<UpdateScript> _updates;

        /// <summary>
        /// Has side effects beyond building the list: unless currentDbVersion is 1, it runs
        /// CreateTable on the connection for every table type listed below, before the caller
        /// executes any returned command.
        /// </summary>
        public MigrationScripts(int currentDbVersion, SQLiteConnection connection)
        {
            _updates = new List<UpdateScript>();
            // Version 1 is the only value that skips everything: no script is registered and no
            // table is created, so GetRequiredScripts returns an empty list for any range. Every
            // other value, including 0 or a negative number, takes the full path below.
            if (currentDbVersion == 1)
                return;

            // Commands are only stored here, never run. SQLite rejects ADD COLUMN for a column
            // that already exists, so each command must reach a given database at most once; the
            // version window in GetRequiredScripts ensures this as long as the caller passes the
            // database's true version.
            _updates.Add(MakeUpdateScript(2, "ALTER TABLE InventoryItemModel ADD COLUMN IsNewRequest INTEGER"));
            _updates.Add(MakeUpdateScript(2, "ALTER TABLE InventoryItemModel ADD COLUMN IsNewContainer INTEGER"));

            // Version 3 has three commands, all on TempProductTable, so moving from 2 to 3 returns
            // exactly these three in this order.
            _updates.Add(MakeUpdateScript(3, "ALTER TABLE TempProductTable ADD COLUMN SpecGravity DOUBLE"));
            _updates.Add(MakeUpdateScript(3, "ALTER TABLE TempProductTable ADD COLUMN ProductIdFromServer INTEGER"));
            _updates.Add(MakeUpdateScript(3, "ALTER TABLE TempProductTable ADD COLUMN IsRedactServerProduct INTEGER"));

            // Unlike the ALTER commands, CreateTable runs immediately against the connection.
            // sqlite-net creates the table when it is missing, so these calls run on every
            // construction with a version other than 1, whatever range is later requested.
            connection.CreateTable<CatalogueItemOffline>();
            connection.CreateTable<DocumentSdsOffline>();

            connection.CreateTable<VendorAutoCompleteOffline>();

            // Also created eagerly. No ALTER command is tagged with version 4, so a move from 3 to
            // 4 returns an empty list, and these tables come only from the constructor.
            connection.CreateTable<NuclideDataModelScheme>();
            connection.CreateTable<DocumentSearchOffline>();

            // Version 5 is the largest group: 21 commands on TempProductTable, 19 on ProductTable
            // and 19 on QuarantineProductTable, 59 in total, all returned together for any window
            // that includes 5.
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsNonChemical INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsSelfReg INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsMaterialTypeTwo INTEGER"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsRadioisatope INTEGER"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN Activity DOUBLE"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN ActivityUnits TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN NuclideId INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN NuclideName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN NuclideFullName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN Isotope TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN HalfLife DOUBLE"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN RadiotoxicityGroup INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN ReferenceDate REAL"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsBiologicals INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsRiskGroupOrganism INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsGmo INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsSsba INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN IsSubjectToQuarantine INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN LinkedDocumentId INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN LinkedDocumentName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE TempProductTable ADD COLUMN DocumentName TEXT"));

            // The three tables do not get identical sets: ProductTable has no LinkedDocumentId or
            // LinkedDocumentName commands here, while TempProductTable has both.
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsNonChemical INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsSelfReg INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsRadioisatope INTEGER"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN Activity DOUBLE"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN ActivityUnits TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN NuclideId INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN NuclideName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN NuclideFullName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN Isotope TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN HalfLife DOUBLE"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN RadiotoxicityGroup INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN ReferenceDate REAL"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsBiologicals INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsRiskGroupOrganism INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsGmo INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsSsba INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsSubjectToQuarantine INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN IsMaterialTypeTwo INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE ProductTable ADD COLUMN DocumentName TEXT"));

            // QuarantineProductTable gets the linked-document columns but no IsMaterialTypeTwo or
            // DocumentName command, so its version 5 set differs from both other product tables.
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsNonChemical INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsSelfReg INTEGER"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsRadioisatope INTEGER"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN Activity DOUBLE"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN ActivityUnits TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN NuclideId INTEGER"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN NuclideName TEXT"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN NuclideFullName TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN Isotope TEXT"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN HalfLife DOUBLE"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN RadiotoxicityGroup INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN ReferenceDate REAL"));

            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsBiologicals INTEGER"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN IsRiskGroupOrganism INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsGmo INTEGER"));
            _updates.Add(MakeUpdateScript(5, "ALTER TABLE QuarantineProductTable ADD COLUMN IsSsba INTEGER"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN IsSubjectToQuarantine INTEGER"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN LinkedDocumentId INTEGER"));
            _updates.Add(MakeUpdateScript(5,
                "ALTER TABLE QuarantineProductTable ADD COLUMN LinkedDocumentName TEXT"));

            // Version 6 is a single command on CatalogueItemOfflineTable; the CreateTable calls
            // above have already run by the time a caller executes it.
            _updates.Add(MakeUpdateScript(6, "ALTER TABLE CatalogueItemOfflineTable ADD COLUMN Cas TEXT"));

            // Created eagerly alongside the version 6 and 7 commands, like the earlier CreateTable
            // calls, with no version check.
            connection.CreateTable<Hcode>();
            connection.CreateTable<UgdIngredientOffline>();

            // Version 7 has six commands: UgdData on four tables, plus IsNonRegistred on the
            // catalogue table and MaterialId on the quarantine product table.
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE ProductTable ADD COLUMN UgdData TEXT"));
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE QuarantineProductTable ADD COLUMN UgdData TEXT"));
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE TempProductTable ADD COLUMN UgdData TEXT"));
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE CatalogueItemOfflineTable ADD COLUMN UgdData TEXT"));
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE CatalogueItemOfflineTable ADD COLUMN IsNonRegistred INTEGER"));
            _updates.Add(MakeUpdateScript(7, "ALTER TABLE QuarantineProductTable ADD COLUMN MaterialId INTEGER"));

            // Version 8 has 14 commands: VendorBarcode and FolderId on the three product tables,
            // VendorBarcode on the catalogue table, and seven columns on InventoryItemModel.
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE ProductTable ADD COLUMN VendorBarcode TEXT"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE QuarantineProductTable ADD COLUMN VendorBarcode TEXT"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE TempProductTable ADD COLUMN VendorBarcode TEXT"));

            _updates.Add(MakeUpdateScript(8, "ALTER TABLE ProductTable ADD COLUMN FolderId INTEGER"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE QuarantineProductTable ADD COLUMN FolderId INTEGER"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE TempProductTable ADD COLUMN FolderId INTEGER"));

            _updates.Add(MakeUpdateScript(8, "ALTER TABLE CatalogueItemOfflineTable ADD COLUMN VendorBarcode TEXT"));

            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN FolderId INTEGER"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN FolderName TEXT"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN IsVendorBarcode INTEGER"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN CwBarcode TEXT"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN VendorBarcode TEXT"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN Quantity INTEGER"));
            _updates.Add(MakeUpdateScript(8, "ALTER TABLE InventoryItemModel ADD COLUMN IsDeleteContainer INTEGER"));

            // Version 9 adds the same column to the temp, main and quarantine container tables,
            // three commands.
            _updates.Add(MakeUpdateScript(9,
                "ALTER TABLE TempContainerTable ADD COLUMN VendorBarcodeUsedAsBarcode INTEGER"));
            _updates.Add(MakeUpdateScript(9,
                "ALTER TABLE ContainerTable ADD COLUMN VendorBarcodeUsedAsBarcode INTEGER"));
            _updates.Add(MakeUpdateScript(9,
                "ALTER TABLE QuarantineContainerTable ADD COLUMN VendorBarcodeUsedAsBarcode INTEGER"));

            // Version 10 repeats one column across the three product tables.
            _updates.Add(MakeUpdateScript(10,
                "ALTER TABLE ProductTable ADD COLUMN IsUserProvidedVendor INTEGER"));
            _updates.Add(MakeUpdateScript(10,
                "ALTER TABLE QuarantineProductTable ADD COLUMN IsUserProvidedVendor INTEGER"));
            _updates.Add(MakeUpdateScript(10,
                "ALTER TABLE TempProductTable ADD COLUMN IsUserProvidedVendor INTEGER"));

            // Both photo tables are created on the connection at construction, not deferred to the
            // returned script list.
            connection.CreateTable<ContainerPhoto>();
            connection.CreateTable<RemovedContainerPhoto>();

            // Version 11 has three commands: one on InventoryItemModel and two on
            // TempProductTable.
            _updates.Add(MakeUpdateScript(11,
                "ALTER TABLE InventoryItemModel ADD COLUMN IsThisItemCanBeSynched INTEGER"));

            _updates.Add(MakeUpdateScript(11,
                "ALTER TABLE TempProductTable ADD COLUMN Source INTEGER"));
            _updates.Add(MakeUpdateScript(11,
                "ALTER TABLE TempProductTable ADD COLUMN IsThisProductFromVbdsDirectly INTEGER"));

            // Version 12 adds Rfid to all three container tables; the table created just after it
            // is again made immediately.
            _updates.Add(MakeUpdateScript(12,
                "ALTER TABLE TempContainerTable ADD COLUMN Rfid TEXT"));
            _updates.Add(MakeUpdateScript(12,
                "ALTER TABLE ContainerTable ADD COLUMN Rfid TEXT"));
            _updates.Add(MakeUpdateScript(12,
                "ALTER TABLE QuarantineContainerTable ADD COLUMN Rfid TEXT"));
            connection.CreateTable<ContainersToBeUpdated>();

            // Version 13 has two commands on two different tables.
            _updates.Add(MakeUpdateScript(13,
                "ALTER TABLE TempProductTable ADD COLUMN ProductCreationEnabled INTEGER"));
            _updates.Add(MakeUpdateScript(13,
                "ALTER TABLE InventoryItemModel ADD COLUMN IsThisItemStoreOutsideBarcodes INTEGER"));

            // Version 14 is a single command. Nothing is tagged 15, so a move from 14 to 15
            // returns an empty list.
            _updates.Add(MakeUpdateScript(14,
                "ALTER TABLE TempProductTable ADD COLUMN InitialCatalogName TEXT"));

            // Created at construction like the other CreateTable calls, with no version tag.
            connection.CreateTable<AllOwnersByFolder>();

            // Version 16 has 14 commands: three per container table group, four on
            // TempProductTable, and two each on ProductTable and QuarantineProductTable.
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempContainerTable ADD COLUMN ContainerQuantity INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE ContainerTable ADD COLUMN ContainerQuantity INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE QuarantineContainerTable ADD COLUMN ContainerQuantity INTEGER"));

            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempProductTable ADD COLUMN QuantityFromServer INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempProductTable ADD COLUMN InitialContainerQuantity INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempProductTable ADD COLUMN SpecialGenerationRule INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempProductTable ADD COLUMN VendorBarcodeForSynchronizationPurposes TEXT"));

            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE ProductTable ADD COLUMN QuantityFromServer INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE ProductTable ADD COLUMN InitialContainerQuantity INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE QuarantineProductTable ADD COLUMN QuantityFromServer INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE QuarantineProductTable ADD COLUMN InitialContainerQuantity INTEGER"));

            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE TempContainerTable ADD COLUMN IsThisProductCreatedThroughMoveAction INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE ContainerTable ADD COLUMN IsThisProductCreatedThroughMoveAction INTEGER"));
            _updates.Add(MakeUpdateScript(16,
                "ALTER TABLE QuarantineContainerTable ADD COLUMN IsThisProductCreatedThroughMoveAction INTEGER"));

            // Version 17 is the highest registered version, with three commands. A target above 17
            // adds nothing beyond them; for example, 16 to 20 returns only these three.
            _updates.Add(MakeUpdateScript(17,
                "ALTER TABLE TempContainerTable ADD COLUMN IsThisContainerCreatedThroughMoveAction INTEGER"));
            _updates.Add(MakeUpdateScript(17,
                "ALTER TABLE ContainerTable ADD COLUMN IsThisContainerCreatedThroughMoveAction INTEGER"));
            _updates.Add(MakeUpdateScript(17,
                "ALTER TABLE QuarantineContainerTable ADD COLUMN IsThisContainerCreatedThroughMoveAction INTEGER"));
        }

        /// <summary>
        /// Returns the SQL for every version in the window after currentDbVersion up to and
        /// including versionToUpdate; it does not execute anything. For example, 7 to 9 gives the
        /// 14 version 8 commands followed by the 3 version 9 commands, 17 in all. If
        /// currentDbVersion is at or above versionToUpdate, the list is empty.
        /// </summary>
        public List<string> GetRequiredScripts(int currentDbVersion, int versionToUpdate)
        {
            // The lower bound is exclusive, so the current version's own commands are never
            // returned again; the upper bound is inclusive. Where keeps list order, so commands
            // come out grouped by ascending version.
            var needUpdate = _updates.Where(x => x.Version>currentDbVersion&&x.Version<= versionToUpdate )
                .Select(x=>x.Command )
                .ToList();
            // ToList gives a fresh list on each call, so a caller changing it leaves _updates
            // untouched.
            return needUpdate;
        }

        /// <summary>
        /// Pairs a version with its SQL; neither value is checked.
        /// </summary>
        private static UpdateScript MakeUpdateScript(int version, string command)
        {
            return new UpdateScript(version, command);
        }
    }

    /// <summary>
    /// An immutable pair: the schema version that introduced a change, and the raw SQL that applies
    /// it.
    /// </summary>
    public class UpdateScript
    {
        public int Version { get; }
        public string Command { get; }

        /// <summary>
        /// Both values are stored as given, with no validation of the version or the SQL text.
        /// </summary>
        public UpdateScript(int version, string command)
        {
            Version = version;
            Command = command;
        }
    }
}
