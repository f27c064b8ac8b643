/*
 * Contract for a helper that collects scanned barcodes, looks products up through a function the
 * caller sets, and answers whether a vendor barcode is in its checked or approved lists. It
 * reports counts, recognized barcodes, lookup results per barcode and a barcode-to-quantity
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IMultiScannerMobileHelper
    {
        /// <summary>
        /// isCodeYellow defaults to false when a barcode is added.
        /// </summary>
        void PlaceNewBarcodeIntoCollection(string barcode, bool isCodeYellow = false);

        void SetGetProductAction(Func<string,Task<List<CatNumberAutoCompleteResponce>>> getProductFromVBDS);

        void InitializeDownloading(List<string> allBarcodes);


        bool IsBarcodeInListOfCheckedVendorBarcodes(string barcode);


        bool IsBarcodeInListOfApprovedVendorBarcodes(string barcode);

        /// <summary>
        /// Downloading and scanner helper info are torn down by two separate calls.
        /// </summary>
        void DestroyDownloadingProcess();

        int GetAmountOfScannedBarcodes();

        List<string> GetCollectionOfRecognizedBarcodes();

        Dictionary<string, List<CatNumberAutoCompleteResponce>> GetDictionaryOfVbdsData();
        void DestroyScannerHelperInfo();
        void PlaceCodeInDictionary(string barcode);
        void RemoveCodeFromDictionary(string barcode);

        Dictionary<string, int> GetScannedBarcodesWithQty ();
    }
}
