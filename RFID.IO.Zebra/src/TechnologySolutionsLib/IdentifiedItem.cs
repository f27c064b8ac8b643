using System;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    /// <summary>
    /// A transponder or barcode identifier as first seen, with how often it has been seen since.
    /// </summary>
    public class IdentifiedItem
    {
        public IdentifiedItem(string identifier, DateTime timestamp, double normalizedSignal = 0)
        {
            Identifier = identifier;
            Timestamp = timestamp;
            NormalizedSignal = normalizedSignal;
            SeenCount = 1;
        }

        public string Identifier { get; }

        public DateTime Timestamp { get; }

        public double NormalizedSignal { get; }

        public int SeenCount { get; set; }
    }
}
