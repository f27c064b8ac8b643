/*
 * Data-contract row returned by a document search. It combines vendor details (name, address,
 * country, language) with catalogue and document data such as number, issue date and several
 * flags. MaterialId, VendorId and IssueDate are nullable and stay null when absent. The booleans
 * default to false and SpecificGravity to 0, so a missing gravity cannot be told apart from zero.
 */
using System;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchDocuments
{
    [DataContract]
    public class CatalogueVendor
    {
        [DataMember]
        public string VendorName { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string CountryName { get; set; }

        [DataMember]
        public string LanguageName { get; set; }

        [DataMember]
        public int? MaterialId { get; set; }

        [DataMember]
        public long? VendorId { get; set; }

        [DataMember]
        public string CatalogueName { get; set; }

        [DataMember]
        public string CasNo { get; set; }

        [DataMember]
        public string DocumentNumber { get; set; }

        [DataMember]
        public bool IsUnreg { get; set; }

        [DataMember]
        public DateTime? IssueDate { get; set; }

        [DataMember]
        public bool IsVgd { get; set; }

        [DataMember]
        public bool IsUgd { get; set; }

        [DataMember]
        public bool IsEsds { get; set; }

        [DataMember]
        public double SpecificGravity { get; set; }
    }
}
