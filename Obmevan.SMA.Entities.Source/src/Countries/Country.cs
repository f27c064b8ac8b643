/*
 * A country lookup entry: a numeric id and its display name.
 */
namespace Obmevan.SMA.Entities.Source.Countries
{
    public class Country
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
