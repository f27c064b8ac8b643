/*
 * How an ingredient proportion is expressed; each Description holds the short unit symbol, "%" or
 * "M.".
 */
using System.ComponentModel;

namespace Obmevan.SMA.Entities.Source.Enums.Ugd
{
	public enum UgdIngredientsProportionTypeEnum
	{
		[Description("%")]
		Percentage = 0,
		[Description("M.")]
		Molar = 1
	}
}
