/*
 * Keeps a deduplicated, observable list of scanned barcodes, fed by the scanner's BarcodeScanned
 * event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class BarcodeInventory
    {
        public BarcodeInventory(IMonitorBarcode barcode)
        {
            barcode.BarcodeScanned += (sender, e) => AddBarcode(e.Barcode);

            Identifiers = new ObservableCollection<IdentifiedItem>();
        }

        /// <summary>
        /// Matches by exact, case-sensitive string comparison with a linear search. A new barcode
        /// is added with the current local time, while a repeat only raises that item's SeenCount.
        /// </summary>
        public void AddBarcode(string identifier)
        {
            var item = Identifiers.Where(x => x.Identifier == identifier).FirstOrDefault();
            if (item is null)
                Identifiers.Add(new IdentifiedItem(identifier, DateTime.Now));

            else
                item.SeenCount++;

        }

        /// <summary>
        /// Empties the same collection instance, so views bound to Identifiers keep working.
        /// </summary>
        public void Clear()
        {
            Identifiers.Clear();
        }

        public ObservableCollection<IdentifiedItem> Identifiers { get; private set; }
    }
}
