/*
 * Declares the platform hook that reports whether the database exists, with both synchronous and
 * asynchronous checks, and supplies a sqlite-net connection.
 */
using System.Threading.Tasks;
using SQLite;

namespace Obmevan.SmartSuite.Database.Interfaces
{
  public interface ISQLite
  {
    Task<bool> CheckDatabaseExistanceAsync();
    bool CheckDatabaseExistance();
    SQLiteConnection GetConnection();
  }
}
