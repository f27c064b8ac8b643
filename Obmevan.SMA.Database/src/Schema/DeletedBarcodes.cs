/*
 * Records barcodes in the DeletedBarcodes table, one string per row, without a key.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("DeletedBarcodes")]
    public class DeletedBarcodes
    {
        public string Barcode { get; set; }

    }
}
