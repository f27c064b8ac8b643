/*
 * Plain vendor record of identifier, name, country and address, all settable properties without
 * serialization attributes.
 */
using System.Runtime.Serialization.Json;

namespace Obmevan.SMA.Entities.Source.Vendors
{
    public class Vendor
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string Address { get; set; }
    }
}
