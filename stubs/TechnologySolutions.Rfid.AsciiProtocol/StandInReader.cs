// Stands for a handheld UHF reader of the ASCII protocol family and the tags in its field: it
// executes the command lines it is sent (abort, factory defaults, version, inventory, read, write)
// against the tags and answers with reply lines, and reports presses of its switch.
using System;
using System.Collections.Generic;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace TechnologySolutions.Rfid.AsciiProtocol.Transports.Connections
{
    /// <summary>A transponder in the reader's field; memory banks are hex, four digits a word.</summary>
    public class StandInTag
    {
        public string Epc { get; set; }

        public string Tid { get; set; }

        public string User { get; set; }

        public int Rssi { get; set; }
    }

    public class StandInReader : INamedReader, IAsciiSerialTransport
    {
        /// <summary>The readers this machine can reach.</summary>
        public static List<StandInReader> InRange { get; } = new List<StandInReader>();

        readonly Queue<IReadOnlyList<string>> _replies = new Queue<IReadOnlyList<string>>();
        readonly Dictionary<string, Dictionary<string, string>> _settings = new Dictionary<string, Dictionary<string, string>>();

        public StandInReader(string displayName, string serialNumber)
        {
            DisplayName = displayName;
            SerialNumber = serialNumber;
        }

        public string DisplayName { get; }

        public string SerialNumber { get; }

        public string FirmwareVersion { get; set; } = "2.4.0";

        public List<StandInTag> Field { get; } = new List<StandInTag>();

        public void WriteLine(string line)
        {
            var reply = new List<string> { "CS: " + line };
            string end;
            lock (Field)
                end = Execute(line, reply);
            lock (_replies)
            {
                _replies.Enqueue(reply);
                _replies.Enqueue(new[] { end });
            }
        }

        public IReadOnlyList<string> ReadLines()
        {
            lock (_replies)
                return _replies.Count > 0 ? _replies.Dequeue() : Array.Empty<string>();
        }

        public event EventHandler LinesReceived;

        /// <summary>Presses or releases the switch; a connected reader reports "SW: single" or "SW: off".</summary>
        public void Trigger(bool pressed)
        {
            if (LinesReceived == null)
                return;
            lock (_replies)
                _replies.Enqueue(new[] { "SW: " + (pressed ? "single" : "off") });
            LinesReceived(this, EventArgs.Empty);
        }

        /// <summary>
        /// Options ("-name [value]") persist per command until "-n" or factory defaults reset them;
        /// "-x" (take no action) only stores them.
        /// </summary>
        string Execute(string line, List<string> reply)
        {
            var tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var given = new Dictionary<string, string>();
            for (var i = 1; i < tokens.Length; i++)
                given[tokens[i]] = i + 1 < tokens.Length && !tokens[i + 1].StartsWith("-") ? tokens[++i] : "";
            if (given.ContainsKey("-n") || !_settings.TryGetValue(tokens[0], out var options))
                options = new Dictionary<string, string>();
            foreach (var option in given.Where(o => o.Key != "-n" && o.Key != "-x"))
                options[option.Key] = option.Value;
            _settings[tokens[0]] = options;
            if (options.TryGetValue("-o", out var power) && (int.Parse(power) < 10 || int.Parse(power) > 29))
                return "ER: 005";

            switch (tokens[0])
            {
                case ".ab":
                    return "OK:";
                case ".fd":
                    _settings.Clear();
                    return "OK:";
                case ".vr":
                    reply.Add("SN: " + SerialNumber);
                    reply.Add("FW: " + FirmwareVersion);
                    return "OK:";
                case ".iv":
                    if (given.ContainsKey("-x"))
                        return "OK:";
                    for (var i = 0; i < Field.Count; i++)
                        reply.Add("EP: " + Field[i].Epc
                            + (options.GetValueOrDefault("-r") == "on" ? ", RI: " + Field[i].Rssi : "")
                            + (options.GetValueOrDefault("-ix") == "on" ? ", IX: " + i.ToString("X4") : ""));
                    return "OK:";
                case ".rd":
                case ".wr":
                    return Access(tokens[0] == ".wr", options, reply);
                default:
                    return "ER: 001";
            }
        }

        /// <summary>
        /// With select data, a tag matching it at the select offset gets session flag B and the
        /// rest A; the query target decides which of them answer.
        /// </summary>
        string Access(bool isWrite, Dictionary<string, string> options, List<string> reply)
        {
            int Number(string name) => int.Parse(options[name]);
            var selected = Field.Where(tag => !options.ContainsKey("-sd")
                || (Bank(tag, Number("-sb"))?.Length >= (Number("-so") + Number("-sl")) / 4
                    && string.Equals(Bank(tag, Number("-sb")).Substring(Number("-so") / 4, Number("-sl") / 4), options["-sd"], StringComparison.OrdinalIgnoreCase))
                    == (Number("-qt") == (int)QueryTarget.B)).ToList();
            if (selected.Count == 0)
                return "ER: 006";
            int bank = Number("-db"), start = Number("-da") * 4, count = Number("-dl") * 4;
            foreach (var tag in selected)
            {
                var memory = Bank(tag, bank);
                if (memory == null || start + count > memory.Length || isWrite && options["-dd"].Length < count)
                    return "ER: 004";
                if (isWrite)
                    SetBank(tag, bank, memory.Substring(0, start) + options["-dd"].Substring(0, count) + memory.Substring(start + count));
                reply.Add("EP: " + tag.Epc + (isWrite ? ", WW: " + count / 4 : ", RD: " + memory.Substring(start, count)));
            }
            return "OK:";
        }

        /// <summary>The EPC bank holds the CRC word, the PC word (EPC length) and the EPC.</summary>
        static string Bank(StandInTag tag, int bank)
        {
            var pc = (tag.Epc.Length / 4 << 11).ToString("X4");
            return bank == (int)Databank.Epc ? Crc16(pc + tag.Epc) + pc + tag.Epc
                : bank == (int)Databank.Tid ? tag.Tid
                : bank == (int)Databank.User ? tag.User : null;
        }

        static void SetBank(StandInTag tag, int bank, string memory)
        {
            if (bank == (int)Databank.Epc)
                tag.Epc = memory.Substring(8);
            else if (bank == (int)Databank.Tid)
                tag.Tid = memory;
            else
                tag.User = memory;
        }

        static string Crc16(string hex)
        {
            var crc = 0xFFFF;
            foreach (var b in Convert.FromHexString(hex))
            {
                crc ^= b << 8;
                for (var i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (crc << 1 ^ 0x1021) & 0xFFFF : crc << 1 & 0xFFFF;
            }
            return (~crc & 0xFFFF).ToString("X4");
        }
    }
}
