/*
 * Data-contract wrapper carrying a list of ProductCatalogueItem entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Sisot.Products
{
    [DataContract]
    public class ProductCatalogue
    {
        [DataMember]
        public List<ProductCatalogueItem> Products { get; set; }
    }
}
