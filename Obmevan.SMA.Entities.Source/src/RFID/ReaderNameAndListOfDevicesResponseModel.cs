/*
 * Pairs an RFID reader name with a list of ZebraDevice objects in one response.
 */
using RFID.IO.Zebra;
using System.Collections.Generic;

namespace Obmevan.SMA.Entities.Source.RFID
{
    public class ReaderNameAndListOfDevicesResponseModel
    {
        public string RfidReaderName { get; set; }

        public List<ZebraDevice> ListOfDevices { get; set; }
    }
}
