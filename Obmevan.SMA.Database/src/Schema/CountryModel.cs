/*
 * Stores a country's id and name in CountryModelTable, with no declared key.
 */
using SQLite;

namespace Obmevan.SMA.Database.Schema
{
    [Table("CountryModelTable")]
    public class CountryModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
