/*
 * Lists the analytics events AnalyticsEventAttribute can name: one for each search and browse
 * criterion, and one for timing container synchronization.
 */
namespace Obmevan.SMA.Entities.AnalyticsEvents
{
    public enum AnalyticsEventsEnum
    {
        SearchAndBrowseSearchByMaterialName,
        SearchAndBrowseSearchByCatalogName,
        SearchAndBrowseSearchByCatalogNumber,
        SearchAndBrowseSearchByPartNumber,
        SearchAndBrowseSearchByVendor,
        SearchAndBrowseSearchByCASNO,
        SearchAndBrowseSearchByIngredients,
        SearchAndBrowseSearchByBarcode,
        TimeOfContainersSynchronization
    }
}
