/*
 * Initialize builds the CalculationHelper. Calculate runs it over one or many assessments and
 * projects each into a RiskAssessmentCalculatedData with the hazard rating shifted.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Helpers;

namespace Obmevan.RiskAssessmentLogic
{
	public class RiskAssessmentCalculationManager : IRiskAssessmentCalculationManager
	{
		private CalculationHelper CalucationHelper { get; set; }

		public void Initialize(RiskAssessmentCalculationManagerInitData initializationData)
		{
			CalucationHelper = new CalculationHelper(initializationData);
		}

		public RiskAssessmentCalculatedData Calculate(RiskAssessmentForCalculationData calculationData)
		{
			// A null input, or a manager that has not been initialized, gives an empty result
			// object rather than null.
			if (calculationData != null)
				return Calculate(new List<RiskAssessmentForCalculationData>() {calculationData})?.FirstOrDefault() ??
				       new RiskAssessmentCalculatedData();
			return new RiskAssessmentCalculatedData();
		}

		public IEnumerable<RiskAssessmentCalculatedData> Calculate(
			IEnumerable<RiskAssessmentForCalculationData> calculationData)
		{
			// Before Initialize the helper is null, and so is the result. The helper's work runs
			// immediately, but the projection below runs only when the result is enumerated.
			var result = CalucationHelper?.CalculateRiskAssessmentForHealthMode(calculationData);
			return result?.Select(x => new RiskAssessmentCalculatedData()
			{
				HazardRating = GetUserAdoptedHazardRating(x.HazardRating),
				RiskRating = x.RiskRating,
				PhysicalState = x.State,
				RespiratoryProtection = x.RespiratoryProtection,
				PPEImages = x.PPEImages,
				AdoptedControlLevel = x.ControlLevel
			});
		}

		private int? GetUserAdoptedHazardRating(int? rating)
		{
			// Shifts internal ratings: 0–4 become 1–5, 5 (no scoring code) becomes 0, and -1 or
			// null pass through. Example: a best code Hazard of 3 gives 2 internally and 3 here.
			if (rating >= 0 && rating <= 4) return rating += 1;

			if (rating == 5) return 0;

			return rating;
		}
	}
}
