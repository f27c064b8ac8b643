/*
 * Adapts the Zebra RFID Android SDK to the library's IRfidReader surface by finding readers,
 * connecting to one, configuring it and turning SDK callbacks into .NET events. The constructor
 * attaches to Readers and enumerates devices into _readersList, which the appear and disappear
 * callbacks keep current. Connecting resolves a ZebraDevice to an index in that list, opens the
 * SDK reader, then ConfigureReader registers this object as the events listener. From then on,
 * read notifications pull buffered tags into TagRead and status notifications become TriggerEvent,
 * StatusEvent or ReaderConnectionEvent. Connect, configure and disconnect share one lock on this
 * instance, and _lastConnectedReaderIndex lets Reconnect reopen the same list slot.
 */
using Android.App;
using Android.Runtime;
using Com.Zebra.Rfid.Api3;
using RFID.IO.Zebra;
using RFID.IO.Zebra.TechnologySolutionsLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RFID.IO.Zebra.Android
{
    public class ZebraReader : Java.Lang.Object, Readers.IRFIDReaderEventHandler, IRfidEventsListener, IRfidReader
    {
        #region Events

        /// <summary>
        /// Raised from EventReadNotify with every batch of tags pulled from the reader's buffer,
        /// converted by ParseTagData.
        /// </summary>
        public event EventHandler<Tag[]> TagRead;

        /// <summary>
        /// True when the handheld trigger is pressed and false when it is released.
        /// </summary>
        public event EventHandler<bool> TriggerEvent;

        public event EventHandler<ReaderStatus> StatusEvent;

        /// <summary>
        /// True after a successful connect; false on disconnect, on an SDK disconnection event or
        /// on a failed connect.
        /// </summary>
        public event EventHandler<bool> ReaderConnectionEvent;

        /// <summary>
        /// True when the SDK reports a reader appearing and false when one disappears; either way
        /// _readersList has already been updated.
        /// </summary>
        public event EventHandler<bool> ReaderAppearanceEvent;

        internal delegate void TagReadHandler(TagData[] tags);

        #endregion
        internal delegate void StatusHandler(Com.Zebra.Rfid.Api3.Events.StatusEventData statusEvent);

        public ReaderSdk Reader => ReaderSdk.ZebraRFID;

        /// <summary>
        /// The SDK reader currently in use; null until the first connect, and it keeps its value
        /// after a disconnect.
        /// </summary>
        private RFIDReader _rfidReader;
        /// <summary>
        /// SDK reader discovery object, created lazily in GetAvailableReaders and disposed by
        /// DeInit.
        /// </summary>
        private Readers _readers;
        private ReaderDevice _readerDevice;
        /// <summary>
        /// Devices found by the last enumeration; connection indexes and _lastConnectedReaderIndex
        /// are positions in this list.
        /// </summary>
        private IList<ReaderDevice> _readersList = new List<ReaderDevice>();
        /// <summary>
        /// -1 means nothing to reconnect to; it is set only after a connect and configure both
        /// succeed, and reset by a non-sleep Disconnect.
        /// </summary>
        private int _lastConnectedReaderIndex = -1;

        public ZebraReader()
        {
            // Attaching before enumerating lets RFIDReaderAppeared and RFIDReaderDisappeared keep
            // _readersList current from the start.
            Readers.Attach(this);
            Setup();
        }

        public void EventReadNotify(RfidReadEvents readEvent)
        {
            // ConfigureReader turns off attaching tag data to read events, so the tags are fetched
            // here, at most 100 per notification.
            TagData[] myTags = _rfidReader.Actions.GetReadTags(100);
            if (myTags != null)
            {
                TagRead?.Invoke(this, ParseTagData(myTags));
            }
        }

        public void EventStatusNotify(RfidStatusEvents rfidStatusEvents)
        {
            // Only the event types handled below reach a subscriber; any other type is just
            // logged.
            System.Console.WriteLine("Status Notification: " + rfidStatusEvents.StatusEventData.StatusEventType);
            if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.HandheldTriggerEvent)
            {
                if (rfidStatusEvents.StatusEventData.HandheldTriggerEventData.HandheldEvent == HANDHELD_TRIGGER_EVENT_TYPE.HandheldTriggerPressed)
                {
                    TriggerEvent?.Invoke(this, true);
                }
                if (rfidStatusEvents.StatusEventData.HandheldTriggerEventData.HandheldEvent == HANDHELD_TRIGGER_EVENT_TYPE.HandheldTriggerReleased)
                {
                    TriggerEvent?.Invoke(this, false);
                }

            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.InventoryStartEvent)
            {
                StatusEvent?.Invoke(this, ParseStatusEventData(rfidStatusEvents.StatusEventData));
            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.InventoryStopEvent)
            {
                StatusEvent?.Invoke(this, ParseStatusEventData(rfidStatusEvents.StatusEventData));
            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.PowerEvent)
            {
                StatusEvent?.Invoke(this, ParseStatusEventData(rfidStatusEvents.StatusEventData));
            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.BatteryEvent)
            {
                StatusEvent?.Invoke(this, ParseStatusEventData(rfidStatusEvents.StatusEventData));
            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.OperationEndSummaryEvent)
            {
                // These summary values are used only for the log line; subscribers get the same
                // numbers through ParseStatusEventData.
                int totalTagsRound = rfidStatusEvents.StatusEventData.OperationEndSummaryData.TotalRounds;
                int totalTagsTp = rfidStatusEvents.StatusEventData.OperationEndSummaryData.TotalTags;
                // The SDK reports microseconds, so dividing by 1000 gives milliseconds, e.g.
                // 2,500,000 µs becomes 2500 ms.
                long totalTimeInMs = rfidStatusEvents.StatusEventData.OperationEndSummaryData.TotalTimeuS / 1000;

                System.Console.WriteLine("Summary: Rounds: " + totalTagsRound + " Tags: " + totalTagsTp + " Time: " + totalTimeInMs);

                StatusEvent?.Invoke(this, ParseStatusEventData(rfidStatusEvents.StatusEventData));
            }
            else if (rfidStatusEvents.StatusEventData.StatusEventType == STATUS_EVENT_TYPE.DisconnectionEvent)
            {
                // The reader dropped the link on its side; _lastConnectedReaderIndex is left
                // alone, so Reconnect can still reopen it.
                ReaderConnectionEvent?.Invoke(this, false);
            }
        }

        public void RFIDReaderAppeared(ReaderDevice readerDevice)
        {
            _readersList.Add(readerDevice);
            ReaderAppearanceEvent?.Invoke(this, true);
        }

        public void RFIDReaderDisappeared(ReaderDevice readerDevice)
        {
            _readersList.Remove(readerDevice);
            ReaderAppearanceEvent?.Invoke(this, false);
        }

        /// <summary>
        /// Reports false when no reader has ever been connected rather than throwing on the null
        /// field.
        /// </summary>
        public bool IsConnected => _rfidReader != null ? _rfidReader.IsConnected : false;

        public void EnableOrDisableScanner(bool isScannerShouldBeEnabled)
        {
            // Sets the shared RfidReader flag; enabling also starts a fresh empty
            // TransponderEpcEmergencyList, while disabling leaves the list as it is.
            RfidReader.IsRfidScanProcessActivated = isScannerShouldBeEnabled;
            if (isScannerShouldBeEnabled)
            {
                RfidReader.TransponderEpcEmergencyList = new List<string>();
            }
        }

        public void ConnectReader(ZebraDevice device)
        {
            ConnectReaderSync(device);
        }

        public Task ConnectReaderAsync(ZebraDevice device)
        {
            // Runs the blocking connect on a thread-pool thread; exceptions surface through the
            // returned Task.
            return Task.Run(() =>
            {
                ConnectReaderSync(device);
            });
        }

        public TagContent Read(Tag tag, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
        {
            return Read(tag.Id, memoryBank, offset, length, password);
        }

        public TagContent Read(string tagId, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
        {
            // AccessPassword becomes 0 when no password is given; Count and Offset are passed to
            // the SDK unchanged.
            TagAccess.ReadAccessParams readAccessParams = new TagAccess.ReadAccessParams(new TagAccess())
                                                                    {
                                                                        AccessPassword = GetPassword(password),
                                                                        Count = length,
                                                                        MemoryBank = GetDatabank(memoryBank),
                                                                        Offset = offset
                                                                    };
            try
            {
                // Blocking read of the given tag; SDK exceptions are rethrown as plain Exceptions
                // carrying the vendor message, with the SDK exception kept as the inner one.
                TagData tagData = _rfidReader.Actions.TagAccess.ReadWait(tagId, readAccessParams, null, true);
                return new TagContent() { Content = tagData.MemoryBankData };
            }
            catch (InvalidUsageException e)
            {
                e.PrintStackTrace();
                throw new Exception(e.VendorMessage, e);
            }
            catch (OperationFailureException e)
            {
                e.PrintStackTrace();
                throw new Exception(e.VendorMessage, e);
            }
        }

        public void Write(Tag tag, TagContent content, string password = null, bool block = false)
        {
            Write(tag.Id, content, password, block);
        }

        public void Write(string tagId, TagContent content, string password = null, bool block = false)
        {
            // A null content becomes an empty string so the length calculation below has a value
            // to work from.
            if (content.Content == null)
            {
                content.Content = string.Empty;
            }
            // Always targets the user bank at offset 0; unlike Read, the bank is not a parameter
            // here.
            var writeAccessParams = new TagAccess.WriteAccessParams(new TagAccess()) 
                                                { 
                                                    AccessPassword = GetPassword(password),
                                                    MemoryBank = MEMORY_BANK.MemoryBankUser,
                                                    Offset = 0
                                                };
            writeAccessParams.SetWriteData(content.Content);
            // The content is a hex string and four hex characters make one 16-bit word, so
            // "ABCD1234" gives a WriteDataLength of 2.
            writeAccessParams.WriteDataLength = content.Content.Length / 4;

            try
            {
                // block selects the SDK's block-write call; otherwise a regular write is issued.
                if (block)
                {
                    _rfidReader.Actions.TagAccess.BlockWriteWait(tagId, writeAccessParams, null, null);
                }
                else
                {
                    _rfidReader.Actions.TagAccess.WriteWait(tagId, writeAccessParams, null, null, true, false);
                }
            }
            catch (InvalidUsageException e)
            {
                e.PrintStackTrace();
                throw new Exception(e.VendorMessage, e);
            }
            catch (OperationFailureException e)
            {
                e.PrintStackTrace();
                throw new Exception(e.VendorMessage, e);
            }
        }

        public void Disconnect(bool isSleep = false)
        {
            // Uses the same lock as ConnectReaderSync and ConfigureReader, so a disconnect cannot
            // interleave with a connect or configure.
            lock(this)
            {
                if (!IsConnected)
                    return;
                System.Console.WriteLine("Disconnect" + _rfidReader?.HostName);
                if (_rfidReader != null)
                {
                    try
                    {
                        _rfidReader.Disconnect();
                        ReaderConnectionEvent?.Invoke(this, false);
                        // Detaching stops appear and disappear notifications until DeInit or a new
                        // instance attaches again.
                        Readers.Deattach(this);
                        // With isSleep true the index is kept, so a later Reconnect reopens the
                        // same list slot.
                        if (!isSleep)
                            _lastConnectedReaderIndex = -1;
                    }
                    catch (InvalidUsageException e)
                    {
                        e.PrintStackTrace();
                        System.Console.WriteLine(e.Info);
                    }
                }
            }
        }

        Task<List<ZebraDevice>> IRfidReader.GetAvailableReadersAsync()
        {
            // Enumeration runs synchronously on the caller's thread and is returned as an already
            // completed Task, copying each device's address, name and password.
            return Task.FromResult(GetAvailableReaders().Select(s => new ZebraDevice() { Address = s.Address, Name = s.Name, Password = s.Password }).ToList());
        }

        public void Reconnect()
        {
            // Nothing to do when no connection was ever completed or the last one ended with a
            // non-sleep Disconnect.
            if (_lastConnectedReaderIndex == -1)
                return;
            // Reconnects only when a reader object exists but has lost its link; the stored index
            // is a position in the current _readersList, so it picks whatever device occupies that
            // slot now.
            if (_rfidReader != null && !_rfidReader.IsConnected)
            {
                ConnectReader(_lastConnectedReaderIndex);
            }
            if (IsConnected)
            {
                try
                {
                    // Re-applies RFID trigger mode after the connection is back; a failure here is
                    // logged but not rethrown.
                    _rfidReader?.Config.SetTriggerMode(ENUM_TRIGGER_MODE.RfidMode, true);
                }
                catch (OperationFailureException e)
                {
                    e.PrintStackTrace();
                }
            }
        }

        private void ConnectReader(int index)
        {
            System.Console.WriteLine("ConnectReader" + index);
            ConnectReaderSync(index);
        }

        private Task ConnectReaderAsync(int index)
        {
            return Task.Run(() =>
            {
                ConnectReaderSync(index);
            });
        }

        public bool PerformInventory(MemoryDatabank memoryDatabank, int length, int offset)
        {
            try
            {
                // When a bank is requested, a read of that bank with the given offset and length
                // is started before the inventory; with None only plain inventory runs.
                if (memoryDatabank != MemoryDatabank.None)
                {
                    TagAccess.ReadAccessParams readAccessParams = new TagAccess.ReadAccessParams(new TagAccess())
                    {
                        Count = length,
                        MemoryBank = GetDatabank(memoryDatabank),
                        Offset = offset
                    };
                    _rfidReader.Actions.TagAccess.ReadEvent(readAccessParams, null, null);
                }
                _rfidReader.Actions.Inventory.Perform();

                // true means the SDK accepted the start; tag data arrives later through
                // EventReadNotify, and SDK exceptions give false instead of throwing.
                return true;
            }
            catch (InvalidUsageException e)
            {
                e.PrintStackTrace();
            }
            catch (OperationFailureException e)
            {
                e.PrintStackTrace();
            }

            return false;
        }

        public void StopInventory()
        {
            try
            {
                _rfidReader.Actions.Inventory.Stop();
            }
            catch (InvalidUsageException e)
            {
                e.PrintStackTrace();
            }
            catch (OperationFailureException e)
            {
                e.PrintStackTrace();
            }
        }

        /// <summary>
        /// Registers the factories CrossZebraReader uses to build the TSL and Zebra readers, then
        /// starts it, so this must run before the shared instance is used.
        /// </summary>
        public static void Init()
        {
            CrossZebraReader.SetTslReader(() => new TechnologySolutionsLib.TslReader());
            CrossZebraReader.SetZebraReader(() => new ZebraReader());
            CrossZebraReader.Start();
        }

        private long GetPassword(string password)
        {
            // A null or empty password becomes access password 0.
            if (string.IsNullOrEmpty(password))
                return 0;
            try
            {
                // Prefixing "0X" makes Java's Long.decode parse the text as hexadecimal, e.g.
                // "1234" becomes 0x1234 = 4660; bad hex throws a generic Exception.
                return (long)Java.Lang.Long.Decode("0X" + password);
            }
            catch (Java.Lang.NumberFormatException e)
            {
                e.PrintStackTrace();
                throw new Exception("Password field is invalid !");
            }
        }

        /// <summary>
        /// Event-args adapter that forwards the status payload to EventStatusNotify.
        /// </summary>
        public void EventStatusNotifier(object sender, EventStatusNotifyEventArgs e)
        {
            EventStatusNotify(e.P0);
        }

        /// <summary>
        /// Event-args adapter that forwards the read payload to EventReadNotify.
        /// </summary>
        public void EventReadNotifier(object sender, EventReadNotifyEventArgs e)
        {
            EventReadNotify(e.P0);
        }

        public void Setup()
        {
            GetAvailableReaders();
        }

        public IList<ReaderDevice> GetAvailableReaders()
        {
            bool shouldTryAnotherConnection = false;

            _readersList.Clear();
            try
            {
                // Serial service transport is tried first; the Readers object is reused after it
                // exists and is recreated only after DeInit or a failure.
                if (_readers == null)
                    _readers = new Readers(Application.Context, ENUM_TRANSPORT.ServiceSerial);
                _readersList = _readers.AvailableRFIDReaderList;
            }
            catch (Exception)
            {
                // Any failure on the serial transport disposes it and falls back to Bluetooth
                // below.
                shouldTryAnotherConnection = true;
                _readers?.Dispose();
                _readers = null;
            }
            if (shouldTryAnotherConnection && _readers == null)
            {
                _readers = new Readers(Application.Context, ENUM_TRANSPORT.Bluetooth);
            }
            try
            {
                // Re-reads the list from whichever transport is active; any failure leaves an
                // empty list instead of throwing.
                _readersList = _readers?.AvailableRFIDReaderList ?? new List<ReaderDevice>();
            }
            catch (Exception)
            {
                _readersList = new List<ReaderDevice>();
            }
            // While connected, the fresh entry with the same host name is replaced by the stored
            // _readerDevice so the list keeps the object that holds the live connection.
            if (IsConnected)
            {
                int i = 0;
                for (; i < _readersList.Count; i++)
                {
                    if (_readersList[i].RFIDReader.HostName.Equals(_rfidReader.HostName))
                    {
                        break;
                    }
                }
                if (i < _readersList.Count)
                    _readersList[i] = _readerDevice;
            }

            return _readersList;
        }

        public void ConnectReaderSync(ZebraDevice device)
        {
            // The given Address is matched against both device Address and Name, then the given
            // Name against both; the first hit wins, otherwise a not-found Exception is thrown.
            var readerDevice = _readersList.FirstOrDefault(f => f.Address == device.Address || f.Name == device.Address);
            if (readerDevice is null)
            {
                readerDevice = _readersList.FirstOrDefault(f => f.Address == device.Name || f.Name == device.Name);
            }
            if (readerDevice is not null)
            {
                var index = _readersList.IndexOf(readerDevice);
                ConnectReaderSync(index);
                return;
            }
            throw new Exception($"Device {device.Name} not found");
        }

        /// <summary>
        /// index must be a valid position in _readersList when the list is non-empty, since the
        /// indexer throws otherwise; an empty list makes this a silent no-op.
        /// </summary>
        public void ConnectReaderSync(int index)
        {
            lock (this)
            {
                try
                {
                    System.Console.WriteLine("Available readers " + _readersList.Count);
                    if (_readersList.Count > 0)
                    {
                        _readerDevice = _readersList[index];
                        _rfidReader = _readerDevice.RFIDReader;
                        _rfidReader.Connect();
                        // ConfigureReader takes the same lock again, which the re-entrant Monitor
                        // allows from this thread.
                        ConfigureReader();
                        ReaderConnectionEvent?.Invoke(this, true);
                        System.Console.WriteLine("Connected " + _rfidReader.HostName);
                        // Recorded only after Connect and ConfigureReader return, so a failed
                        // connect leaves the previous index in place.
                        _lastConnectedReaderIndex = index;
                    }
                }
                catch (InvalidUsageException e)
                {
                    e.PrintStackTrace();
                    throw e;
                }
                catch (OperationFailureException e)
                {
                    // Only an operation failure tells subscribers the connection failed; an
                    // invalid-usage error is rethrown without an event.
                    ReaderConnectionEvent?.Invoke(this, false);
                    e.PrintStackTrace();
                    System.Console.WriteLine(e.StatusDescription);
                    throw e;
                }
            }
        }

        public void ConfigureReader()
        {
            lock (this)
            {
                if (_rfidReader.IsConnected)
                {
                    try
                    {
                        // Registers this instance to receive EventReadNotify and
                        // EventStatusNotify, then enables the notifications those methods handle.
                        _rfidReader.Events.AddEventsListener(this);
                        _rfidReader.Events.SetHandheldEvent(true);
                        _rfidReader.Events.SetTagReadEvent(true);
                        // Read events carry no tag data, which is why EventReadNotify pulls tags
                        // with GetReadTags.
                        _rfidReader.Events.SetAttachTagDataWithReadEvent(false);
                        _rfidReader.Events.SetInventoryStartEvent(true);
                        _rfidReader.Events.SetInventoryStopEvent(true);
                        _rfidReader.Events.SetOperationEndSummaryEvent(true);
                        _rfidReader.Events.SetReaderDisconnectEvent(true);
                        _rfidReader.Config.SetTriggerMode(ENUM_TRIGGER_MODE.RfidMode, true);

                        DeviceStatus deviceStatus = _rfidReader.Config.GetDeviceStatus(true, true, true);

                        Antennas.AntennaRfConfig antennaRfConfig = _rfidReader.Config.Antennas.GetAntennaRfConfig(1);
                        antennaRfConfig.SetrfModeTableIndex(0L);
                        // Picks the last entry of the reader's transmit power level list for
                        // antenna 1.
                        antennaRfConfig.TransmitPowerIndex = _rfidReader.ReaderCapabilities.GetTransmitPowerLevelValues().Length - 1;

                        // Set Session 0
                        Antennas.SingulationControl s1_singulationControl = _rfidReader.Config.Antennas.GetSingulationControl(1);
                        // Antenna 1 uses session S0, targets state A tags and turns off
                        // state-aware singulation.
                        s1_singulationControl.Session = SESSION.SessionS0;
                        s1_singulationControl.Action.InventoryState = INVENTORY_STATE.InventoryStateA;
                        s1_singulationControl.Action.SetPerformStateAwareSingulationAction(false);

                        TagStorageSettings tagStorageSettings = _rfidReader.Config.TagStorageSettings;
                        tagStorageSettings.SetTagFields(new[] { TAG_FIELD.AllTagFields });

                        // Applies the antenna, singulation and tag storage settings built above in
                        // one call.
                        _rfidReader.Config.SetDefaultConfigurations(antennaRfConfig, s1_singulationControl, tagStorageSettings, true, true);

                        // For RFD8500 specific commands
                        if (_rfidReader.ReaderCapabilities.ModelName.Contains("RFD8500"))
                        {
                            _rfidReader.Config.SetBatchMode(BATCH_MODE.Disable);
                            _rfidReader.Config.DPOState = DYNAMIC_POWER_OPTIMIZATION.Disable;
                        }
                    }
                    catch (InvalidUsageException e)
                    {
                        // Configuration errors are logged and swallowed, so ConnectReaderSync
                        // still reports a successful connection after a partial configuration.
                        e.PrintStackTrace();
                    }
                    catch (OperationFailureException e)
                    {
                        e.PrintStackTrace();
                    }
                }
            }
        }

        internal void Locate(bool start, string tagPattern, string tagMask)
        {
            try
            {
                // start true begins locating tags that match tagPattern under tagMask; false stops
                // it, and SDK errors are only logged.
                if (start)
                {
                    // search operation - enter Tag ID to be located
                    _rfidReader.Actions.TagLocationing.Perform(tagPattern, tagMask, null);
                }
                else
                {
                    // stop search operation
                    _rfidReader.Actions.TagLocationing.Stop();
                }
            }
            catch (InvalidUsageException e)
            {
                e.PrintStackTrace();
            }
            catch (OperationFailureException e)
            {
                e.PrintStackTrace();
            }
        }

        public void DeInit()
        {
            // Detaches from SDK notifications and disposes discovery; a later GetAvailableReaders
            // builds a new Readers on the serial transport.
            Readers.Deattach(this);
            _readers?.Dispose();
            _readers = null;
        }

        public void ExecuteTagClear()
        {
        }

        private MEMORY_BANK GetDatabank(MemoryDatabank memoryDatabank)
        {
            switch (memoryDatabank)
            {
                case MemoryDatabank.Epc:
                    return MEMORY_BANK.MemoryBankEpc;
                case MemoryDatabank.Tid:
                    return MEMORY_BANK.MemoryBankTid;
                case MemoryDatabank.User:
                    return MEMORY_BANK.MemoryBankUser;
                // MemoryDatabank.None and any other value fall back to the user bank.
                default:
                    return MEMORY_BANK.MemoryBankUser;
            }
        }

        private ReaderStatus ParseStatusEventData(Com.Zebra.Rfid.Api3.Events.StatusEventData eventData)
        {
            // Every status type is converted the same way, reading the summary and battery fields
            // whichever event arrived; time is converted from microseconds to milliseconds.
            return new ReaderStatus()
            {
                Rounds = eventData.OperationEndSummaryData.TotalRounds,
                TotalTags = eventData.OperationEndSummaryData.TotalTags,
                TimeMs = eventData.OperationEndSummaryData.TotalTimeuS / 1000,
                BatteryInfo = new Model.BatteryInfo()
                {
                    Cause = eventData.BatteryData.Cause,
                    Level = eventData.BatteryData.Level,
                    Charging = eventData.BatteryData.Charging
                }
            };
        }

        private Tag[] ParseTagData(TagData[] tagData)
        {
            // Copies ID, peak RSSI, seen count and bank data from each SDK tag, keeping the order
            // the reader returned them in.
            return tagData.Select(s => new Tag()
            {
                Id = s.TagID,
                Rssi = s.PeakRSSI,
                TagSeenCount = s.TagSeenCount,
                MemoryBankData = s.MemoryBankData
            }).ToArray();
        }
    }
}
