/*
 * Contract for creating inventory items from a catalogue-number auto-complete response or from a
 * search result, and for building fake response data for a barcode.
 */
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IVbsManager
    {
        void CreateNewItemsBasedOnVendorBarcodesSource(CatNumberAutoCompleteResponce response, UpdateInvetoryItemInfo actualInfo);

        void GenerateTempNonUniqObject(SearchUserInputResult searchResult, UpdateInvetoryItemInfo actualInfo);

        CatNumberAutoCompleteResponce CreateFakeDataForTests(string barcode);
    }
}
