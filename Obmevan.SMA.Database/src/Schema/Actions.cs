/*
 * Holds one action name; the class has no table attribute.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    public class Actions
    {
        public string ActionName { get; set; }
    }
}
