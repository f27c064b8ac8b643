namespace Obmevan.SMA.Entities.Source.Enums.Reconciliation
{
	/// <summary>
	/// None at zero marks an item with no reconciliation error.
	/// </summary>
	public enum ReconciliationItemErrorEnum
	{
		None = 0,

		/// <summary>
		///  container in database not found or hidden by some domain
		/// </summary>
		ContainerDeleted = 1,

		/// <summary>
		/// Not processed unknown errors
		/// </summary>
		UnknownError = 2,

		/// <summary>
		/// Separate from UnknownError so a failure reported by the server can be told apart from an
		/// unhandled one.
		/// </summary>
		ServerError = 3
	}
}
