/*
 * Bundles everything CalculationHelper needs to build its calculators. The code dictionaries go to
 * hazard rating, and the risk tables, frequency table and barrels go to RiskRatingCalculator.
 */
using System.Collections.Generic;

namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class RiskAssessmentCalculationManagerInitData
	{
		public Dictionary<string, Dictionary<string, RiskAssessmentCodeModel>> Codes { get; set; }

		public byte[][][][] RiskTableForLiquidChemicalCalculationTable { get; set; }
		public byte[][][][] RiskTableForSolidChemicalCalculationTable { get; set; }
		public byte[][][][] UserDefinedRiskTableForLiquidChemicalCalculationTable { get; set; }
		public byte[][][][] UserDefinedRiskTableForSolidChemicalCalculationTable { get; set; }
		public byte[][] FrequencyOfUseLookUpTable { get; set; }
		public Dictionary<string, Barrel> Barrels { get; set; }

		/// <summary>
		/// Searched by Id to find the controls an assessment selects; their highest Level becomes
		/// its control level.
		/// </summary>
		public RiskControl[] SavedControls { get; set; }
	}
}
