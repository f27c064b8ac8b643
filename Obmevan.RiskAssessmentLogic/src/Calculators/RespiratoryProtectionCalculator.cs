/*
 * Maps an assessment's hazard rating, scale of use and dustiness or volatility text to a
 * respiratory protection value from a fixed 6×3×3 table. Each text field is turned into an index
 * from 0 to 2. The table is built once and shared by all instances.
 */
using Obmevan.RiskAssessmentLogic.Data;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;

namespace Obmevan.RiskAssessmentLogic.Calculators
{
	public class RespiratoryProtectionCalculator
	{
		public const string SOLID = "solid";

		/// <summary>
		/// Built on first access through RespiratoryProtectionData and reused after that.
		/// </summary>
		private static short[][][] _respiratoryProtectionData;

		private static short[][][] RespiratoryProtectionData
		{
			get { return _respiratoryProtectionData ?? (_respiratoryProtectionData = GetRespiratoryProtectionData()); }
		}

		public short CalculateRespiratoryProtection(RiskAssessmentForCalculationData entity)
		{
			var data = RespiratoryProtectionData;
			// A null rating reads row 0. The rating indexes the first dimension, so it must be 0–5
			// unless it is one of the two values returned early below.
			var haz = entity.HazardRating ?? 0;
			var scale = entity.State == SOLID ? entity.ScaleOfUseText : entity.ScaleOfUseText;
			// Solid states use DustinessText and all other states use VolatilityText. The chosen
			// text must be non-null and is lowercased, so "Powder" and "powder" both give 2.
			var granularity = entity.State == SOLID
				? entity.DustinessText.ToLowerInvariant()
				: entity.VolatilityText.ToLowerInvariant();
			short s = 0, g = 0;
			switch (granularity)
			{
				case "powder":
				case "nanos":
				case "high":
					g = 2;
					break;
				case "crystal":
				case "medium":
					g = 1;
					break;
				case SOLID:
				case "low":
					g = 0;
					break;
				default:
					g = 0;
					break;
			}

			// Scale text is matched as given, without lowercasing, and unknown values fall to
			// index 0 like the small units.
			switch (scale)
			{
				case "tonnes":
					s = 2;
					break;
				case "litres":
				case "kilograms":
					s = 1;
					break;
				case "grams":
				case "micrograms":
				case "microlitres":
				case "mililitres":
					s = 0;
					break;
				default:
					s = 0;
					break;
			}

			// Checked after both switches but before indexing, so these ratings return 0 whatever
			// the other inputs are. Example: rating 3, solid, "powder" and "tonnes" read
			// data[3][2][2].
			if (haz == 255 || haz == -1)
				return 0;
			return data[haz][s][g];
		}

		private static short[][][] GetRespiratoryProtectionData()
		{
			// Index order is [hazard rating][scale][granularity], and every cell is set explicitly
			// below.
			var result = new short[6][][];
			for (var i = 0; i < 6; i++)
			{
				result[i] = new short[3][];
				for (var j = 0; j < 3; j++)
				{
					result[i][j] = new short[3];
				}
			}

			result[0][0][0] = 0;
			result[0][0][1] = 0;
			result[0][0][2] = 0;
			result[0][1][0] = 0;
			result[0][1][1] = 4;
			result[0][1][2] = 10;
			result[0][2][0] = 4;
			result[0][2][1] = 10;
			result[0][2][2] = 20;
			result[1][0][0] = 0;
			result[1][0][1] = 4;
			result[1][0][2] = 4;
			result[1][1][0] = 0;
			result[1][1][1] = 10;
			result[1][1][2] = 20;
			result[1][2][0] = 10;
			result[1][2][1] = 20;
			result[1][2][2] = 40;
			result[2][0][0] = 0;
			result[2][0][1] = 4;
			result[2][0][2] = 4;
			result[2][1][0] = 10;
			result[2][1][1] = 10;
			result[2][1][2] = 20;
			result[2][2][0] = 20;
			result[2][2][1] = 20;
			result[2][2][2] = 40;
			result[3][0][0] = 10;
			result[3][0][1] = 20;
			result[3][0][2] = 40;
			result[3][1][0] = 20;
			result[3][1][1] = 40;
			result[3][1][2] = 40;
			result[3][2][0] = 20;
			result[3][2][1] = 40;
			result[3][2][2] = 2000;
			result[4][0][0] = 10;
			result[4][0][1] = 20;
			result[4][0][2] = 40;
			result[4][1][0] = 20;
			result[4][1][1] = 40;
			result[4][1][2] = 40;
			result[4][2][0] = 20;
			result[4][2][1] = 40;
			result[4][2][2] = 2000;
			result[5][0][0] = 0;
			result[5][0][1] = 0;
			result[5][0][2] = 0;
			result[5][1][0] = 0;
			result[5][1][1] = 0;
			result[5][1][2] = 0;
			result[5][2][0] = 0;
			result[5][2][1] = 0;
			result[5][2][2] = 0;
			return result;
		}
	}
}
