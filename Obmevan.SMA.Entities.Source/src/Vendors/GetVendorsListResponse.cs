using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Vendors
{
    /// <summary>
    /// Response GetVendorsList
    /// </summary>
    [DataContract]
    public class GetVendorsListResponse
    {
        /// <summary>
        /// Collection of vendors
        /// </summary>
        [DataMember]
        public List<VendorNameAutoCompleteResponce> Vendors { get; set; }
    }
}
