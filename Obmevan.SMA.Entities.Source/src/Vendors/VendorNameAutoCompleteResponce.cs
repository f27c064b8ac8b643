using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Vendors
{
    /// <summary>
    /// Model for display vendor name in autocomplete list
    /// </summary>
    [DataContract]
    public class VendorNameAutoCompleteResponce
    {
        /// <summary>
        /// Vendor name
        /// </summary>
        [DataMember]
        public string VendorName { get; set; }

        /// <summary>
        /// Vendor identifier
        /// </summary>
        [DataMember]
        public long? VendorId { get; set; }
        /// <summary>
        /// Vendor address
        /// </summary>
        [DataMember]
        public string Address { get; set; }

        /// <summary>
        /// Value identify vendor as non-registred
        /// </summary>
        public bool IsNonRegistred => !VendorId.HasValue;
    }
}
