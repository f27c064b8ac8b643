/*
 * Holds a named barrel and its values keyed by string. Each value carries display text,
 * calculation and database numbers, and the ids of its table and barrel.
 */
using Obmevan.RiskAssessmentLogic.Enums;
using System.Collections.Generic;

namespace Obmevan.RiskAssessmentLogic.Entities
{
	public class Barrel
	{
		public string Name { get; set; }

		public string Id { get; set; }

		public Dictionary<string, BarrelValue> Values { get; set; }
	}

	public class BarrelValue
	{
		public string TableId { get; set; }

		public string BarrelId { get; set; }

		public string Text { get; set; }

		public int CalculationValue { get; set; }

		public string TableForCalculation { get; set; }

		public int DatabaseValue { get; set; }

		/// <summary>
		/// Parses BarrelId and gives 0 when it is null or not an integer, so "12" gives 12 and
		/// "abc" gives 0.
		/// </summary>
		public int Id
		{
			get
			{
				var result = 0;
				int.TryParse(BarrelId, out result);
				return result;
			}
		}
	}
}
