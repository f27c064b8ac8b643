/*
 * Pressure relative to ambient; Ambient is 0, so it is the default value.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum WeatherConditionsPressure
	{
		[EnumMember]
		Ambient = 0,
		[EnumMember]
		Below = 1,
		[EnumMember]
		Above = 2
	}
}
