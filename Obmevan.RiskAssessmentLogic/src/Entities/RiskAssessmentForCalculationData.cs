/*
 * Carries one assessment's inputs into CalculationHelper, and through its internal properties the
 * results written back for the manager to copy out.
 */
using Obmevan.RiskAssessmentLogic.Enums;
using System.Collections.Generic;

namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class RiskAssessmentForCalculationData
	{
		/// <summary>
		/// Consulted only when HasUgdDataAvailable is false. It decides whether risk codes alone or
		/// the available hazard-then-risk codes are rated.
		/// </summary>
		public VgdOption DataUsageMode { get; set; }

		public bool HasGoldDataAvailable { get; set; }

		public bool HasVgdDataAvailable { get; set; }
		public bool HasUgdDataAvailable { get; set; }

		public long? MsdsId { get; set; }

		public List<string> HazardCodes { get; set; }

		public List<string> RiskCodes { get; set; }

		/// <summary>
		/// Compared with "solid" to choose between DustinessText and VolatilityText for respiratory
		/// protection.
		/// </summary>
		public string State { get; set; }

		public double? MeltingPoint { get; set; }

		public double? BoilingPoint { get; set; }

		public int? OperatingTemperature { get; set; }

		public int FrequencyOfUseDaysBarrel { get; set; }

		public int FrequencyOfUseHoursBarrel { get; set; }

		public int ScaleOfUse { get; set; }
		public string ScaleOfUseText { get; set; }

		public int Dustiness { get; set; }
		public string DustinessText { get; set; }

		public int Volatility { get; set; }
		public string VolatilityText { get; set; }

		/// <summary>
		/// True forces the risk rating to 0 and the PPE list to empty; false and null change
		/// neither.
		/// </summary>
		public bool? DomesticUse { get; set; }

		public RiskAssessmentCalculationTypeEnum CalculationType { get; set; }

		public List<int> Controls { get; set; }

		public List<int> PPEImages { get; set; }

		public List<int> TaskPPEImages { get; set; }

		/// <summary>
		/// Written during CalculateRiskAssessmentForHealthMode; RiskRating here already includes
		/// the control and domestic-use adjustments.
		/// </summary>
		internal int? HazardRating { get; set; }

		internal int? RiskRating { get; set; }

		internal int RespiratoryProtection { get; set; }

		internal int? ControlLevel { get; set; }
	}
}
