/*
 * Data-contract request carrying a vendor barcode together with a VendorBarcodesSource value.
 */
using System.Runtime.Serialization;
using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.Entities.Source.Sisot.Products
{
    [DataContract]
    public class ProductsByVendorBarcodeRequest
    {
        [DataMember]
        public string VendorBarcode { get; set; }

        [DataMember]
        public VendorBarcodesSource Source { get; set; }
    }
}
