// Stands for the ASCII protocol SDK's transponder and barcode results, parameter values and
// library limits.
using System;

namespace TechnologySolutions.Rfid.AsciiProtocol
{
    public class TransponderData
    {
        public string Epc { get; set; }

        public int? Rssi { get; set; }

        public DateTime Timestamp { get; set; }

        public string ReadData { get; set; }

        public int? WordsWritten { get; set; }
    }

    public class TransponderDataEventArgs : EventArgs
    {
        public TransponderDataEventArgs(TransponderData transponder, bool moreAvailable)
        {
            Transponder = transponder;
            MoreAvailable = moreAvailable;
        }

        public TransponderData Transponder { get; }

        /// <summary>True while more transponders of the same reply follow.</summary>
        public bool MoreAvailable { get; }
    }

    public class BarcodeEventArgs : EventArgs
    {
        public BarcodeEventArgs(string barcode) => Barcode = barcode;

        public string Barcode { get; }
    }

    public enum TriState { NotSpecified, Yes, No }

    /// <summary>Memory banks of a transponder, numbered as the reader numbers them.</summary>
    public enum Databank { Epc, Tid, User }

    public enum SelectAction { DeassertSetBNotAssertSetA }

    public enum SelectTarget { Session1 = 1 }

    public enum QuerySelect { All }

    public enum QuerySession { Session1 = 1 }

    public enum QueryTarget { A, B }

    /// <summary>Output power limits (dBm) of the connected reader.</summary>
    public class LibraryConfiguration
    {
        public static LibraryConfiguration Current { get; set; }

        public int MaximumOutputPower { get; private set; }

        public int MinimumOutputPower { get; private set; }

        /// <summary>Every reader of this family spans 10..29 dBm.</summary>
        public static LibraryConfiguration ConfigurationForDevice(string serialNumber, Version firmware) =>
            new LibraryConfiguration { MinimumOutputPower = 10, MaximumOutputPower = 29 };
    }
}
