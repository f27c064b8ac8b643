using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.Search
{
    /// <summary>
    /// Request for search ingredients
    /// </summary>
    [DataContract]
    public class SearchIngredientsRequest
    {
        /// <summary>
        /// Search value, for caveat is ingredient name
        /// </summary>
        [DataMember]
        public string SearchValue { get; set; }

        /// <summary>
        /// Amount of items for searching
        /// </summary>
        [DataMember]
        public int Count { get; set; }

        /// <summary>
        /// Define search data by caveat or fd database
        /// </summary>
        [DataMember]
        public bool IsFullDb { get; set; }
        /// <summary>
        /// Define is need add hazard codes into response
        /// </summary>
        [DataMember]
        public bool IsGenerateHCodes { get; set; }
        /// <summary>
        /// Define country identifier for country-depends hazard codes
        /// </summary>
        [DataMember]
        public long? CountryId { get; set; }
    }
}
