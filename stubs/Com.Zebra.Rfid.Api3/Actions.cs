// Stands for the Zebra RFID API3 binding's operations: inventory of the tag field, tag memory access
// and locating, with the read events they cause.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Com.Zebra.Rfid.Api3
{
    /// <summary>
    /// Fakes inventory, tag access and locating against the reader's simulated tag field: Perform
    /// copies each tag into a queue shared with Actions, along with bank words from any read queued
    /// by ReadEvent, and GetReadTags drains that queue.
    /// </summary>
    public enum MEMORY_BANK { MemoryBankEpc, MemoryBankTid, MemoryBankUser }

    public class AntennaInfo : Java.Lang.Object
    {
    }

    public class AccessFilter : Java.Lang.Object
    {
    }

    public class TagData : Java.Lang.Object
    {
        public string TagID { get; internal set; }
        public short PeakRSSI { get; internal set; }
        public int TagSeenCount { get; internal set; }
        public string MemoryBankData { get; internal set; }
    }

    public class Actions : Java.Lang.Object
    {
        private readonly Queue<TagData> _readTags = new Queue<TagData>();

        internal Actions(RFIDReader reader)
        {
            TagAccess = new TagAccess(reader);
            Inventory = new Inventory(reader, this);
        }

        public TagAccess TagAccess { get; }
        public Inventory Inventory { get; }
        public TagLocationing TagLocationing { get; } = new TagLocationing();

        /// <summary>Takes up to <paramref name="maxTags"/> tags reported since the last call; null when there are none.</summary>
        public TagData[] GetReadTags(int maxTags)
        {
            lock (_readTags)
            {
                var tags = new List<TagData>();
                while (tags.Count < maxTags && _readTags.Count > 0)
                    tags.Add(_readTags.Dequeue());
                return tags.Count > 0 ? tags.ToArray() : null;
            }
        }

        internal void Report(IEnumerable<TagData> tags)
        {
            lock (_readTags)
                foreach (var tag in tags)
                    _readTags.Enqueue(tag);
        }
    }

    public class Inventory : Java.Lang.Object
    {
        private readonly RFIDReader _reader;
        private readonly Actions _actions;
        private readonly Stopwatch _watch = new Stopwatch();
        private int _tags;

        internal Inventory(RFIDReader reader, Actions actions)
        {
            _reader = reader;
            _actions = actions;
        }

        /// <summary>One inventory round over the field: each tag is reported with the bank data a queued read asks for.</summary>
        public void Perform()
        {
            // Unlike the library, where perform starts a continuous inventory that keeps reporting
            // tags until Stop, this stub reads the field once and synchronously, giving each tag a
            // seen count of 1.
            if (!_reader.IsConnected)
                throw new OperationFailureException("Reader not connected", "RFID_READER_NOT_CONNECTED");
            _watch.Restart();
            _reader.Events.RaiseStatus(new Events.StatusEventData(STATUS_EVENT_TYPE.InventoryStartEvent));
            var read = _reader.Actions.TagAccess.QueuedRead;
            List<TagData> tags;
            lock (_reader.TagField)
                tags = _reader.TagField.Select(t => new TagData
                {
                    TagID = t.Epc,
                    PeakRSSI = t.Rssi,
                    TagSeenCount = 1,
                    MemoryBankData = read == null ? null : TagAccess.Words(t[read.MemoryBank], read.Offset, read.Count)
                }).ToList();
            _tags = tags.Count;
            _actions.Report(tags);
            if (tags.Count > 0)
                _reader.Events.RaiseRead();
        }

        public void Stop()
        {
            if (!_reader.IsConnected)
                throw new OperationFailureException("Reader not connected", "RFID_READER_NOT_CONNECTED");
            _reader.Actions.TagAccess.QueuedRead = null;
            _reader.Events.RaiseStatus(new Events.StatusEventData(STATUS_EVENT_TYPE.InventoryStopEvent));
            var summary = new Events.StatusEventData(STATUS_EVENT_TYPE.OperationEndSummaryEvent);
            summary.OperationEndSummaryData.TotalRounds = 1;
            summary.OperationEndSummaryData.TotalTags = _tags;
            summary.OperationEndSummaryData.TotalTimeuS = _watch.ElapsedTicks * 1000000 / Stopwatch.Frequency;
            _reader.Events.RaiseStatus(summary);
        }
    }

    public class TagLocationing : Java.Lang.Object
    {
        /// <summary>The tag pattern being located, or null.</summary>
        public string Locating { get; private set; }

        /// <summary>
        /// This stub only records the pattern: it ignores the mask and antenna and raises no
        /// locating results. In the library, the reader locates the tag and reports its proximity.
        /// </summary>
        public void Perform(string tagPattern, string tagMask, AntennaInfo antennaInfo) => Locating = tagPattern;

        public void Stop() => Locating = null;
    }

    public class TagAccess : Java.Lang.Object
    {
        private readonly RFIDReader _reader;

        public TagAccess()
        {
        }

        internal TagAccess(RFIDReader reader) => _reader = reader;

        internal ReadAccessParams QueuedRead { get; set; }

        /// <summary>
        /// Here the antenna, prefilter and access password are ignored, and the tag comes from the
        /// simulated field at once instead of being read over the air.
        /// </summary>
        public TagData ReadWait(string tagId, ReadAccessParams readAccessParams, AntennaInfo antennaInfo, bool bPrefilter)
        {
            var tag = _reader.FindTag(tagId);
            return new TagData { TagID = tag.Epc, PeakRSSI = tag.Rssi, TagSeenCount = 1, MemoryBankData = Words(tag[readAccessParams.MemoryBank], readAccessParams.Offset, readAccessParams.Count) };
        }

        /// <summary>Reads with every tag of the next inventory.</summary>
        public void ReadEvent(ReadAccessParams readAccessParams, AccessFilter accessFilter, AntennaInfo antennaInfo) => QueuedRead = readAccessParams;

        public void WriteWait(string tagId, WriteAccessParams writeAccessParams, AntennaInfo antennaInfo, TagData tagData, bool bPrefilter, bool bTIDPrefilter)
            => Write(tagId, writeAccessParams);

        public void BlockWriteWait(string tagId, WriteAccessParams writeAccessParams, AntennaInfo antennaInfo, TagData tagData)
            => Write(tagId, writeAccessParams);

        private void Write(string tagId, WriteAccessParams p)
        {
            var tag = _reader.FindTag(tagId);
            var length = p.WriteDataLength * 4;
            if (p.WriteData == null || p.WriteData.Length < length)
                throw new InvalidUsageException("Write data shorter than its length", "RFID_API_PARAM_ERROR");
            var bank = tag[p.MemoryBank].PadRight(p.Offset * 4 + length, '0');
            tag[p.MemoryBank] = bank.Substring(0, p.Offset * 4) + p.WriteData.Substring(0, length) + bank.Substring(p.Offset * 4 + length);
        }

        /// <summary>Count words from word offset; a count of 0 reads to the end of the bank.</summary>
        internal static string Words(string bank, int offset, int count)
        {
            if (offset * 4 > bank.Length || (count > 0 && (offset + count) * 4 > bank.Length))
                throw new OperationFailureException("Memory overrun", "RFID_ACCESS_TAG_MEMORY_OVERRUN");
            return count > 0 ? bank.Substring(offset * 4, count * 4) : bank.Substring(offset * 4);
        }

        public class ReadAccessParams : Java.Lang.Object
        {
            public ReadAccessParams(TagAccess tagAccess)
            {
            }

            public long AccessPassword { get; set; }
            public int Count { get; set; }
            public MEMORY_BANK MemoryBank { get; set; }
            public int Offset { get; set; }
        }

        public class WriteAccessParams : Java.Lang.Object
        {
            public WriteAccessParams(TagAccess tagAccess)
            {
            }

            internal string WriteData { get; private set; }

            public long AccessPassword { get; set; }
            public MEMORY_BANK MemoryBank { get; set; }
            public int Offset { get; set; }
            public int WriteDataLength { get; set; }

            public void SetWriteData(string data) => WriteData = data;
        }
    }
}
