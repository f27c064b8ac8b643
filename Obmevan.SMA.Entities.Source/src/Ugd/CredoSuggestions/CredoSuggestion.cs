/*
 * Serializable suggestion record of SippingName, UN, DGC, two sub-risks, packing group, HazChem
 * and SnCode strings, all settable and not validated here.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.CredoSuggestions
{
    /// <summary>
    /// Ugd credo suggestion model
    /// </summary>
    [DataContract]
    public class CredoSuggestion
    {
        /// <summary>
        /// The property name is spelled as shown and serializes under that name.
        /// </summary>
        [DataMember]
        public string SippingName { get; set; }
        [DataMember]
        public string UN { get; set; }
        [DataMember]
        public string DGC { get; set; }
        [DataMember]
        public string SubRisk1 { get; set; }
        [DataMember]
        public string SubRisk2 { get; set; }
        [DataMember]
        public string PackingGroup { get; set; }
        [DataMember]
        public string HazChem { get; set; }
        [DataMember]
        public string SnCode { get; set; }
    }
}
