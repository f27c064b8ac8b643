/*
 * Pairs a container barcode with a linked barcode; Barcode is the primary key, so each barcode has
 * at most one row.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("ContainersToBeUpdatedTable")]
    public class ContainersToBeUpdated
    {
        [PrimaryKey]
        [Column("Barcode")]
        public string Barcode { get; set; }

        public string LinkedBarcode { get; set; }
    }
}
