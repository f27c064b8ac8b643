/*
 * Contract for starting a multi-barcode scanner with a callback receiving a string-to-int
 * dictionary, the known barcodes, a product lookup function and an optional key, and for setting
 * the scanned count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IMultiScanner
    {
        void InitializeMultiScanner(Action<Dictionary<string, int>> multiScanCallback, List<string> allBarcodes, Func<string, Task<List<CatNumberAutoCompleteResponce>>> getProductFromVBDS, string scanditKeyFromServer = "");

        void SetAmountOfScannedBarcodes(int amountOfBarcodes);
    }
}
