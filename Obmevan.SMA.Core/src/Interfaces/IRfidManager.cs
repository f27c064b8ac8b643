/*
 * Contract for an RFID reader that selects, switches, checks and disconnects Zebra devices,
 * enables or disables scanning, and raises TagsRead with lists of tag view models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SMA.Entities.Source.RFID;
using RFID.IO.Zebra;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IRfidManager
    {
        event EventHandler<List<TagViewModel>> TagsRead;

        bool IsReaderSettingsAvailable { get; }

        void EnableOrDisableScanner(bool isScannerShouldBeEnabled);

        Task<SelectRfidDeviceResponseModel> SelectRfidDevice(ZebraDevice device);

        /// <summary>
        /// Switching, checking the connection and listing devices all return the same response
        /// type, which holds a reader name and a list of devices.
        /// </summary>
        Task<ReaderNameAndListOfDevicesResponseModel> SwitchRfidReader();

        Task<ReaderNameAndListOfDevicesResponseModel> CheckRfidConnection();

        Task<ReaderNameAndListOfDevicesResponseModel> GetListOfAvailableDevices();

        void DisconnectCurrentRfidDevice();

        bool IsRfidDeviceConnectedNow();

        void ClearTagList();
    }
}
