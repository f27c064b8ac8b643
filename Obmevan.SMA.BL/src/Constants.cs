/*
 * Holds a fixed folder id and the number of documents per search page.
 */
namespace Obmevan.SMA.BL
{
	public static class Constants
	{
		public const int ManifestFolderId = 866673;

		public const int DocumentSearchPageNumberOfDocumentsOnPage = 100;
	}
}
