/*
 * Carries the outcome of a search on user input: the found product and container as base types,
 * the scanned barcode, and flags about edits, vendor scans and folder matches. It has no table
 * attribute.
 */
using Obmevan.SMA.Database.Schema.Bases;

namespace Obmevan.SMA.Database.Schema.Search
{
    public class SearchUserInputResult
    {
        public BaseProduct Product { get; set; }
        public BaseContainer Container { get; set; }
        public bool IsEditExist { get; set; }
        public bool IsVendorBarcodeScanned { get; set; }
        public string ScannedBarcode { get; set; }

        public bool IsFolderIdMatchWithRequested { get; set; }
        public bool IsProductContainerPairShouldBeCreated { get; set; }
        public bool IsContainerPresentedIndifferentFolders { get; set; }
        /// <summary>
        /// This list is null until a caller assigns it.
        /// </summary>
        public System.Collections.Generic.List<string> FolderNamesWhereContainerPresented { get; set; }
    }
}
