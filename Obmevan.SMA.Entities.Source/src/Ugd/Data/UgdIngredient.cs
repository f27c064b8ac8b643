/*
 * Serializable ingredient of a material: identifiers, name, proportion, hazard and R code strings,
 * gravity and molecular weight, plus sanitised copies of the name and proportion.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.Data
{
    [DataContract, System.Serializable]
    public class UgdIngredient
    {
        [DataMember]
        public string CasNumber { get; set; }
        [DataMember]
        public string CwNumber { get; set; }
        [DataMember]
        public string HazardCodes { get; set; }
        [DataMember]
        public int MaterialId { get; set; }
        /// <summary>
        /// Nullable, so an ingredient may have no linked MSDS.
        /// </summary>
        [DataMember]
        public long? MsdsId { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Proportion is free text rather than a number, so any parsing is left to consumers.
        /// </summary>
        [DataMember]
        public string Proportion { get; set; }
        [DataMember]
        public string SpecificGravity { get; set; }
        [DataMember]
        public string RCodes { get; set; }
        [DataMember]
        public double MolecularWeight { get; set; }
        [DataMember]
        public string CatalogueNumber { get; set; }
        [DataMember]
        public string SanitisedName { get; set; }
        [DataMember]
        public string SanitisedProportion { get; set; }
    }
}
