/*
 * Stores an owner's id and name in OwnersTable, with no declared key.
 */
using SQLite;
using Obmevan.SMA.Entities.Source.Items;

namespace Obmevan.SMA.Database.Schema
{
    [Table("OwnersTable")]
    public class Owners
    {
        public int OwnerId { get; set; }
        public string OwnerName { get; set; }
    }
}
