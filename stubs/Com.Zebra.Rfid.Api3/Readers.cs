// Stands for the Zebra RFID API3 binding's reader discovery and device: the readers this machine can
// reach, each holding a field of tags (EPC, TID and user memory as hex) that it inventories, reads
// and writes, with a trigger that can be pressed and a battery; the attached handlers hear of each
// reader that is switched on or off.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Content;

namespace Com.Zebra.Rfid.Api3
{
    public enum ENUM_TRANSPORT { ServiceSerial, Bluetooth }

    public class Readers : Java.Lang.Object
    {
        private static readonly List<IRFIDReaderEventHandler> _handlers = new List<IRFIDReaderEventHandler>();

        /// <summary>The readers switched on and within reach of this machine.</summary>
        public static IList<ReaderDevice> InRange { get; } = new InRangeList();

        /// <summary>
        /// The context and transport arguments are ignored, and every device in the static InRange
        /// list is offered. The library instead looks for readers over the transport given here.
        /// </summary>
        public Readers(Context context, ENUM_TRANSPORT transport)
        {
        }

        public IList<ReaderDevice> AvailableRFIDReaderList { get { lock (InRange) return InRange.ToList(); } }

        public static void Attach(IRFIDReaderEventHandler handler) { lock (_handlers) _handlers.Add(handler); }

        public static void Deattach(IRFIDReaderEventHandler handler) { lock (_handlers) _handlers.Remove(handler); }

        private static void Notify(Action<IRFIDReaderEventHandler> call)
        {
            List<IRFIDReaderEventHandler> handlers;
            lock (_handlers) handlers = _handlers.ToList();
            handlers.ForEach(call);
        }

        private class InRangeList : Collection<ReaderDevice>
        {
            protected override void InsertItem(int index, ReaderDevice item)
            {
                base.InsertItem(index, item);
                Notify(handler => handler.RFIDReaderAppeared(item));
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                Notify(handler => handler.RFIDReaderDisappeared(item));
            }

            protected override void ClearItems()
            {
                while (Count > 0)
                    RemoveItem(Count - 1);
            }
        }

        public interface IRFIDReaderEventHandler
        {
            void RFIDReaderAppeared(ReaderDevice readerDevice);

            void RFIDReaderDisappeared(ReaderDevice readerDevice);
        }
    }

    public class ReaderDevice : Java.Lang.Object
    {
        public ReaderDevice(string name, string address, string modelName = "RFD8500")
        {
            Name = name;
            Address = address;
            RFIDReader = new RFIDReader(name, modelName);
        }

        public string Name { get; }
        public string Address { get; }
        public string Password { get; set; }
        public RFIDReader RFIDReader { get; }
    }

    /// <summary>A tag in the reader's field; memory banks are hex strings, 4 characters a word.</summary>
    public class TagMemory
    {
        public string Epc { get; set; } = string.Empty;
        public string Tid { get; set; } = string.Empty;
        public string User { get; set; } = string.Empty;
        public short Rssi { get; set; } = -50;

        internal string this[MEMORY_BANK bank]
        {
            get => bank == MEMORY_BANK.MemoryBankEpc ? Epc : bank == MEMORY_BANK.MemoryBankTid ? Tid : User;
            set { if (bank == MEMORY_BANK.MemoryBankEpc) Epc = value; else if (bank == MEMORY_BANK.MemoryBankTid) Tid = value; else User = value; }
        }
    }

    public class RFIDReader : Java.Lang.Object
    {
        internal RFIDReader(string hostName, string modelName)
        {
            HostName = hostName;
            ReaderCapabilities = new ReaderCapabilities(modelName);
            Actions = new Actions(this);
            Config = new Config(this);
            Events = new Events(this);
        }

        /// <summary>The tags the antenna reaches.</summary>
        public IList<TagMemory> TagField { get; } = new List<TagMemory>();

        public string HostName { get; }
        public bool IsConnected { get; private set; }
        public Actions Actions { get; }
        public Config Config { get; }
        public Events Events { get; }
        public ReaderCapabilities ReaderCapabilities { get; }

        /// <summary>Battery charge in percent, carried by every status event.</summary>
        public int BatteryLevel { get; set; } = 100;

        /// <summary>
        /// Connecting always succeeds at once, even for a device that is not in InRange. The
        /// library's connect reaches the reader and can throw when that fails.
        /// </summary>
        public void Connect() => IsConnected = true;

        public void Disconnect()
        {
            if (!IsConnected)
                throw new InvalidUsageException("Reader not connected", "RFID_READER_NOT_CONNECTED");
            IsConnected = false;
        }

        /// <summary>Presses or releases the handheld trigger.</summary>
        public void Trigger(bool pressed)
        {
            var data = new Events.StatusEventData(STATUS_EVENT_TYPE.HandheldTriggerEvent);
            data.HandheldTriggerEventData.HandheldEvent = pressed ? HANDHELD_TRIGGER_EVENT_TYPE.HandheldTriggerPressed : HANDHELD_TRIGGER_EVENT_TYPE.HandheldTriggerReleased;
            Events.RaiseStatus(data);
        }

        internal TagMemory FindTag(string tagId)
        {
            lock (TagField)
                return TagField.FirstOrDefault(t => t.Epc == tagId) ?? throw new OperationFailureException("No tag " + tagId + " in the field", "RFID_ACCESS_TAG_NOT_FOUND");
        }
    }

    /// <summary>
    /// These capabilities hold only the model name and a power table that is fixed and the same for
    /// every model. The library instead reports what the connected reader supports.
    /// </summary>
    public class ReaderCapabilities : Java.Lang.Object
    {
        internal ReaderCapabilities(string modelName) => ModelName = modelName;

        public string ModelName { get; }

        /// <summary>Transmit power levels in tenths of dBm, 0 to 30 dBm.</summary>
        public int[] GetTransmitPowerLevelValues() => Enumerable.Range(0, 31).Select(i => i * 10).ToArray();
    }

    public class InvalidUsageException : Java.Lang.Exception
    {
        public InvalidUsageException(string info, string vendorMessage) : base(vendorMessage)
        {
            Info = info;
            VendorMessage = vendorMessage;
        }

        public string Info { get; }
        public string VendorMessage { get; }
    }

    public class OperationFailureException : Java.Lang.Exception
    {
        public OperationFailureException(string statusDescription, string vendorMessage) : base(vendorMessage)
        {
            StatusDescription = statusDescription;
            VendorMessage = vendorMessage;
        }

        public string StatusDescription { get; }
        public string VendorMessage { get; }
    }
}
