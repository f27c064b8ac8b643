/*
 * Adds a bulk insert on SQLite connections that replaces rows whose keys already exist.
 */
using System.Collections;
using SQLite;

namespace Obmevan.SMA.Database.Extensions
{
    public static class SQLExtensions
    {
        public static int InsertOrReplaceAll(this SQLiteConnection conn, IEnumerable objects)
        {
            return conn.InsertAll(objects, "OR REPLACE");
        }
    }
}
