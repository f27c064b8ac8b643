/*
 * Runs the health-mode calculation over a batch of assessments and writes each result back into
 * the input object. For each assessment it cleans the data, finds the control level from the saved
 * controls, and rates hazard and then risk. It then lowers the risk for strong controls and
 * domestic use. Respiratory protection and PPE images are derived last from those adjusted values.
 * The calculators are built once in the constructor and reused on every call.
 */
using Obmevan.RiskAssessmentLogic.Calculators;
using Obmevan.RiskAssessmentLogic.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Obmevan.RiskAssessmentLogic.Helpers
{
	public class CalculationHelper
	{
		private readonly HazardRatingCalculator _hazardRatingCalculator;
		private readonly RiskRatingCalculator _riskRatingCalculator;
		private readonly RespiratoryProtectionCalculator _respiratoryProtectionCalculator;
		private readonly PPEImagesCalculator _ppeImagesCalculator;
		private RiskControl[] _savedControls;

		public CalculationHelper(RiskAssessmentCalculationManagerInitData data)
		{
			_savedControls = data.SavedControls;
			_hazardRatingCalculator = new HazardRatingCalculator(data.Codes);
			_riskRatingCalculator = new RiskRatingCalculator(data.Barrels, data.RiskTableForLiquidChemicalCalculationTable,
				data.RiskTableForSolidChemicalCalculationTable, data.UserDefinedRiskTableForLiquidChemicalCalculationTable,
				data.UserDefinedRiskTableForSolidChemicalCalculationTable, data.FrequencyOfUseLookUpTable);
			_respiratoryProtectionCalculator = new RespiratoryProtectionCalculator();
			_ppeImagesCalculator = new PPEImagesCalculator();
		}

		/// <summary>
		/// Highest Level among saved controls whose Id is listed. It is null when no ids are given
		/// or none match, since Max over an empty int? sequence yields null.
		/// </summary>
		public int? GetHealthControlLevel(IEnumerable<int> controlIds)
		{
			var controls = GetHealthControlRecords(controlIds);
			var result = default(int?);
			if (controls != null) result = controls.Max(x => (int?) x.Level);
			return result;
		}

		private IEnumerable<RiskControl> GetHealthControlRecords(IEnumerable<int> controlIds)
		{
			// Ids must be non-null; the array test only avoids copying an array before checking it
			// for items. The returned query is deferred over _savedControls.
			if (controlIds is int[] set ? set.Any() : controlIds.ToArray().Any())
				return _savedControls.Where(x => controlIds.Contains(x.Id));
			return null;
		}

		private void AdoptControlForHealthMode(RiskAssessmentForCalculationData riskAssessment)
		{
			var controls = GetHealthControlRecords(riskAssessment.Controls);
			if (controls == null) return;
			// A null RiskRating makes the comparison false. Example: a rating of 3 with a level-4
			// control becomes 1.
			if (controls.Any(control => control.Level >= riskAssessment.RiskRating))
				CalculateAdoptedRisk(riskAssessment);
		}

		private static void CalculateAdoptedRisk(RiskAssessmentForCalculationData riskAssessment)
		{
			// A rating of -1 is left as it is; otherwise the rating drops by 2 and stops at 0, so
			// 1 becomes 0.
			if (riskAssessment.RiskRating != -1)
			{
				riskAssessment.RiskRating -= 2;
				if (riskAssessment.RiskRating < 0) riskAssessment.RiskRating = 0;
			}
		}

		private static void AdoptDomesticUse(RiskAssessmentForCalculationData riskAssessment)
		{
			if (riskAssessment.DomesticUse.HasValue)
				if (riskAssessment.DomesticUse.Value)
					riskAssessment.RiskRating = 0;
		}

		public IEnumerable<RiskAssessmentForCalculationData> CalculateRiskAssessmentForHealthMode(
			IEnumerable<RiskAssessmentForCalculationData> riskAssessments)
		{
			if (riskAssessments != null)
				foreach (var e in riskAssessments)
				{
					// Order matters here. ControlLevel is set before the PPE images read it, and
					// hazardRating is passed to the risk calculator directly. Both adoptions run
					// before the ratings are read for respiratory protection and PPE images.
					// Domestic use runs last, so its 0 overrides the control adjustment.
					FixIncorrectDbData(e);
					e.ControlLevel = GetHealthControlLevel(e.Controls);
					var hazardRating = _hazardRatingCalculator.CalculateHealthHazardRating(e);
					var riskRating = _riskRatingCalculator.CalculateHealthRiskRating(e, hazardRating, e.CalculationType);
					e.HazardRating = hazardRating;
					e.RiskRating = riskRating;
					AdoptControlForHealthMode(e);
					AdoptDomesticUse(e);
					e.RespiratoryProtection = _respiratoryProtectionCalculator.CalculateRespiratoryProtection(e);
					e.PPEImages = _ppeImagesCalculator.CalculatePPEImages(e);
				}

			return riskAssessments;
		}

		private static void FixIncorrectDbData(RiskAssessmentForCalculationData entity)
		{
			if (entity.Volatility == -1) entity.Volatility = 0;
			if (entity.Dustiness == -1) entity.Dustiness = 0;
		}
	}
}
