/*
 * Adds an extension to sqlite-net connections that inserts every object with OR REPLACE inside one
 * transaction and returns sqlite-net's count of affected rows.
 */
using System.Collections;
using SQLite;

namespace Obmevan.SmartSuite.Database.Extensions
{
  public static class SQLExtensions
  {
    public static int InsertOrReplaceAll(this SQLiteConnection conn, IEnumerable objects)
    {
      return conn.InsertAll(objects, "OR REPLACE", true);
    }    
  }
}
