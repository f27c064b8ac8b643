/*
 * Postal address fields, where the country is stored both as a name and as an integer id that are
 * set independently.
 */
namespace Obmevan.SmartSuite.Core.Entities.Nodes
{
    public class Address
    {
        public string Street { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public int CountryId { get; set; }

        public string PostCode { get; set; }
    }
}
