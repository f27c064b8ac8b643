/*
 * Holds one locally stored safety data sheet entry per row, keyed by an auto-incremented Id and
 * tied to a material, a vendor and a document type kept as an int.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema.OfflineMode
{
    [Table("DocumentSdsOfflineTable")]
    public class DocumentSdsOffline
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public long? Id { get; set; }

        /// <summary>
        /// Non-null long here, unlike the nullable int MaterialId in DocumentSearchOffline.
        /// </summary>
        public long MaterialId { get; set; }

        public int DocumentType { get; set; }

        public string FileName { get; set; }

        public long? VendorId { get; set; }

        public string VendorName { get; set; }

        public string CountryName { get; set; }

        public string DocumentName { get; set; }

        public string DocumentNumber { get; set; }

        public string CasNo { get; set; }
    }
}
