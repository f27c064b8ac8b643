using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.Search
{
    /// <summary>
    /// Transfer model for credo suggestion request
    /// </summary>
    [DataContract]
    public class SearchCredoSuggestionRequest
    {
        /// <summary>
        /// Page size for search results
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }
        /// <summary>
        /// Page number for search results
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }
        /// <summary>
        /// Field for sorting by
        /// </summary>
        [DataMember]
        public string SortField { get; set; }
        /// <summary>
        /// Sort type or direction
        /// </summary>
        [DataMember]
        public int SortType { get; set; }

        /// <summary>
        /// Search by un value
        /// </summary>
        [DataMember]
        public string UN { get; set; }

        /// <summary>
        /// Search by DGC value
        /// </summary>
        [DataMember]
        public string DGC { get; set; }

        /// <summary>
        /// Search by DGS 1 value
        /// </summary>
        [DataMember]
        public string DGS1 { get; set; }

        /// <summary>
        /// Search by DGS 2 value
        /// </summary>
        [DataMember]
        public string DGS2 { get; set; }

        /// <summary>
        /// Search by packing group value
        /// </summary>
        [DataMember]
        public string PackingGroup { get; set; }
        /// <summary>
        /// Search by haz chem value
        /// </summary>
        [DataMember]
        public string HazChem { get; set; }
    }
}
