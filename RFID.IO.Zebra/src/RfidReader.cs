/*
 * Wraps one interchangeable reader implementation behind IRfidReader: Start builds a reader from
 * the Zebra factory, and ChangeSdk swaps it for one built by the Tsl or Zebra factory. Many
 * members dereference Current without a null check, so Start must run before them. The five reader
 * events are re-raised on the main thread through Xamarin.Essentials. Subscriptions are attached
 * in ConnectToReader and removed in DisconnectFromReader, so the two must stay paired whenever
 * Current is replaced. Two static members are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RFID.IO.Zebra
{
    public class RfidReader : IRfidReader, IDisposable
    {
        /// <summary>
        /// Static, so the flag and the list are shared by all RfidReader instances;
        /// EnableOrDisableScanner is the only member here that writes them.
        /// </summary>
        public static bool IsRfidScanProcessActivated { get; set; }
        public static List<string> TransponderEpcEmergencyList { get; set; }
        
        /// <summary>
        /// The active implementation; it is null before Start and after Dispose.
        /// </summary>
        IRfidReader Current { get; set; }
        /// <summary>
        /// These are factories rather than instances, so each Start or ChangeSdk call gets a newly
        /// built reader.
        /// </summary>
        Func<IRfidReader> Zebra { get; set; }
        Func<IRfidReader> Tsl { get; set; }

        public event EventHandler<Tag[]> TagRead;
        public event EventHandler<bool> TriggerEvent;
        public event EventHandler<ReaderStatus> StatusEvent;
        public event EventHandler<bool> ReaderConnectionEvent;
        public event EventHandler<bool> ReaderAppearanceEvent;

        public RfidReader(Func<IRfidReader> zebra, Func<IRfidReader> tsl)
        {
            Zebra = zebra;
            Tsl = tsl;

        }

        public void Dispose()
        {
            // Detaching and disconnecting need a live Current. Once the factories are cleared,
            // Start and ChangeSdk cannot build a reader afterwards.
            if (Current != null)
                DisconnectFromReader();
            Zebra = null;
            Tsl = null;
            Current = null;
        }

        public void EnableOrDisableScanner(bool isScannerShouldBeEnabled)
        {
            IsRfidScanProcessActivated = isScannerShouldBeEnabled;

            // Enabling replaces the list with a new empty one, while disabling leaves the existing
            // list and its entries in place.
            if (isScannerShouldBeEnabled)
                TransponderEpcEmergencyList = new List<string>();
        }

        public ReaderSdk Reader
        {
            get
            {
                // Reports Unknown instead of throwing when no reader is current.
                return Current?.Reader ?? ReaderSdk.Unknown;
            }
        }

        public bool IsConnected
        {
            get
            {
                // Throws a NullReferenceException if called before Start, since Current is not
                // null-checked here.
                return Current.IsConnected;
            }
        }

        public void ConnectReader(ZebraDevice device)
        {
            Current.ConnectReader(device);
        }

        public Task ConnectReaderAsync(ZebraDevice device)
        {
            // With no current reader this returns null rather than a Task.
            return Current?.ConnectReaderAsync(device);
        }

        public void Disconnect(bool isSleep = false)
        {
            Current?.Disconnect(isSleep);
        }

        public async Task<List<ZebraDevice>> GetAvailableReadersAsync()
        {
            return await Current.GetAvailableReadersAsync();
        }

        public bool PerformInventory(MemoryDatabank memoryDatabank, int length, int offset)
        {
            return Current.PerformInventory(memoryDatabank, length, offset);
        }

        public TagContent Read(Tag tag, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
        {
            return Current.Read(tag, memoryBank, offset, length, password);
        }

        public TagContent Read(string tagId, MemoryDatabank memoryBank = MemoryDatabank.User, int offset = 0, int length = 4, string password = null)
        {
            return Current.Read(tagId, memoryBank, offset, length, password);
        }

        public void Reconnect()
        {
            Current.Reconnect();
        }

        public void StopInventory()
        {
            Current.StopInventory();
        }

        public void Write(Tag tag, TagContent content, string password = null, bool block = false)
        {
            Current.Write(tag, content, password, block);
        }

        public void Write(string tagId, TagContent content, string password = null, bool block = false)
        {
            Current.Write(tagId, content, password, block);
        }

        public void ExecuteTagClear()
        {
            Current.ExecuteTagClear();
        }

        void ConnectToReader()
        {
            // Handlers are added once per reader, and calling this twice for the same Current
            // would forward each event twice.
            Current.ReaderAppearanceEvent += Current_ReaderAppearanceEvent;
            Current.ReaderConnectionEvent += Current_ReaderConnectionEvent;
            Current.StatusEvent += Current_StatusEvent;
            Current.TagRead += Current_TagRead;
            Current.TriggerEvent += Current_TriggerEvent;
        }


        void DisconnectFromReader()
        {
            // The handlers come off before Disconnect, so events the reader raises during this
            // Disconnect call are not passed on to subscribers.
            Current.ReaderAppearanceEvent -= Current_ReaderAppearanceEvent;
            Current.ReaderConnectionEvent -= Current_ReaderConnectionEvent;
            Current.StatusEvent -= Current_StatusEvent;
            Current.TagRead -= Current_TagRead;
            Current.TriggerEvent -= Current_TriggerEvent;

            Current.Disconnect(false);
        }

        /// <summary>
        /// BeginInvokeOnMainThread queues the call and returns at once. The sender passed on is the
        /// underlying reader, not this wrapper; the other four handlers follow the same pattern.
        /// </summary>
        void Current_TriggerEvent(object sender, bool e)
        {
            MainThread.BeginInvokeOnMainThread(() => TriggerEvent?.Invoke(sender, e));
        }

        void Current_TagRead(object sender, Tag[] e)
        {
            MainThread.BeginInvokeOnMainThread(() => TagRead?.Invoke(sender, e));
        }

        void Current_StatusEvent(object sender, ReaderStatus e)
        {
            MainThread.BeginInvokeOnMainThread(() => StatusEvent?.Invoke(sender, e));
        }

        void Current_ReaderConnectionEvent(object sender, bool e)
        {
            MainThread.BeginInvokeOnMainThread(() => ReaderConnectionEvent?.Invoke(sender, e));
        }

        void Current_ReaderAppearanceEvent(object sender, bool e)
        {
            MainThread.BeginInvokeOnMainThread(() => ReaderAppearanceEvent?.Invoke(sender, e));
        }

        public void Start()
        {
            // The first reader is always the Zebra implementation, so the zebra factory given to
            // the constructor must not be null.
            Current = this.Zebra();

            ConnectToReader();
        }

        public async Task ChangeSdk(ReaderSdk sdk)
        {
            // Choosing the same SDK is a no-op, and the current connection and subscriptions stay
            // untouched.
            if (sdk == Current.Reader)
                return;

            // The old reader is detached, disconnected and disposed before the new one exists, so
            // none of its events reach subscribers during the switch.
            DisconnectFromReader();

            Current.Dispose();

            // The new reader is built only after this one-second wait and a forced collection,
            // once the old one has been disposed.
            await Task.Delay(TimeSpan.FromSeconds(1));
            GC.Collect();

            // Construction and subscription both run on the main thread, and the returned task
            // completes after both. Only Tsl and Zebra select a factory.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (sdk == ReaderSdk.Tsl)
                    Current = Tsl();
                else if (sdk == ReaderSdk.Zebra)
                    Current = Zebra();

                ConnectToReader();
            });

        }
    }
}
