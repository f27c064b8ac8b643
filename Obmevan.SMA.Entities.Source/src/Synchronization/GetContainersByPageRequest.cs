using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Synchronization
{
    /// <summary>
    /// Transfer model for containers request
    /// </summary>
    [DataContract]
    public class GetContainersByPageRequest
    {
        /// <summary>
        /// Page number for search results
        /// </summary>
        [DataMember]
        public int PageNumber { get; set; }

        /// <summary>
        /// Page size for search results
        /// </summary>
        [DataMember]
        public int PageSize { get; set; }
    }
}
