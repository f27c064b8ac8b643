/*
 * Catalogue product entry that extends the catalogue-number autocomplete row with UgdData and a
 * vendor barcode. It adds value equality for recognising the same product. Equals compares a fixed
 * subset of fields and hands the Cas comparison to IsCasEquals, which lets placeholder texts match
 * an empty value.
 */
using System;
using System.Runtime.Serialization;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;
using Obmevan.SMA.Entities.Source.Ugd.Data;

namespace Obmevan.SMA.Entities.Source.Sisot.Products
{
    [DataContract]
    public class ProductCatalogueItem: CatNumberAutoCompleteResponce, IEquatable<ProductCatalogueItem>
    {
        [DataMember]
        public UgdData UgdData { get; set; }

        [DataMember]
        public string VendorBarcode { get; set; }

        /// <summary>
        /// Returns false for a null other; otherwise true only when all nine compared fields match,
        /// ignoring ids such as ProductId and VendorId. VolumeUnit is compared case-insensitively,
        /// so "ml" matches "ML"; the other strings are compared ordinally.
        /// </summary>
        public bool Equals(ProductCatalogueItem other)
        {
            if (other != null)
            {
                // These two steps write to the instances themselves. A null CatalogueNumber on one
                // side takes the other side's empty or whitespace value, so null against "" then
                // compares equal.
                if (this.CatalogueNumber == null && string.IsNullOrWhiteSpace(other.CatalogueNumber))
                {
                    this.CatalogueNumber = other.CatalogueNumber;
                }

                if (other.CatalogueNumber == null && string.IsNullOrWhiteSpace(this.CatalogueNumber))
                {
                    other.CatalogueNumber = this.CatalogueNumber;
                }

                if (CatalogueNumber == other.CatalogueNumber &&
                    ContainerName == other.ContainerName 
                    && string.Equals(VendorName, other.VendorName)
                    && Volume.Equals(other.Volume)
                    && UnitSystem == other.UnitSystem
                    && string.Equals(VolumeUnit, other.VolumeUnit, StringComparison.OrdinalIgnoreCase)
                    && ContainerType == other.ContainerType
                    && IsCasEquals(this.Cas, other.Cas)
                    && string.Equals(this.AggregateState, other.AggregateState))
                {
                    return true;

                }
            }
            return false;
        }

        private bool IsCasEquals(string firstCas, string secondCas)
        {
            // An empty string matches "None", "Not available" or "NotAvail" in either order. Both
            // values must be non-null, so null against "None" is false, while two nulls already
            // match through string.Equals below.
            bool IsCasEqualsByOptions(string first, string second)
            {
                if (first != null && second != null)
                {
                    if (string.IsNullOrEmpty(first))
                    {
                        if (second.Equals("None") || second.Equals("Not available") || second.Equals("NotAvail"))
                        {
                            return true;
                        }
                    }

                    if (string.IsNullOrEmpty(second))
                    {
                        if (first.Equals("None") || first.Equals("Not available") || first.Equals("NotAvail"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            return string.Equals(firstCas, secondCas) || IsCasEqualsByOptions(firstCas,secondCas);
        }
    }
}
