/*
 * Name, address and password that identify a reader for ConnectReader and ConnectReaderAsync.
 */
namespace RFID.IO.Zebra
{
    public class ZebraDevice
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public string Password { get; set; }
    }
}
