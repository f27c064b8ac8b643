/*
 * Holds one ingredient of a material per row, keyed by an auto-incremented Id and linked by
 * MaterialId. Proportion and specific gravity are kept as text, while MolecularWeight is a
 * non-null double that defaults to 0.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema.OfflineMode
{
    [Table("UgdIngredientOfflineTable")]
    public class UgdIngredientOffline
    {
        [PrimaryKey, AutoIncrement, Column("Id")]
        public long? Id { get; set; }

        public string CasNumber { get; set; }

        public string CwNumber { get; set; }

        public string HCodes { get; set; }

        public int MaterialId { get; set; }

        public string Name { get; set; }

        public string Proportion { get; set; }

        public string SpecificGravity { get; set; }

        public string RCodes { get; set; }

        public double MolecularWeight { get; set; }

        public string SynonymName { get; set; }
    }
}
