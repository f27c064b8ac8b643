/*
 * Holds one stored document search record per row: an IsFullSearch flag plus optional material,
 * vendor, country, document and CAS fields, keyed by an auto-incremented nullable Id.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema.OfflineMode
{
    [Table("DocumentSearchOfflineTable")]
    public class DocumentSearchOffline
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public long? Id { get; set; }

        public bool IsFullSearch { get; set; }

        public int? MaterialId { get; set; }

        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public string CountryName { get; set; }

        public string DocumentName { get; set; }

        public string DocumentNumber { get; set; }

        public string CasNo { get; set; }
    }
}
