namespace Obmevan.SMA.Entities.Source.Enums.Stocktake
{
	/// <summary>
	/// Current status for stocktake container
	/// </summary>
	public enum StocktakeContainerStatusEnum
	{
		/// <summary>
		/// Barcode scanned, but still not processed on Stocktake.FindContainer
		/// </summary>
		Pending = 0,
		/// <summary>
		/// Located, Found and Quarantine carry no documented processing step; only the members with
		/// summaries have described server calls.
		/// </summary>
		Located = 1,
		Found = 2,
		Quarantine = 3,
		/// <summary>
		/// This container is missing. Barcode has been scanned. 
		/// res = Stocktake.FindContainer (on online mode and after synchronization on offline mode)
		///response ContainerInfo with only barcode, without container RFID and errors from FindContainer
		/// </summary>
		MissingPending = 4,
		/// <summary>
		/// This container is missing, this has been marked by user on application
		/// res = Stocktake.SetContainerLost
		/// response = changed applications status for container, but container will be not removed from IDB (only after on server will be additional mark)
		/// </summary>
		MissingMarkLost = 5,
		/// <summary>
		/// None is six, not zero, so a default-initialized status reads as Pending, not None.
		/// </summary>
		None = 6,
		All = 7,
		Expected = 8,
		Unexpected = 9,
		Missing = 10,
		Lost = 11
	}
}
