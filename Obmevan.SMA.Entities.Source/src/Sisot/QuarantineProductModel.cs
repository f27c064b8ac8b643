/*
 * Serializable data-contract model of a product with its containers. It spans identity, volume,
 * vendor, physical conditions, radioactive and biological properties, folder, owner and dates.
 * Most members are plain auto-properties. RemainingActivity decays Activity over time,
 * IsNonUniqueContainers checks Containers for repeats, and the constructor starts Containers
 * empty. Two quantity fields stay out of the contract and exist only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Obmevan.SMA.Entities;

namespace Obmevan.SMA.Entities.Source.Sisot
{
    [Serializable]
    [DataContract]
    public class QuarantineProductModel
    {
        /// <summary>
        /// Under data-contract rules, members without an Order are written first in alphabetical
        /// order, then those with one in ascending Order. The Name values repeat the property
        /// names, so nothing is renamed on the wire.
        /// </summary>
        [DataMember(Name = "ProductId")]
        public long? ProductId { get; set; }

        [DataMember(Name = "ContainerType", Order = 2)]
        public int? ContainerType { get; set; }

        [DataMember(Name = "Volume", Order = 4)]
        public double? Volume { get; set; }

        [DataMember(Name = "VolumeUnit", Order = 5)]
        public string VolumeUnit { get; set; }

        /// <summary>
        /// for scanned and created empty containers is 1
        /// for manual container creation could be more {100....}
        /// </summary>
        [DataMember(Name = "Quantity", Order = 6)]
        public int Quantity { get; set; }

        /// <summary>
        /// in case VolumeChanged initial value we send to update containers
        /// </summary>
        [IgnoreDataMember]
        public int InitialContainerQuantity { get; set; }

        /// <summary>
        /// Like InitialContainerQuantity, it is excluded from data-contract serialization and only
        /// holds what local code assigns.
        /// </summary>
        [IgnoreDataMember]
        public int QuantityFromServer { get; set; }

        [DataMember(Name = "VendorId", Order = 26)]
        public long? VendorId { get; set; }

        [DataMember]
        public string VendorName { get; set; }

        [DataMember]
        public string VendorAddress { get; set; }

        /// <summary>
        /// Non-nullable, unlike VendorId, so an absent country reads as 0.
        /// </summary>
        [DataMember]
        public int VendorCountryId { get; set; }

        [DataMember]
        public string VendorCountryName { get; set; }

        [DataMember]
        public bool IsUserProvidedVendor { get; set; }

        /// <summary>
        /// A PhysicalState enum here, whereas the catalogue-number row holds AggregateState as a
        /// string, so copying between them needs a conversion.
        /// </summary>
        [DataMember]
        public PhysicalState AggregateState { get; set; }

        [DataMember]
        public string Cas { get; set; }

        [DataMember]
        public string ExternalUrl { get; set; }

        [DataMember(Name = "CatalogueName", Order = 31)]
        public string CatalogueName { get; set; }

        [DataMember]
        public string CatalogueNumber { get; set; }

        /// <summary>
        ///  [{ "Barcode":"xxxx12sddddss"},{"Barcode":"xxxx12sddddss"},{"Barcode":"xxxx12sddddss"},..]
        /// for scanned containers contain at least one barcode 
        /// otherwise empty
        /// </summary>
        [DataMember(Name = "Containers", Order = 34)]
        public IEnumerable<QuarantineContainerModel> Containers { get; set; }

        /// <summary>
        /// 1 - US
        /// 2 - Metric
        /// </summary>
        [DataMember(Name = "UnitSystem")]
        public int UnitSystem { get; set; }

        /// <summary>
        /// optional(could be null)
        /// </summary>
        [DataMember]
        public decimal? Price { get; set; }

        /// <summary>
        /// optional(could be null)
        /// </summary>
        [DataMember]
        public string Currency { get; set; }

        [DataMember(Name = "Pressure", Order = 18)]
        public WeatherConditionsPressure Pressure { get; set; }

        [DataMember(Name = "Temperature", Order = 19)]
        public WeatherConditionsTemperature Temperature { get; set; }

        /// <summary>
        /// 1-Solid(Pure substance)
        /// 2-Liquid(Pure substance)
        /// 3-Liquid(Mixture/solution)
        /// 4-Liquid(Biologicals)
        /// 5-Solid(Biologicals) 99-none
        /// </summary>
        [DataMember(Name = "SaraType", Order = 20)]
        public SaraContainerTypes SaraType { get; set; }

        /// <summary>
        /// 1-Non powder (grains, crystals, pellets, lump, flakes, gummy) 
        /// 2-Solide solution (powder,dust)
        /// 3-Slurry (suspension, paste, sludge)
        /// </summary>
        [DataMember(Name = "SolidForm", Order = 23)]
        public SolidForm SolidForm { get; set; }

        [DataMember(Name = "PartNumber")]
        public string PartNumber { get; set; }

        [DataMember]
        public bool NonChemical { get; set; }

        [DataMember]
        public bool IsSelfRegistration { get; set; }

        [DataMember]
        public bool IsRadioisatope { get; set; }
        
        [DataMember]
        public double? Activity { get; set; }

        /// <summary>
        /// Computed on each read as Activity × e^(−ln2 / HalfLife × seconds since ReferenceDate),
        /// so the value halves once per HalfLife seconds. Activity 100, HalfLife 3600 and a
        /// ReferenceDate two hours ago give 100 × 0.25 = 25. A null Activity yields null. A missing
        /// NuclideId, HalfLife or ReferenceDate returns Activity undecayed. Elapsed time is
        /// measured from DateTime.UtcNow, so ReferenceDate is read as UTC. A future date yields
        /// more than Activity.
        /// </summary>
        [JsonIgnore]
        public double? RemainingActivity
        {
            get => !Activity.HasValue ? (double?)null : 
                NuclideId == null || HalfLife == null || !ReferenceDate.HasValue ? Activity : 
                    Activity * Math.Pow(Math.E, -(Math.Log(2) / HalfLife.Value * (DateTime.UtcNow - ReferenceDate.Value).TotalSeconds));
            // The setter discards any value, so assignments, including a deserializer's, leave the
            // computed result unchanged.
            set {}
        }

        [DataMember]
        public string ActivityUnits { get; set; }

        /// <summary>
        /// RemainingActivity divides by this against elapsed seconds, so it is read as a number of
        /// seconds.
        /// </summary>
        [DataMember]
        public double? HalfLife { get; set; }

        [DataMember]
        public int? NuclideId { get; set; }

        [DataMember]
        public string NuclideName { get; set; }

        [DataMember]
        public string Isotope { get; set; }

        [DataMember]
        public string NuclideFullName { get; set; }

        [DataMember]
        public int? RadiotoxicityGroup { get; set; }

        [DataMember]
        public DateTime? ReferenceDate { get; set; }

        [DataMember]
        public bool IsBiologicals { get; set; }

        [DataMember]
        public bool IsRiskGroupOrganism { get; set; }

        [DataMember]
        public bool IsGmo { get; set; }

        [DataMember]
        public bool IsSsba { get; set; }

        [DataMember]
        public bool IsSubjectToQuarantine { get; set; }

        [DataMember]
        public string LinkedFileName { get; set; }

        [DataMember]
        public int LinkedFileId { get; set; }

        [DataMember]
        public int FolderId { get; set; }

        [DataMember]
        public string FolderName { get; set; }

        [DataMember]
        public long ContainerId { get; set; }
        
        [DataMember]
        public string MaterialState { get; set; }
        
        [DataMember]
        public DateTime? ExpireDate { get; set; }
        
        [DataMember]
        public DateTime? DeliviryDate { get; set; }
                
        [DataMember]
        public string PreferredName { get; set; }

        [DataMember]
        public string OwnerName { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        [DataMember]
        public int CurrentMaterialId { get; set; }

        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public int? MaterialId { get; set; }
        
        [DataMember]
        public UgdData UgdData { get; set; }
        
        [DataMember]
        public string VendorBarcode { get; set; }

        /// <summary>
        /// Groups Containers by each element's own equality and returns true when any group has two
        /// or more members. What counts as a repeat depends on how QuarantineContainerModel defines
        /// Equals and GetHashCode. A null or empty Containers gives false, since the
        /// null-conditional result is compared with true.
        /// </summary>
        [IgnoreDataMember]
        public bool IsNonUniqueContainers
        {
            get
            {
                return Containers?.GroupBy(x => x).Any(y => y.Count() > 1) == true;
            }
        }

        /// <summary>
        /// Starts Containers as an empty list so callers can enumerate it without a null check.
        /// Deserializers that skip constructors, as DataContractSerializer does, may still leave it
        /// null.
        /// </summary>
        public QuarantineProductModel()
        {
            Containers = new List<QuarantineContainerModel>();
        }
    }

 }
