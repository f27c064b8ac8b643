/*
 * Vendor extended with a separate MaterialVendorId alongside the inherited Id.
 */
using System.Runtime.Serialization.Json;

namespace Obmevan.SMA.Entities.Source.Vendors
{
    public class MaterialVendor:Vendor
    {
        public int MaterialVendorId { get; set; }
    }
}
