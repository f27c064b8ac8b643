/*
 * Battery level, charging flag and cause string reported by a reader.
 */
namespace RFID.IO.Zebra.Model
{
    public class BatteryInfo
    {
        public string Cause { get; set; }

        public bool Charging { get; set; }

        public int Level { get; set; }
    }
}
