/*
 * Names the barrel kinds; GetDescription returns each member's Description text in place of its
 * name.
 */
using System.ComponentModel;

namespace Obmevan.RiskAssessmentLogic.Enums
{
	public class RiskAssessmentEnums
	{
		public enum BarrelsEnum
		{

			[Description("Volatility")]
			VolatilityBarrel,
			[Description("Dustiness")]
			DustinessBarrel,
			[Description("Scale (Solid)")]
			ScaleOfUseSolidsBarrel,
			[Description("Scale (Liquid)")]
			ScaleOfUseLiquidsBarrel,
			[Description("Scale of use hours")]
			FrequencyOfUseHoursBarrel,
			[Description("Scale of use days")]
			FrequencyOfUseDaysBarrel,
			[Description("ReviewPeriod")]
			ReviewPeriodBarrel,
		}
	}
}
