/*
 * Output record that RiskAssessmentCalculationManager.Calculate builds from each processed input.
 */
using System.Collections.Generic;

namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class RiskAssessmentCalculatedData
	{
		/// <summary>
		/// Holds the value after GetUserAdoptedHazardRating, so internal 0–4 appear as 1–5 and
		/// internal 5 appears as 0.
		/// </summary>
		public int? HazardRating { get; set; }

		public string HazardRatingText { get; set; }

		public int? RiskRating { get; set; }

		public string RiskRatingText { get; set; }

		public string PhysicalState { get; set; }

		public int RespiratoryProtection { get; set; }

		public List<int> PPEImages { get; set; }

		public int? AdoptedControlLevel { get; set; }
	}
}
