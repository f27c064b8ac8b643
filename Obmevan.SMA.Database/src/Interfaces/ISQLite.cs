/*
 * Declares sync and async database existence checks and access to a SQLite connection.
 */
using SQLite;
using System.Threading.Tasks;

namespace Obmevan.SMA.Database.Interfaces
{
    public interface ISQLite
    {
        Task<bool> CheckDatabaseExistanceAsync();

        bool CheckDatabaseExistance();

        SQLiteConnection GetConnection();
    }
}
