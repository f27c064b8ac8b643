/*
 * Holds one tag's read data and maps its signal strength to a relative distance value from 0 to
 * 100.
 */
namespace RFID.IO.Zebra
{
    public class Tag
    {
        public string Id { get; set; }

        public int TagSeenCount { get; set; }

        public int Rssi { get; set; }

        public int RelativeDistance { get; set; }

        public string MemoryBankData { get; set; }

        /// <summary>
        /// Clamps Rssi to -72..-22, scales the 50-step range by 2, and both stores and returns the
        /// result. For example, -47 gives 50, -80 gives 0 and -10 gives 100.
        /// </summary>
        public int CalculateDistance()
        {
            var rssi = Rssi;
            if (Rssi < -72)
            {
                rssi = -72;
            }
            if (Rssi > -22)
            {
                rssi = -22;
            }

            RelativeDistance = ((rssi + 72) * 2);
            return RelativeDistance;
        }
    }
}
