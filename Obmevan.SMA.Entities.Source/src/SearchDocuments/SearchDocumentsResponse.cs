/*
 * Data-contract wrapper returning the list of CatalogueVendor rows from a document search.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchDocuments
{
    [DataContract]
    public class SearchDocumentsResponse
    {
        [DataMember]
        public List<CatalogueVendor> Documents { get; set; }
    }
}
