/*
 * Result codes for operations on items, containers and barcodes, where None (0) means success and
 * its Description reads "Complete". Every member is an EnumMember, so a DataContractSerializer
 * writes it by member name. Each Description holds the message text for its code, which is what a
 * DescriptionAttribute lookup on the member returns.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum SisotError
	{
		[EnumMember]
		[Description("Complete")]
		None = 0,

		[EnumMember]
		[Description("Unspecified error")]
		Unspecified = 1,

		[EnumMember]
		[Description("Barcode is already exist")]
		BarcodeAlreadyExists = 2,

		[EnumMember]
		[Description("Item not found")]
		ItemNotFound = 3,

		[EnumMember]
		[Description("Invalid barcode")]
		InvalidBarcode = 4,

		[EnumMember]
		[Description("Maximum volume exceeded")]
		MaximumVolumeExceeded = 5,

		[EnumMember]
		[Description("Licensed volume exceeded")]
		LicensedVolumeExceeded = 6,

		[EnumMember]
		[Description("Save product error")]
		SaveProductError = 7,

		/// <summary>
		/// Delete and edit each have their own code for a container in stocktake or "transfer" mode
		/// (edit is ContainerInStTakeCantBeEdited below), so a caller can tell which action was
		/// refused.
		/// </summary>
		[EnumMember]
		[Description("Delete is not allowed. Container in stocktake or in \"transfer\" mode")]
		DeleteContainerInStocktake = 8,

		[EnumMember]
		[Description("container can't be removed")]
		ContainerCantBeRemoved = 9,

		[EnumMember]
		[Description("Provided vendor barcode is already used in some other product in the data base." +
					 " Please, remove this inventory item and try to use another vendor barcode")]
		InvalidVendorBarcode = 10,

		/// <summary>
		/// The Description ends with "Suggested vendor barcode: ", which leaves the sentence open
		/// after the colon.
		/// </summary>
		[EnumMember]
		[Description("Same vendor barcode is already used on exist product, two similar products can't have different vendor barcodes." +
					 " Suggested vendor barcode: ")]
		InvalidVendorBarcodeEdit = 11,

		[EnumMember]
		[Description("Communication error")]
		CommunicationError = 12,

		[EnumMember]
		[Description("Linked document error")]
		LinkedDocumentError = 13,

		[EnumMember]
		[Description("Edit isn't allowed. Container in stocktake or in \"transfer\" mode")]
		ContainerInStTakeCantBeEdited = 14,

		[EnumMember]
		[Description("Selected rfid is already used on another product")]
		RfidUsedOnAnotherProduct = 12,

		/// <summary>
		/// This is the only negative value, -10; every other member is 0 or above.
		/// </summary>
		[EnumMember]
		[Description("Provided Barcode is already used in another container or on another product as vendor barcode." +
					 " This product can't be edited through vendor barcode changing.")]
		InvalidBarcodeNonUniq = -10
	}
}
