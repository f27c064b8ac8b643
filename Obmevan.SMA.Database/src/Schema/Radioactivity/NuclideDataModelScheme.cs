/*
 * Stores a nuclide entry in NuclideDataModelTable under its own auto-incremented Id, separate from
 * NuclideId, with names and an optional half-life.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema.Radioactivity
{
    [Table("NuclideDataModelTable")]
    public class NuclideDataModelScheme
    {
        [PrimaryKey, AutoIncrement]
        [Column("Id")]
        public int Id { get; set; }
        public int NuclideId { get; set; }
        public string Name { get; set; }
        public string Nuclide { get; set; }
        public double? HalfLifeValue { get; set; }
    }
}
