/*
 * Passes an update request to the SQLite storage layer by handing over the current and target
 * versions for its migration-script routine.
 */
using Obmevan.SmartSuite.Database.Interfaces;

namespace Obmevan.SmartSuite.Database.Migrations
{
  public class DatabaseUpdateService : IDatabaseUpdateService
  {
    private readonly ISqliteStorage _sqliteStorage;

    public DatabaseUpdateService(ISqliteStorage sqliteStorage)
    {
      _sqliteStorage = sqliteStorage;
    }
    public bool Update(int dbVersion, int appropriateDbVersion)
    {
      _sqliteStorage.UpdateDatabaseFromMigrationScript(dbVersion, appropriateDbVersion);
      // The result is always true, because the call above returns nothing to check; a failure can
      // only surface as an exception.
      return true;
    }
  }
}
