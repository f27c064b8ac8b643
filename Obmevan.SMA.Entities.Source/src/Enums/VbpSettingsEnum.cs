/*
 * Setting choices with implicit values 0 to 2; each Description holds the label shown for it.
 */
using System.ComponentModel;

namespace Obmevan.SMA.Entities.Source.Enums
{
	public enum VbpSettingsEnum
	{
		[Description("None")]
		None,
		[Description("Own database")]
		OwnDatabase,
		[Description("Own and Obmevan database")]
		OwnAndObmevanDatabase
	}
}
