/*
 * Only two distinct values exist: OfflineNormal and Local equal Offline (1), and SmaMode equals
 * Online (0).
 */
using System.ComponentModel;

namespace Obmevan.SMA.Entities.Source.Enums
{
	public enum UserModeEnum
	{
		[Description("Online")]
		Online = 0,
		[Description("Offline")]
		Offline = 1,
		OfflineNormal = Offline,
		Local = Offline,
		SmaMode = Online
	}
}
