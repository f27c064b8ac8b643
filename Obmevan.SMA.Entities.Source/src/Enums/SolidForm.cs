/*
 * States a solid can be supplied in; every member is an EnumMember, and None (0) is the default.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum SolidForm
	{
		[EnumMember]
		None = 0,

		[EnumMember]
		Molten = 1,

		[EnumMember]
		Solution = 2,

		[EnumMember]
		InPowderedForm = 3
	}
}
