/*
 * Lists the fields a material search can be run against, numbered 1 to 8 with no zero member, so
 * default(SearchParametersEnum) matches no name. Each member carries three attributes: a
 * DataMember name, a Description with its label text, and an AnalyticsEvent whose argument is the
 * SearchAndBrowseSearchBy value for the same field. Code that reads a member's attributes can
 * therefore both label the option and find the event that belongs to it.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using Obmevan.SMA.Entities.Attributes;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum SearchParametersEnum
	{
		[DataMember(Name = "Material name")]
		[Description("Material name")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByMaterialName)]
		MaterialName = 1,

		/// <summary>
		/// The label differs from the DataMember name here: Description reads "CAT / Container
		/// Name" while the DataMember name is "Catalog name".
		/// </summary>
		[DataMember(Name = "Catalog name")]
		[Description("CAT / Container Name")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByCatalogName)]
		CatalogName = 2,

		[DataMember(Name = "Catalog number")]
		[Description("Catalog number")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByCatalogNumber)]
		CatalogNumber = 3,

		[DataMember(Name = "Part number")]
		[Description("Part number")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByPartNumber)]
		PartNumber = 4,

		[DataMember(Name = "Vendor")]
		[Description("Vendor")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByVendor)]
		Vendor = 5,

		[DataMember(Name = "Barcode")]
		[Description("Barcode")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByBarcode)]
		Barcode = 6,

		[DataMember(Name = "CAS NO")]
		[Description("CAS NO")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByCASNO)]
		CASNO = 7,

		[DataMember(Name = "Ingredients")]
		[Description("Ingredients")]
		[AnalyticsEvent(AnalyticsEvents.AnalyticsEventsEnum.SearchAndBrowseSearchByIngredients)]
		Ingredients = 8
	}
}
