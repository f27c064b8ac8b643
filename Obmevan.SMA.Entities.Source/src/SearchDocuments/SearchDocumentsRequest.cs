using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchDocuments
{
    [DataContract]
    public class SearchDocumentsRequest
    {
        /// <summary>
        /// Not required if CAS is filled
        /// </summary>
        [DataMember]
        public string DocumentName { get; set; }

        /// <summary>
        /// Not required if DocumentName is filled
        /// </summary>
        [DataMember]
        public string CASNo { get; set; }

        /// <summary>
        /// Not required if DocumentName is filled
        /// </summary>
        [DataMember]
        public string DocumentNo { get; set; }

        /// <summary>
        /// Paging for the document search.
        /// </summary>
        [DataMember]
        public bool IsFull { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int Page { get; set; }
    }
}
