// Stands for the ASCII protocol SDK's commands: each builds its command line and, as its own
// responder, reads the reply the reader sends to it ("CS: <command line>" ... "OK:" or "ER: n");
// and for its switch responder, which reads the switch presses the reader reports ("SW: state").
using System;
using System.Collections.Generic;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol.Extensions;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace TechnologySolutions.Rfid.AsciiProtocol.Commands
{
    public class AsciiCommandResponse
    {
        public bool IsSuccessful { get; private set; }

        public event EventHandler CommandComplete;

        internal void Complete(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
            CommandComplete?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class AsciiCommandBase : IAsciiCommand, IAsciiCommandResponder
    {
        readonly string _name;
        bool _isReplying;

        protected AsciiCommandBase(string name) => _name = name;

        public IAsciiCommandResponder Responder => this;

        public AsciiCommandResponse Response { get; } = new AsciiCommandResponse();

        public string CommandLine() => string.Join(" ", new[] { "." + _name }.Concat(Parameters()));

        protected virtual IEnumerable<string> Parameters() => Enumerable.Empty<string>();

        /// <summary>Takes a line of this command's own reply or one it parses wherever it comes from.</summary>
        protected virtual bool ProcessLine(IAsciiResponseLine line, bool isReplying, bool moreLinesAvailable) => false;

        bool IAsciiCommandResponder.ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable)
        {
            if (line.Header == "CS" && line.Value == CommandLine())
                return _isReplying = true;
            if (line.Header != "OK" && line.Header != "ER")
                return ProcessLine(line, _isReplying, moreLinesAvailable);
            if (!_isReplying)
                return false;
            _isReplying = false;
            Response.Complete(line.Header == "OK");
            return true;
        }
    }

    public class AbortCommand : AsciiCommandBase
    {
        public AbortCommand() : base("ab") { }
    }

    public class FactoryDefaultsCommand : AsciiCommandBase
    {
        public FactoryDefaultsCommand() : base("fd") { }
    }

    public class VersionInformationCommand : AsciiCommandBase
    {
        public VersionInformationCommand() : base("vr") { }

        public string SerialNumber { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string BootloaderVersion { get; private set; }
        public string AntennaSerialNumber { get; private set; }
        public string RadioSerialNumber { get; private set; }
        public string RadioFirmwareVersion { get; private set; }
        public string RadioBootloaderVersion { get; private set; }

        protected override bool ProcessLine(IAsciiResponseLine line, bool isReplying, bool moreLinesAvailable)
        {
            if (!isReplying)
                return false;
            switch (line.Header)
            {
                case "SN": SerialNumber = line.Value; break;
                case "FW": FirmwareVersion = line.Value; break;
                case "BL": BootloaderVersion = line.Value; break;
                case "AS": AntennaSerialNumber = line.Value; break;
                case "RS": RadioSerialNumber = line.Value; break;
                case "RF": RadioFirmwareVersion = line.Value; break;
                case "RB": RadioBootloaderVersion = line.Value; break;
                default: return false;
            }
            return true;
        }
    }

    public class BarcodeCommand : AsciiCommandBase
    {
        public BarcodeCommand() : base("bc") { }

        public event EventHandler<BarcodeEventArgs> BarcodeReceived;

        protected override bool ProcessLine(IAsciiResponseLine line, bool isReplying, bool moreLinesAvailable)
        {
            if (line.Header != "BC")
                return false;
            BarcodeReceived?.Invoke(this, new BarcodeEventArgs(line.Value));
            return true;
        }
    }

    /// <summary>A command whose reply holds one "EP: epc[, RI: rssi][, RD: data][, WW: words]" line per transponder.</summary>
    public abstract class TranspondersCommandBase : AsciiCommandBase
    {
        protected TranspondersCommandBase(string name) : base(name) { }

        public event EventHandler<TransponderDataEventArgs> TransponderReceived;

        public bool ResetParameters { get; set; }

        /// <summary>dBm; 0 leaves the reader's current power.</summary>
        public int OutputPower { get; set; }

        protected virtual bool TakesTransponders => true;

        protected override IEnumerable<string> Parameters() =>
            Parameter.Flag("n", ResetParameters).Concat(Parameter.Value("o", OutputPower, OutputPower != 0));

        protected virtual void OnTransponder(TransponderData transponder) { }

        protected override bool ProcessLine(IAsciiResponseLine line, bool isReplying, bool moreLinesAvailable)
        {
            if (line.Header != "EP" || !TakesTransponders)
                return false;
            var transponder = new TransponderData
            {
                Epc = line.Value,
                Rssi = line.IntField("RI"),
                ReadData = line.Field("RD"),
                WordsWritten = line.IntField("WW"),
                Timestamp = DateTime.Now
            };
            OnTransponder(transponder);
            TransponderReceived?.Invoke(this, new TransponderDataEventArgs(transponder, moreLinesAvailable));
            return true;
        }
    }

    public class InventoryCommand : TranspondersCommandBase
    {
        public InventoryCommand() : base("iv") { }

        /// <summary>Applies the parameters without running an inventory.</summary>
        public bool TakeNoAction { get; set; }

        public TriState IncludeTransponderRssi { get; set; }

        public TriState IncludeIndex { get; set; }

        /// <summary>
        /// The reader always reports the EPC; No leaves the transponder lines to the other responders.
        /// </summary>
        public TriState IncludeEpc { get; set; }

        protected override bool TakesTransponders => IncludeEpc != TriState.No;

        protected override IEnumerable<string> Parameters() => base.Parameters()
            .Concat(Parameter.Flag("x", TakeNoAction))
            .Concat(Parameter.Switch("r", IncludeTransponderRssi))
            .Concat(Parameter.Switch("ix", IncludeIndex));
    }

    /// <summary>Selects the transponders to access (by matching data in a bank) and the words to access.</summary>
    public abstract class TransponderAccessCommandBase : TranspondersCommandBase
    {
        protected TransponderAccessCommandBase(string name) : base(name) { }

        public Databank SelectBank { get; set; }
        public string SelectData { get; set; }
        /// <summary>Bits.</summary>
        public int SelectLength { get; set; }
        /// <summary>Bits.</summary>
        public int SelectOffset { get; set; }
        public SelectAction SelectAction { get; set; }
        public SelectTarget SelectTarget { get; set; }
        public QuerySelect QuerySelect { get; set; }
        public QuerySession QuerySession { get; set; }
        public QueryTarget QueryTarget { get; set; }
        public Databank Bank { get; set; }
        /// <summary>Words.</summary>
        public int Offset { get; set; }
        /// <summary>Words.</summary>
        public int Length { get; set; }

        protected override IEnumerable<string> Parameters()
        {
            var select = SelectData != null;
            return base.Parameters()
                .Concat(Parameter.Value("sb", (int)SelectBank, select)).Concat(Parameter.Value("sd", SelectData, select))
                .Concat(Parameter.Value("sl", SelectLength, select)).Concat(Parameter.Value("so", SelectOffset, select))
                .Concat(Parameter.Value("sa", (int)SelectAction, select)).Concat(Parameter.Value("st", (int)SelectTarget, select))
                .Concat(Parameter.Value("ql", (int)QuerySelect, select)).Concat(Parameter.Value("qs", (int)QuerySession, select))
                .Concat(Parameter.Value("qt", (int)QueryTarget, select))
                .Concat(Parameter.Value("db", (int)Bank, true)).Concat(Parameter.Value("da", Offset, true))
                .Concat(Parameter.Value("dl", Length, true));
        }
    }

    public class ReadTransponderCommand : TransponderAccessCommandBase
    {
        readonly List<TransponderData> _transponders = new List<TransponderData>();

        public ReadTransponderCommand() : base("rd") { }

        public string AccessPassword { get; set; }

        public IEnumerable<TransponderData> Transponders => _transponders;

        protected override IEnumerable<string> Parameters() =>
            base.Parameters().Concat(Parameter.Value("ap", AccessPassword, AccessPassword != null));

        protected override void OnTransponder(TransponderData transponder) => _transponders.Add(transponder);
    }

    public class WriteTransponderCommand : TransponderAccessCommandBase
    {
        public WriteTransponderCommand() : base("wr") { }

        /// <summary>Hex, four digits a word.</summary>
        public string Data { get; set; }

        protected override IEnumerable<string> Parameters() =>
            base.Parameters().Concat(Parameter.Value("dd", Data, Data != null));
    }

    public enum SwitchState { Off, Single }

    public class SwitchStateEventArgs : EventArgs
    {
        public SwitchStateEventArgs(SwitchState state) => State = state;

        public SwitchState State { get; }
    }

    public class SwitchResponder : IAsciiCommandResponder
    {
        public event EventHandler<SwitchStateEventArgs> SwitchStateChanged;

        public bool ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable)
        {
            if (line.Header != "SW")
                return false;
            // Any value other than "off" gives Single in this stub, so a double press is reported
            // as a single one; the SDK's own switch responder reports a double press as a separate
            // state.
            SwitchStateChanged?.Invoke(this, new SwitchStateEventArgs(line.Value == "off" ? SwitchState.Off : SwitchState.Single));
            return true;
        }
    }
}
