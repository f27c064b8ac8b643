/*
 * Autocomplete row for a catalogue-number search, carrying product, vendor, material, volume,
 * barcode and physical-condition data as data-contract members. Four get-only properties
 * (CatalogueNameAndContainerName, VolumeDescription, IsNonRegistred, IsCwSource) are computed from
 * other members on every read. They have no DataMember, so they stay out of the contract.
 * ProductCatalogueItem extends this type and adds its own equality.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.Entities.Source.SearchProducts.CatNumber
{
    [Serializable]
    [DataContract]
    public class CatNumberAutoCompleteResponce
    {
        [DataMember]
        public string AggregateState { get; set; }
        
        [DataMember]
        public string CatalogueName { get; set; }

        /// <summary>
        /// The two names are joined with " / " only when ContainerName is non-empty. CatalogueName
        /// "Acetone" with ContainerName "Bottle" gives "Acetone / Bottle", and a null or empty
        /// ContainerName gives just "Acetone". A null CatalogueName with ContainerName "Bottle"
        /// gives " / Bottle", because string concatenation treats null as empty.
        /// </summary>
        public string CatalogueNameAndContainerName => !string.IsNullOrEmpty(ContainerName)
            ? CatalogueName + " / " + ContainerName
            : CatalogueName;
        
        [DataMember]
        public string CatalogueNumber { get; set; }

        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public int? ContainerType { get; set; }

        [DataMember]
        public bool IsBiologicals { get; set; }

        [DataMember]
        public bool IsMaterialTypeTwo { get; set; }

        [DataMember]
        public bool IsRadioisatope { get; set; }

        [DataMember]
        public bool IsSelfRegistration { get; set; }

        [DataMember]
        public int? MaterialId { get; set; }

        [DataMember]
        public string MaterialName { get; set; }

        [DataMember]
        public bool NonChemical { get; set; }

        [DataMember]
        public long? PreferredVendorId { get; set; }

        [DataMember]
        public string PreferredVendorName { get; set; }

        [DataMember]
        public bool IsUserProvidedVendor { get; set; }

        [DataMember]
        public WeatherConditionsPressure Pressure { get; set; }

        [DataMember]
        public long? ProductId { get; set; }

        [DataMember]
        public SaraContainerTypes SaraType { get; set; }

        [DataMember]
        public SolidForm SolidForm { get; set; }

        [DataMember]
        public WeatherConditionsTemperature Temperature { get; set; }

        [DataMember]
        public NumberSystem UnitSystem { get; set; }

        [DataMember]
        public long? VendorId { get; set; }

        [DataMember]
        public string VendorName { get; set; }

        /// <summary>
        /// Built from VolumeInitial, not Volume, and a null VolumeInitial prints as 0.
        /// VolumeInitial 2.5 with VolumeUnit "L" gives "2.5 L", while a missing value gives "0 L".
        /// The number uses the current culture, so the decimal separator can vary.
        /// </summary>
        public string VolumeDescription => $"{VolumeInitial.GetValueOrDefault()} {VolumeUnit}";

        [DataMember]
        public string VolumeUnit { get; set; }

        [DataMember]
        public double? Volume { get; set; }

        [DataMember]
        public double? VolumeInitial { get; set; }

        [DataMember]
        public string TextVolumeUnit { get; set; }

        [DataMember]
        public string Cas { get; set; }

        [DataMember]
        public bool IsUnRegistered { get; set; }

        [DataMember]
        public VendorBarcodesSource Source { get; set; }

        [DataMember]
        public string VendorBarcode { get; set; }

        /// <summary>
        /// Read-only alias of IsUnRegistered with no state of its own.
        /// </summary>
        public bool IsNonRegistred => IsUnRegistered;

        /// <summary>
        /// True only for the OwnAndObmevan source.
        /// </summary>
        public bool IsCwSource => Source == VendorBarcodesSource.OwnAndObmevan;
    }
}
