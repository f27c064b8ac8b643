/*
 * Serializable suggestion entry describing one material, its identifiers, hazard code strings and
 * physical properties, for autocomplete lists.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd
{
    [DataContract]
    public class AutoCompleteData
    {
        [DataMember]
        public int MaterialId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string CwNumber { get; set; }
        [DataMember]
        public string CasNumber { get; set; }
        [DataMember]
        public string RCodes { get; set; }
        [DataMember]
        public string HCodes { get; set; }
        [DataMember]
        public string SynonymName { get; set; }
        /// <summary>
        /// The contract name keeps the serialized key spelled as shown, so renaming the property
        /// does not change the wire format.
        /// </summary>
        [DataMember(Name = "MolecularWaight")]
        public double MolecularWeight { get; set; }
        [DataMember]
        public string SpecificGravity { get; set; }
    }
}
