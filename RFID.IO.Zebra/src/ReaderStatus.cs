/*
 * A snapshot of inventory progress (rounds, tags counted, elapsed milliseconds and battery state)
 * delivered through StatusEvent.
 */
using RFID.IO.Zebra.Model;

namespace RFID.IO.Zebra
{
    public class ReaderStatus
    {
        public int Rounds { get; set; }

        public int TotalTags { get; set; }

        public long TimeMs { get; set; }

        public BatteryInfo BatteryInfo { get; set; }
    }
}
