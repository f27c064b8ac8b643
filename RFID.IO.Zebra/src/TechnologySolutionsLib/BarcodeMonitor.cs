/*
 * Wraps a BarcodeCommand so it can sit in the ASCII command pipeline. Received lines are handed to
 * the command's responder, which raises BarcodeReceived, and while IsEnabled is true that event is
 * re-raised as BarcodeScanned.
 */
using System;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class BarcodeMonitor : IMonitorBarcode, IAsciiCommandResponder
    {
        public BarcodeMonitor()
        {
            this.IsEnabled = true;
            this.barcode = new BarcodeCommand();
            this.barcode.BarcodeReceived += (sender, e) =>
               {
                   // When the monitor is disabled, barcodes are still parsed but are dropped here.
                   if (this.IsEnabled)
                   {
                       this.OnBarcodeReceived(e);
                   }
               };
        }

        public event EventHandler<BarcodeEventArgs> BarcodeScanned;

        public bool IsEnabled { get; set; }

        bool IAsciiCommandResponder.ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable)
        {
            // The inner responder's result is passed back unchanged.
            var responder = this.barcode.Responder as IAsciiCommandResponder;
            return responder.ProcessReceivedLine(line, moreLinesAvailable);
        }

        protected virtual void OnBarcodeReceived(BarcodeEventArgs e)
        {
            // The delegate is copied to a local so the null check and the call see the same
            // delegate, even if a handler unsubscribes in between.
            EventHandler<BarcodeEventArgs> handler = this.BarcodeScanned;
            if (handler != null)
                handler(this, e);
        }

        BarcodeCommand barcode;
    }
}
