/*
 * Gives the shared code a SQLite connection to one database file in the app's storage folder, and
 * tells it whether that file exists yet.
 */
using System.IO;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Android.Helpers;
using Obmevan.SmartSuite.Database.Interfaces;
using SQLite;

namespace Obmevan.SmartSuite.Android.Services
{
    public class DroidSQLite : ISQLite
    {
        private const string DatabaseFileName = "SmartSuite.db3";

        public Task<bool> CheckDatabaseExistanceAsync()
        {
            return Task.FromResult(CheckDatabaseExistance());
        }

        /// <summary>
        /// Only checks that the file is there, so an empty or damaged file still counts as present.
        /// </summary>
        public bool CheckDatabaseExistance()
        {
            return File.Exists(GetDatabasePath());
        }

        /// <summary>
        /// Opens the database file, creating it when missing.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            return new SQLiteConnection(GetDatabasePath());
        }

        private static string GetDatabasePath()
        {
            // Blocks on the storage path task, which the helper returns already finished, so
            // .Result does not wait.
            return Path.Combine(StorageHelper.GetStoragePathAsync().Result, DatabaseFileName);
        }
    }
}
