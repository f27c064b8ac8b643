/*
 * Serializable material record that combines identifiers, state, vendor country, transport name,
 * physical properties, an ingredient list and linked GHS entity identifiers. It is marked both as
 * a data contract and as binary-serializable.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Ugd.Data
{
    [DataContract, System.Serializable]
    public class UgdData
    {
        /// <summary>
        /// Nullable, unlike the ingredient MaterialId, so a record may carry no material
        /// identifier.
        /// </summary>
        [DataMember]
        public int? MaterialId { get; set; }
        [DataMember]
        public string CasNumber { get; set; }
        /// <summary>
        /// Stored as a plain int rather than an enum.
        /// </summary>
        [DataMember]
        public int MaterialState { get; set; }
        [DataMember]
        public int VendorCountryId { get; set; }
        [DataMember]
        public string VendorCountryName { get; set; }
        [DataMember]
        public string UnNumber { get; set; }
        [DataMember]
        public string ShippingName { get; set; }
        [DataMember]
        public string SpecificGravity { get; set; }
        [DataMember]
        public List<UgdIngredient> Ingredients { get; set; }
        [DataMember]
        public string FlashPoint { get; set; }
        [DataMember]
        public string MeltingPoint { get; set; }
        [DataMember]
        public string BoilingPoint { get; set; }
        [DataMember]
        public string UserDefinedHCodes { get; set; }
        [DataMember]
        public List<long> GhsEntityIds { get; set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public UgdData ()
        {
            // Both lists start empty so callers can add items without a null check; a data
            // contract deserializer does not run constructors and may leave them null.
            Ingredients = new List<UgdIngredient>();
            GhsEntityIds = new List<long>();
        }
    }
}
