/*
 * Sources for vendor barcodes, with explicit values 0 to 3, each an EnumMember written by name.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum VendorBarcodesSource
	{
		[EnumMember]
		None = 0,
		[EnumMember]
		Own = 1,
		[EnumMember]
		OwnAndObmevan = 2,
		[EnumMember]
		MappingNetwork = 3
	}
}
