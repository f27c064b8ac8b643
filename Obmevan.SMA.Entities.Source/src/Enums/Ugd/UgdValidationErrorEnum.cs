/*
 * Outcomes of checking a material's CAS value and its ingredient list: None (0) means the check
 * passed, and every other member's Description is the message for that failure, for example a
 * percentage total above 100.
 */
using System.ComponentModel;

namespace Obmevan.SMA.Entities.Source.Enums.Ugd
{
	public enum UgdValidationErrorEnum
	{
		None = 0,

		[Description("Cas value is not valid or empty")]
		Cas = 1,

		[Description("At least one ingredient should be used")]
		IngredientsCount = 2,

		[Description("Ingredients proportion values is incorrect")]
		IngredientProportion = 3,

		[Description("At least one solvent with proportion Balance is required")]
		IngredientsMolar = 4,

		[Description("Percentages should not exceed \"100\" in aggregate")]
		IngredientProportionGreaterThanHundred = 5
	}
}
