/*
 * Derives a health hazard rating for one assessment from its hazard or risk phrase codes.
 * CalculateHealthHazardRating chooses the code source from the availability flags and
 * DataUsageMode. CalculateHealthHazardRatingByCodes then splits each code string into sub-codes,
 * looks each one up in the matching inner dictionary of Codes and keeps the highest Hazard value.
 * That maximum is returned less one. The result is 5 when nothing scored and -1 when MsdsId is
 * null.
 */
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;
using Obmevan.RiskAssessmentLogic.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Obmevan.RiskAssessmentLogic.Calculators
{
	public class HazardRatingCalculator
	{
		public const char RISK_CODES_SPLITTER = '/';
		public const char HAZARD_CODES_SPLITTER = '+';
		public const string HAZARD_CODE_CHARACTER = "H";
		public const string RISK_CODE_CHARACTER = "R";
		public const char RISK_CODE_SUB_CATEGORY_START_CHAR = '(';

		/// <summary>
		/// The outer key is a CodeType description (see GetCodesCollection) and the inner key is
		/// the code text; a missing outer key makes the indexer throw.
		/// </summary>
		public Dictionary<string, Dictionary<string, RiskAssessmentCodeModel>> Codes { get; set; }

		/// <summary>
		/// Matches the first run of letters, which SplitCodeIntoSubCodes puts back on later pieces
		/// that are bare numbers.
		/// </summary>
		private readonly Regex _codeStartStringRegex = new Regex(@"([A-Za-z]+)");

		public HazardRatingCalculator(Dictionary<string, Dictionary<string, RiskAssessmentCodeModel>> codes)
		{
			Codes = codes;
		}

		public int CalculateHealthHazardRating(RiskAssessmentForCalculationData riskAssessment)
		{
			if (riskAssessment.MsdsId == null)
				return -1;
			// Ugd data sends the assessment to the available-data path before DataUsageMode is
			// looked at.
			if (riskAssessment.HasUgdDataAvailable)
				return CalculateHazardRatingBasedOnAvailableData(riskAssessment);

			switch (riskAssessment.DataUsageMode)
			{
				case VgdOption.ForceGold:
					return CalculateHazardRatingBasedOnRiskCodes(riskAssessment);
				case VgdOption.ForceVGD:
					return CalculateHazardRatingBasedOnAvailableData(riskAssessment);
				case VgdOption.PreferGold:
					if (riskAssessment.HasGoldDataAvailable)
						return CalculateHazardRatingBasedOnRiskCodes(riskAssessment);
					return CalculateHazardRatingBasedOnAvailableData(riskAssessment);
				case VgdOption.PreferVGD:
					if (riskAssessment.HasVgdDataAvailable || riskAssessment.HasUgdDataAvailable)
						return CalculateHazardRatingBasedOnAvailableData(riskAssessment);
					return CalculateHazardRatingBasedOnRiskCodes(riskAssessment);
				// Unlisted modes fall back to risk codes, as ForceGold does.
				default:
					return CalculateHazardRatingBasedOnRiskCodes(riskAssessment);
			}
		}

		public string ExtractCodeFromString(string code, bool isRiskCode)
		{
			// Hazard codes are looked up whole; risk codes lose everything from the first '(' on,
			// so "R20(a)" becomes "R20".
			if (!isRiskCode)
				return code;
			var array = code.Split(RISK_CODE_SUB_CATEGORY_START_CHAR);
			return array[0];
		}

		public int GetHealthHazardRatingForCode(string code, IReadOnlyDictionary<string, RiskAssessmentCodeModel> codes,
			bool isRiskCode)
		{
			var result = 0;
			code = ExtractCodeFromString(code, isRiskCode);

			// Unknown codes and codes with a null Hazard both score 0, which the caller's running
			// maximum ignores.
			if (!codes.ContainsKey(code))
				return result;

			var riskModel = codes[code];
			if (riskModel.Hazard != null)
				result = riskModel.Hazard.Value;

			return result;
		}

		/// <summary>
		/// Returns the first piece, the whole string, then each later piece with the letter prefix
		/// added when it is missing. With '/' the string "R36/37/38" gives R36, R36/37/38, R37 and
		/// R38, so a combined code that is listed as its own entry is matched too.
		/// </summary>
		public IEnumerable<string> SplitCodeIntoSubCodes(string code, char splitter)
		{
			var searchCodeStartText = _codeStartStringRegex.Match(code).Value;
			var arrayForIteration = code.Split(splitter);
			var result = new List<string> {arrayForIteration.First(), code};
			foreach (var codePiece in arrayForIteration.Skip(1))
			{
				var property = codePiece;
				if (!codePiece.StartsWith(searchCodeStartText))
					property = searchCodeStartText + codePiece;

				result.Add(property);
			}

			return result;
		}

		public int CalculateHealthHazardRatingByCodes(IEnumerable<string> assessmentCodes,
			IReadOnlyDictionary<string, RiskAssessmentCodeModel> codesCollection, char codesSplitter, string codeCharacter,
			bool riskCodes)
		{
			var result = 0;

			if (assessmentCodes != null)
				foreach (var assessmentCodesString in assessmentCodes)
				{
					var codes = SplitCodeIntoSubCodes(assessmentCodesString, codesSplitter);
					foreach (var code in codes)
					{
						var currentResult = GetHealthHazardRatingForCode(code, codesCollection, riskCodes);
						result = Math.Max(result, currentResult);
					}
				}

			// Returns the maximum less one, so a best Hazard of 3 gives 2. Null or empty input, or
			// no positive score, gives 5.
			if (result != 0)
				return (result - 1);

			return 5;
		}

		private int CalculateHazardRatingBasedOnRiskCodes(RiskAssessmentForCalculationData entity)
		{
			return CalculateHazardRatingBasedOnRiskCodes(entity.RiskCodes);
		}

		private int CalculateHazardRatingBasedOnRiskCodes(IEnumerable<string> riskCodes)
		{
			return CalculateHealthHazardRatingByCodes(riskCodes, GetCodesCollection(CodeType.Risk), RISK_CODES_SPLITTER,
				RISK_CODE_CHARACTER, true);
		}

		private int CalculateHazardRatingBasedOnHazardCodes(IEnumerable<string> hazardCodes)
		{
			return CalculateHealthHazardRatingByCodes(hazardCodes, GetCodesCollection(CodeType.Hazard), HAZARD_CODES_SPLITTER,
				HAZARD_CODE_CHARACTER, false);
		}

		/// <summary>
		/// Hazard codes win over risk codes when both exist. Both lists must be non-null, because
		/// Any is called on them directly.
		/// </summary>
		private int CalculateHazardRatingBasedOnAvailableData(RiskAssessmentForCalculationData entity)
		{
			var hazardCodes = entity.HazardCodes;
			if (hazardCodes.Any())
				return CalculateHazardRatingBasedOnHazardCodes(hazardCodes);
			var riskCodes = entity.RiskCodes;
			if (riskCodes.Any())
				return CalculateHazardRatingBasedOnRiskCodes(riskCodes);
			return 5;
		}

		/// <summary>
		/// Selects the inner dictionary by the enum's Description text, or by its name when it has
		/// none.
		/// </summary>
		private IReadOnlyDictionary<string, RiskAssessmentCodeModel> GetCodesCollection(CodeType codeType)
		{
			return Codes[codeType.GetDescription()];
		}
	}
}
