/*
 * The same Ambient, Below and Above codes as the pressure enum, plus Cryogenic (3); Ambient (0) is
 * the default.
 */
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.Enums
{
	[DataContract]
	public enum WeatherConditionsTemperature
	{
		[EnumMember]
		Ambient = 0,
		[EnumMember]
		Below = 1,
		[EnumMember]
		Above = 2,
		[EnumMember]
		Cryogenic = 3
	}
}
