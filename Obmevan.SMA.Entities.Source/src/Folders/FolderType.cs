/*
 * Kinds of folder, each with an explicit code. The blank lines split the list into two groups:
 * storage places and equipment (0 to 19), and organisational, site and occupancy levels (20 to
 * 44).
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Folders
{
	[DataContract]
	public enum FolderType
    {
		Storage = 0,

		Laboratory = 1,
        Shelf = 2,
        Cabinet = 3,
        Fridge = 4,
        Freezer = 5,
		/// <summary>
		/// Numbering skips 6 between Freezer and Room. Explicit values keep every code unchanged
		/// when members are added or reordered.
		/// </summary>
		Room = 7,
        Tank = 8,
        CabinetRegulated = 9,
        FumeHood = 10,
        LaminarFlowCabinet = 11,
        MixingVesselClosed = 12,
        MixingVesselOpen = 13,
        Outdoor = 14,
        ReactionVesselClosed = 15,
        ReactionVesselOpen = 16,
        TankUnderground = 17,
        ExplosiveMagazine = 18,
        UseManufacturing = 19,

		/// <summary>
		/// Administrator (20) opens the second group. It is followed by geographic levels,
		/// buildings, departments and occupancy classes.
		/// </summary>
		Administrator = 20,
        Region = 21,
        Country = 22,
        State = 23,
        Area = 24,
        Site = 25,
        Building = 26,
        DetachedBuilding = 27,
        Department = 28,
        AssemblyOccupancies = 29,
        EducationalOccupancies = 30,
        DayCareOccupancy = 31,
        HealthCareOccupancy = 32,
        AmbulatoryHealthCareOccupancy = 33,
        DetentionAndCorrectionalOccupancy = 34,
        ResidentialOccupancies = 35,
        MercantileOccupancies = 36,
        BusinessOccupanciesOtherThanLaboratories = 37,
        LaboratoryClassifiedAsBusinessOccupancies = 38,
        IndustrialOccupancies = 39,
        StorageOccupancies = 40,
		Shop = 41,
        WasteDispatchArea = 42,
        WasteIntermediateArea = 43,
        Catalogue = 44
	}
}
