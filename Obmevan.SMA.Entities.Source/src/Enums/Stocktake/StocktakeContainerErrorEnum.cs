namespace Obmevan.SMA.Entities.Source.Enums.Stocktake
{
	/// <summary>
	/// Specify error, associated with manual search product on barcode
	/// </summary>
	public enum StocktakeContainerErrorEnum
	{
		/// <summary>
		/// None is the only member, so every value this enum can hold reports no error.
		/// </summary>
		None = 0
	}
}
