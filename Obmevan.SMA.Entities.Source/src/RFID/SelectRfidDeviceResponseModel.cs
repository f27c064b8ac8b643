/*
 * Response with a device name and a flag telling whether an RFID device is connected.
 */
namespace Obmevan.SMA.Entities.Source.RFID
{
    public class SelectRfidDeviceResponseModel
    {
        public string DeviceName { get; set; }

        public bool IsRfidDeviceConnected { get; set; }
    }
}
