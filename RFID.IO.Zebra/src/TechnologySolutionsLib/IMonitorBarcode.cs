/*
 * Raises an event for each scanned barcode and can be switched on or off.
 */
using System;
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public interface IMonitorBarcode
    {
        event EventHandler<BarcodeEventArgs> BarcodeScanned;

        bool IsEnabled { get; set; }
    }
}
