/*
 * Implements the reader contract over the TechnologySolutions ASCII protocol library, with every
 * command sent through one AsciiCommander. The constructor attaches responders for transponders,
 * barcodes and the trigger switch to that commander. Transponder results pass through an inventory
 * whose changes are raised as TagRead arrays. Connection state changes attach or detach the
 * commander's transport, and on connect the device is reset, queried for its version and
 * configured. A reader must be connected through ConnectReaderAsync before PerformInventory sends
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RFID.IO.Zebra.Extensions;
using RFID.IO.Zebra;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;
using TechnologySolutions.Rfid.AsciiProtocol.Transports.Connections;
using TagContent = RFID.IO.Zebra.TagContent;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
	public class TslReader : IRfidReader
    {
        private readonly IAsciiCommander _commander;
        private readonly IReaderConnectionManager _readerConnectionManager;
        private readonly InventoryConfigurator _inventoryConfigurator;
        private readonly ReaderInformation _information;
        /// <summary>
        /// Device picked by ConnectReaderAsync and reused by Reconnect. It is cleared by Dispose
        /// and by Disconnect unless sleeping.
        /// </summary>
        private INamedReader _activeReader;
        private readonly InventoryCommand _inventoryCommand;
        private readonly TranspondersMonitor _transpondersMonitor;
        private readonly BarcodeMonitor _barcodeMonitor;
        private readonly BarcodeInventory _barcodeInventory;
        private readonly TransponderInventory _transponderInventory;
        private readonly TagReader _tagReader;
        private readonly TagWriter _tagWriter;

		public TslReader()
        {
            _readerConnectionManager = new ReaderConnectionManager();
            _readerConnectionManager.ConnectionStateChanged += ReaderConnectionManagerOnConnectionStateChanged;
            _information = new ReaderInformation();

            // Built once and reused on every PerformInventory call.
            _inventoryCommand = new InventoryCommand
            {
                IncludeIndex = TriState.No,
                IncludeEpc = TriState.No
            };

            _transpondersMonitor = TranspondersMonitor.ForInventory();
            // Collects results from the transponder monitor, normalizes their signal and raises
            // IdentifiersChanged, which Identifiers_CollectionChanged turns into TagRead.
            _transponderInventory = new TransponderInventory(new InventoryStatistics(), _transpondersMonitor, new SignalNormalization());
            _transponderInventory.IdentifiersChanged += Identifiers_CollectionChanged;

            _barcodeMonitor = new BarcodeMonitor();
            _barcodeInventory = new BarcodeInventory(_barcodeMonitor);

            _commander = new AsciiCommander();
            _commander.AddSynchronousResponder();
            // Each responder added here sees the replies the commander receives from the device.
            _commander.AddResponder(_transpondersMonitor);
            _commander.AddResponder(_barcodeMonitor);
            var switchResponder = new SwitchResponder();
            // Any switch state other than Off is reported as true, so releasing the trigger raises
            // false.
            switchResponder.SwitchStateChanged += (sender, e) => TriggerEvent?.Invoke(this, e.State != SwitchState.Off);
            _commander.AddResponder(switchResponder);

            // RSSI is requested so that inventory results carry a signal value to normalize into
            // Tag.Rssi.
            _inventoryConfigurator = new InventoryConfigurator(_commander, new InventoryConfiguration { IsRssiRequested = true });

            _tagReader = new TagReader(_commander);
            _tagWriter = new TagWriter(_commander);
		}
        
        public ReaderSdk Reader => ReaderSdk.Tsl;

        /// <summary>
        /// Every identified item becomes one Tag. The cast truncates the normalized signal, so 57.9
        /// becomes 57. An empty change still raises TagRead with an empty array.
        /// </summary>
        private void Identifiers_CollectionChanged(object sender, IEnumerable<IdentifiedItem> e)
        {
            IEnumerable<Tag> identifiers = e.Select(s => new Tag
            {
                Id = s.Identifier,
                Rssi = (int)s.NormalizedSignal,
                TagSeenCount = s.SeenCount
            });

            TagRead?.Invoke(this, identifiers.ToArray());
        }

        /// <summary>
        /// Only forgets the remembered device; it neither disconnects nor unhooks the handlers set
        /// up in the constructor.
        /// </summary>
        public void Dispose() => _activeReader = null;

        /// <summary>
        /// Sets static state on RfidReader that is shared by every instance. Enabling replaces the
        /// emergency list with a new empty one, while disabling leaves it as it was.
        /// </summary>
        public void EnableOrDisableScanner(bool isScannerShouldBeEnabled)
        {
	        RfidReader.IsRfidScanProcessActivated = isScannerShouldBeEnabled;
	        if (isScannerShouldBeEnabled)
	        {
		        RfidReader.TransponderEpcEmergencyList = new List<string>();
	        }
        }
        public bool IsConnected => _readerConnectionManager.IsConnected;

        public event EventHandler<Tag[]> TagRead;
        public event EventHandler<bool> TriggerEvent;
        public event EventHandler<ReaderStatus> StatusEvent;
        public event EventHandler<bool> ReaderConnectionEvent;
        public event EventHandler<bool> ReaderAppearanceEvent;

        #region Connection

        /// <summary>
        /// Address and Name both take DisplayName, because ConnectReaderAsync later matches on
        /// Name. Any exception is written to the console and yields an empty list, so a failure
        /// looks the same as no readers found.
        /// </summary>
        public async Task<List<ZebraDevice>> GetAvailableReadersAsync()
        {
            try
            {
                return (await _readerConnectionManager.ListAvailableReadersAsync())
                    .Select(item => new ZebraDevice
                    {
                        Address = item.DisplayName,
	                    Name = item.DisplayName
                    })
                    .ToList();
            }
            catch (Exception e)
            {
                Console.WriteLine($"GetAvailableReadersAsync error! Error: {e.Message} \n\n StackTrace: {e.StackTrace}");
                return new List<ZebraDevice>();
            }
        }

        /// <summary>
        /// Blocks the caller until the async connect finishes. Task.WaitAll wraps any failure in an
        /// AggregateException.
        /// </summary>
        public void ConnectReader(ZebraDevice device) => Task.WaitAll(ConnectReaderAsync(device));

        public async Task ConnectReaderAsync(ZebraDevice device)
        {
            // Lists devices again and takes the first whose DisplayName equals device.Name. With
            // no match the method returns without connecting or raising an error.
            INamedReader reader = (await _readerConnectionManager.ListAvailableReadersAsync()).FirstOrDefault(f => f.DisplayName == device.Name);

            if (reader != null) 
            {
	            // Remembered before connecting, so Reconnect can retry the same device even if
	            // this attempt fails.
	            _activeReader = reader;
				await _readerConnectionManager.ConnectAsync(reader);
			}
        }

        #endregion

        #region TagReading
        
        public TagContent Read(Tag tag, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
            => Read(tag.Id, memoryBank, offset, length, password);

        public TagContent Read(string tagId, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
        {
            // Offset and length go to the reader unchanged. A null result gives empty Content
            // rather than null.
            TransponderData data = _tagReader.ReadTags(tagId, GetDatabank(memoryBank), offset, length, password);

            return new TagContent { Content = data?.ReadData ?? string.Empty };
        }
        
        public void Write(Tag tag, TagContent content, string password = null, bool block = false) => Write(tag.Id, content, password, block);

        public void Write(string tagId, TagContent content, string password = null, bool block = false)
            => _tagWriter.WriteTags(tagId, Databank.User, content.Content, wordCount: content.Content.Length / 4);

        #endregion
        
        #region Inventory

        /// <summary>
        /// Does nothing if no device is remembered. ConnectAsync is not awaited, so the method
        /// returns at once and the outcome arrives later through ReaderConnectionEvent.
        /// </summary>
        public void Reconnect()
        {
	        if (_activeReader != null) 
	        {
				_readerConnectionManager.ConnectAsync(_activeReader);
			}
        }
        
        public bool PerformInventory(MemoryDatabank memoryDatabank, int length, int offset)
        {
            // Returns false without sending anything when disconnected. Otherwise an abort first
            // ends any running operation before the inventory command is sent.
            if (_readerConnectionManager.IsConnected)
            {
                _commander.Execute(new AbortCommand());
                _commander.Execute(_inventoryCommand);

                return true;
            }

            return false;
        }

        public void StopInventory()
        {
	        // Sent whether or not a reader is connected.
	        _commander.Execute(new AbortCommand());
        }
        
        #endregion

        #region Disconnect

        public void Disconnect(bool isSleep = false)
        {
	        if (!isSleep)
	        {
		        _activeReader = null;
	        }
	        // The connection manager is only asked to disconnect when it reports a connected
	        // reader.
	        if (_readerConnectionManager.ConnectedReader != null)
	        {
		        _readerConnectionManager.Disconnect();
	        }
        }

        /// <summary>
        /// Both inventories are always built in the constructor, so this empties the collected
        /// barcodes and transponders.
        /// </summary>
        public void ExecuteTagClear()
        {
            _barcodeInventory?.Clear();
            _transponderInventory?.Clear();
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// Runs on every connection state change. Connected hands the transport to the commander so
        /// commands reach the device. Disconnected detaches it and clears the cached reader
        /// information. Any other state only raises ReaderConnectionEvent.
        /// </summary>
        private void ReaderConnectionManagerOnConnectionStateChanged(object sender, EventArgs e)
        {
           IAsciiSerialTransportConsumer consumer = _commander as IAsciiSerialTransportConsumer;

            switch (_readerConnectionManager.ConnectionState)
            {
                case ReaderConnectionState.Connected:
                    if (consumer != null)
                        consumer.Transport = _readerConnectionManager.ConnectionTransport;
                    break;

                case ReaderConnectionState.Disconnected:
                    if (consumer != null && consumer.Transport != null)
                    {
                        consumer.Transport = null;
                    }

                    _information.ClearInformation();
                    break;
            }

            if (ReaderConnectionState.Connected == _readerConnectionManager.ConnectionState &&
                _readerConnectionManager.ConnectedReader != null)
            {
                // Up to three attempts, each sending abort, factory defaults and a version query.
                // The first successful version reply configures the library and the reader and
                // ends the loop. If all three fail, nothing is configured, but the event below is
                // still raised.
                for(var attempt = 0; attempt < 3; attempt++)
                {
	                _commander.Execute(new AbortCommand());
	                _commander.Execute(new FactoryDefaultsCommand());
	                
	                VersionInformationCommand versionCommand = new VersionInformationCommand();
	                _commander.Execute(versionCommand);
					if (versionCommand.Response.IsSuccessful)
					{
						// new Version throws if the firmware string is not a valid version, and
						// that exception escapes this handler.
						LibraryConfiguration.Current =
							LibraryConfiguration.ConfigurationForDevice(versionCommand.SerialNumber,
								new Version(versionCommand.FirmwareVersion));
						UpdateFromVersion(versionCommand);
						// Not awaited, so ReaderConnectionEvent can fire before configuration has
						// finished.
						_inventoryConfigurator.ConfigureAsync();
						break;
					}
                }
            }

            ReaderConnectionEvent?.Invoke(this, _readerConnectionManager.IsConnected);
        }

        /// <summary>
        /// The carrier power limits come from LibraryConfiguration.Current, so this must run after
        /// Current has been set for the connected device.
        /// </summary>
        private void UpdateFromVersion(VersionInformationCommand version)
        {
            _information.AntennaSerialNumber = version.AntennaSerialNumber;
            _information.Bootloader = version.BootloaderVersion;
            _information.Firmware = version.FirmwareVersion;
            _information.Model = ModelFromSerialNumber(version.SerialNumber);
            _information.RadioBootloader = version.RadioBootloaderVersion;
            _information.RadioFirmware = version.RadioFirmwareVersion;
            _information.RadioSerialNumber = version.RadioSerialNumber;
            _information.SerialNumber = version.SerialNumber;
            _information.MaximumCarrierPower = LibraryConfiguration.Current.MaximumOutputPower;
            _information.MinimumCarrierPower = LibraryConfiguration.Current.MinimumOutputPower;
        }

        /// <summary>
        /// Takes the first four characters, so "ABCD1234" gives "ABCD". Null, empty or shorter
        /// serials give "Unknown".
        /// </summary>
        private string ModelFromSerialNumber(string serialNumber)
        {
            if (!string.IsNullOrEmpty(serialNumber) && serialNumber.Length >= 4)
            {
                return serialNumber.Substring(0, 4);
            }
            return "Unknown";
        }

        /// <summary>
        /// A plain numeric cast with no check. MemoryDatabank.None becomes Databank value 4,
        /// whatever that value means to the library.
        /// </summary>
        private Databank GetDatabank(MemoryDatabank memoryDatabank)
        {
            return (Databank)memoryDatabank;
        }
        #endregion
	}
}
