/*
 * Holds one vendor name, optional VendorId and address per row, under its own auto-incremented Id
 * distinct from VendorId.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema.OfflineMode
{
    [Table("VendorAutoCompleteOfflineTable")]
    public class VendorAutoCompleteOffline
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public long Id { get; set; }

        public string VendorName { get; set; }

        public long? VendorId { get; set; }

        public string Address { get; set; }
    }
}
