/*
 * Wraps the shared Zebra reader singleton, CrossZebraReader.Current, for the app. The constructor
 * subscribes to its events. The other methods list readers, switch between the Emdk and Rfd40
 * SDKs, and connect or disconnect one chosen device. Pressing the trigger starts an inventory and
 * releasing it stops the inventory. Each batch of read tags is turned into TagViewModel items, and
 * only tags not yet in _tagsCount are raised through TagsRead. DeviceName and
 * IsRfidDeviceConnected are written both by the connect and disconnect methods and by the reader's
 * connection event. EnableOrDisableScanner(true) resets the seen tags before a scan.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Entities.Source.RFID;
using Obmevan.SMA.Entities.Source.SDS;
using Obmevan.SMA.Services;
using Obmevan.SMA.Database;
using static RFID.IO.Zebra.CrossZebraReader;
using Xamarin.Forms;
using RFID.IO.Zebra;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;

namespace Obmevan.SMA.BL.Managers
{
    /// <summary>
    /// Rfid management for handling all tasks related to rfid.
    /// </summary>
    public class RfidManager : IRfidManager
    {
        #region Properties

        /// <summary>
        /// Filled by each of the three listing methods from GetAvailableReadersAsync.
        /// SwitchRfidReader empties it before it changes the SDK.
        /// </summary>
        public List<ZebraDevice> ListOfAvailableDevices { get; set; }
        
        /// <summary>
        /// Text form of the active ReaderSdk value. For example, after switching from Emdk it holds
        /// "Rfd40".
        /// </summary>
        public string RfidReaderName { get; set; }

        public string DeviceName { get; set; }

        public bool IsRfidDeviceConnected { get; set; }

        //get info about current rfid device connection for check inventory container to rfid device tag
        public ZebraDevice CurrentRfidDevice { get; set; }

        /// <summary>
        /// Prefix for DeviceName. Every DeviceName assignment puts it before ": " and then either
        /// the device name or nothing.
        /// </summary>
        private string _deviceNameTxt;

        /// <summary>
        /// Keyed by tag Id. Reader_TagRead treats an Id that has no key as a new tag, so emptying
        /// this map makes every tag count as new on the next read.
        /// </summary>
        private Dictionary<string, TagViewModel> _tagsCount = new Dictionary<String, TagViewModel>();

        public List<TagViewModel> TagList { get; set; }

        /// <summary>
        /// Raised once per TagRead batch with only the tags first seen in that batch. The list can
        /// be empty.
        /// </summary>
        public event EventHandler<List<TagViewModel>> TagsRead;

        /// <summary>
        /// Returns true only for the Rfd40 SDK. A null Current, None, Emdk and any other value give
        /// false.
        /// </summary>
        public bool IsReaderSettingsAvailable
        {
            get
            {
                if (CrossZebraReader.Current == null)
                    return false;

                switch (CrossZebraReader.Current.Reader)
                {
                    case ReaderSdk.None:
                        return false;
                    case ReaderSdk.Emdk:
                        return false;
                    case ReaderSdk.Rfd40:
                        return true;
                    default:
                        return false;
                }
            }
        }

        #endregion

        #region Construct

        /// <summary>
        /// Initializes a new instance of the <see cref="RfidManager" /> class.
        /// </summary>
        public RfidManager(IServiceClient serviceClient, ILocalStorage localStorage, ILogging logger)
        {
            // Uses CrossZebraReader.Current without a null check, so it must exist when the
            // manager is built, unlike in IsReaderSettingsAvailable.
            CrossZebraReader.Current.ReaderAppearanceEvent += Reader_ReaderAppearanceEvent;
            CrossZebraReader.Current.ReaderConnectionEvent += Reader_ReaderConnectionEvent;
            CrossZebraReader.Current.StatusEvent += Reader_StatusEvent;
            CrossZebraReader.Current.TagRead += Reader_TagRead;
            CrossZebraReader.Current.TriggerEvent += Reader_TriggerEvent;
        }

        /// <summary>
        /// Enable or disable physical scan.
        /// </summary>
        public void EnableOrDisableScanner(bool isScannerShouldBeEnabled)
        {
            // The flag is passed on for both values, but only enabling resets the tag state.
            RfidReader.IsRfidScanProcessActivated = isScannerShouldBeEnabled;
            if (isScannerShouldBeEnabled)
            {
                // Starting a scan replaces the seen-tag map and the emergency EPC list, so tags
                // from an earlier scan are reported as new again.
                _tagsCount = new Dictionary<String, TagViewModel>();
                RfidReader.TransponderEpcEmergencyList = new List<string>();
            }
        }

        /// <summary>
        /// Gets the list of readers.
        /// </summary>
        /// <returns>The list of readers.</returns>
        public async Task<ReaderNameAndListOfDevicesResponseModel> GetListOfAvailableDevices()
        {
            // Any failure is written to the console and gives a null result, so callers must check
            // for null.
            try
            {
                ListOfAvailableDevices = await CrossZebraReader.Current.GetAvailableReadersAsync();

                // RfidReaderName is left empty here. CheckRfidConnection instead fills it from the
                // active SDK.
                return new ReaderNameAndListOfDevicesResponseModel
                {
                    ListOfDevices = ListOfAvailableDevices,
                    RfidReaderName = ""
                };
            }
            catch (Exception exception)
            {
                Console.WriteLine("GetListOfAvailableDevices something went wrong! Message: " + exception.Message +
                                  " \n StackTrace: " + exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Gets the list of readers.
        /// </summary>
        /// <returns>The list of readers.</returns>
        public async Task<ReaderNameAndListOfDevicesResponseModel> CheckRfidConnection()
        {
            try
            {
                // The SDK name is stored before the device query. If that query throws, the name
                // is still updated, though the method returns null.
                RfidReaderName = CrossZebraReader.Current.Reader.ToString();

                ListOfAvailableDevices = await CrossZebraReader.Current.GetAvailableReadersAsync();                              

                return new ReaderNameAndListOfDevicesResponseModel
                {
                    ListOfDevices = ListOfAvailableDevices,
                    RfidReaderName = RfidReaderName
                };
            }
            catch (Exception exception)
            {
                Console.WriteLine("CheckRfidConnection something went wrong! Message: " + exception.Message +
                                  " \n StackTrace: " + exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Switchs the RFID reader usage.
        /// </summary>
        public async Task<ReaderNameAndListOfDevicesResponseModel> SwitchRfidReader()
        {
            // Emptied before the switch, so a failed switch leaves an empty list and returns null.
            ListOfAvailableDevices = new List<ZebraDevice>();
            try
            {
                // Toggles the SDK: Emdk becomes Rfd40, and any other value, including None and
                // Rfd40, becomes Emdk.
                if (CrossZebraReader.Current.Reader == ReaderSdk.Emdk)
                {
                    await CrossZebraReader.ChangeSdk(ReaderSdk.Rfd40);
                }
                else
                {
                    await CrossZebraReader.ChangeSdk(ReaderSdk.Emdk);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("SwitchRfidReaderCommand something went wrong! Message: " + exception.Message +
                                  " \n StackTrace: " + exception.StackTrace);
                return null;
            }

            // These steps run outside the try block. An exception while listing readers after a
            // switch therefore reaches the caller instead of producing null.
            RfidReaderName = CrossZebraReader.Current.Reader.ToString();
            ListOfAvailableDevices = await CrossZebraReader.Current.GetAvailableReadersAsync();

            return new ReaderNameAndListOfDevicesResponseModel
            {
                ListOfDevices = ListOfAvailableDevices,
                RfidReaderName = RfidReaderName
            };
        }

        /// <summary>
        /// Select and connect rfid device (RFD40)
        /// </summary>
        public async Task<SelectRfidDeviceResponseModel> SelectRfidDevice(ZebraDevice device)
        {
            // Any existing connection is dropped first, even when the same device is chosen again
            // or device is null.
            if (CrossZebraReader.Current.IsConnected)
            {
                CrossZebraReader.Current.Disconnect(false);
            }

            if (device != null)
            {
                // Stored before connecting so that Reader_ReaderConnectionEvent can read its Name
                // when the reader reports the connection.
                CurrentRfidDevice = device;

                try
                {
                    await CrossZebraReader.Current.ConnectReaderAsync(device);
                    if (CrossZebraReader.Current.IsConnected)
                    {
                        // A successful connection empties the seen-tag map, so tags read through
                        // the new device are reported as new.
                        _tagsCount.Clear();
                        DeviceName = _deviceNameTxt + ": " + device.Name;
                    }
                    else
                    {
                        DeviceName = _deviceNameTxt + ": ";
                    }

                    // This flag follows the connection state the reader reports after the
                    // connect call; an exception also sets it to false here.
                    IsRfidDeviceConnected = CrossZebraReader.Current.IsConnected;
                }
                catch (Exception ex)
                {
                    // The error is reported to App Center Crashes and the method returns null
                    // instead of a model. CurrentRfidDevice still points at the device that
                    // failed.
                    IsRfidDeviceConnected = false;
                    Crashes.TrackError(ex);
                    return null;
                }
            }
            else
            {
                DeviceName = _deviceNameTxt + ": ";
                IsRfidDeviceConnected = false;
            }

            // For example, a connected device named X gives DeviceName equal to _deviceNameTxt +
            // ": X" and IsRfidDeviceConnected true. A null device gives just the prefix and false.
            return new SelectRfidDeviceResponseModel
            {
                DeviceName = DeviceName,
                IsRfidDeviceConnected = IsRfidDeviceConnected
            };
        }
        
        /// <summary>
        /// Disconnect current rfid device.
        /// </summary>
        public void DisconnectCurrentRfidDevice()
        {
            // Does nothing while the reader reports no connection, so CurrentRfidDevice and
            // DeviceName keep their values.
            if (CrossZebraReader.Current.IsConnected)
            {
                CrossZebraReader.Current.Disconnect(false);
                CurrentRfidDevice = null;
                DeviceName = _deviceNameTxt + ": ";
                IsRfidDeviceConnected = false;
            }
        }

        /// <summary>
        /// Check if rfid device is connected now.
        /// </summary>
        public bool IsRfidDeviceConnectedNow()
        {
            // Asks the reader directly. The answer can differ from the IsRfidDeviceConnected
            // property if no select call or connection event has updated that property.
            return CrossZebraReader.Current.IsConnected;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empties the view list, the seen-tag map and the reader's own tag store. The
        /// null-conditional calls skip a TagList that was never assigned.
        /// </summary>
        public void ClearTagList()
        {
            TagList?.Clear();
            _tagsCount?.Clear();
            CrossZebraReader.Current.ExecuteTagClear();
        }

        #endregion

        #region Event Handling

        private void Reader_TriggerEvent(object sender, bool e)
        {
            // true means the trigger was pressed, which starts an inventory using the databank,
            // word length and offset from ApplicationSettings. false means it was released, which
            // stops the inventory.
            if (e)
            {
                CrossZebraReader.Current.PerformInventory(ApplicationSettings.MemoryDatabank, ApplicationSettings.RfidWordLength, ApplicationSettings.RfidWordOffset);
            }
            else
            {
                CrossZebraReader.Current.StopInventory();
            }
        }

        private void Reader_TagRead(object sender, Tag[] e)
        {
            // Serialises batches so that checking and updating _tagsCount cannot interleave
            // between two concurrent reads.
            lock (this)
            {
                var list = new List<TagViewModel>();

                foreach (var tag in e)
                {
                    // Name is the tag Id except when Rfd40 is active and the databank is not Epc;
                    // in that case it is the memory bank data read from the tag. Under Emdk it is
                    // always tag.Id.
                    var tagModelToAdd = new TagViewModel
                    {
                        Name = CrossZebraReader.Current.Reader == ReaderSdk.Rfd40 ?
                            ApplicationSettings.MemoryDatabank == MemoryDatabank.Epc ? tag.Id : tag.MemoryBankData :
                            tag.Id,
                        Count = tag.TagSeenCount,
                        Distance = tag.CalculateDistance(),
                    };

                    // Only first sightings go to the event list, but the map entry is overwritten
                    // each time and so keeps the latest count and distance. For example, batch [A,
                    // B] raises A and B, and a following batch [A, C] raises only C.
                    if (!_tagsCount.ContainsKey(tag.Id))
                    {
                        list.Add(tagModelToAdd);
                    }
                    _tagsCount[tag.Id] = tagModelToAdd;
                }

                // Raised inside the lock, so subscribers run while it is held and the next batch
                // waits for them.
                TagsRead?.Invoke(this, list);
            }
        }

        private void Reader_StatusEvent(object sender, ReaderStatus e)
        {

        }

        /// <summary>
        /// Keeps DeviceName and the flag in step with connection changes the reader reports,
        /// including drops this class did not start.
        /// </summary>
        private void Reader_ReaderConnectionEvent(object sender, bool e)
        {
            if (e)
            {
                // Uses CurrentRfidDevice, which SelectRfidDevice sets before connecting and
                // DisconnectCurrentRfidDevice sets to null.
                DeviceName = _deviceNameTxt + ": " + CurrentRfidDevice.Name;
                IsRfidDeviceConnected = true;
            }
            else
            {
                DeviceName = _deviceNameTxt + ": ";
                IsRfidDeviceConnected = false;
            }
        }

        private void Reader_ReaderAppearanceEvent(object sender, bool e)
        {

        }

        #endregion     
    }
}
