// Stands for the ASCII protocol commander: it sends command lines to the connected reader and
// hands each reply line to the executing command's responder, then to the added responders in
// order, until one takes it.
using System;
using System.Collections.Generic;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol.Transports;

namespace TechnologySolutions.Rfid.AsciiProtocol
{
    public interface IAsciiCommand
    {
        string CommandLine();
    }

    /// <summary>A reply line "HH: value", possibly followed by more ", HH: value" fields.</summary>
    public interface IAsciiResponseLine
    {
        string Header { get; }

        string Value { get; }

        string Field(string header);
    }

    public interface IAsciiCommandResponder
    {
        /// <summary>Returns true when the line was taken, so no later responder sees it.</summary>
        bool ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable);
    }

    /// <summary>The commander keeps reading replies until each of these reports it is finished.</summary>
    public interface IAsciiCommandSynchronousResponder : IAsciiCommandResponder
    {
        bool IsResponseFinished { get; set; }

        void ClearLastResponse();
    }

    public interface IAsciiCommander
    {
        void AddResponder(IAsciiCommandResponder responder);

        void ExecuteCommand(IAsciiCommand command, IAsciiCommandResponder responder);
    }

    public abstract class AsciiCommandExecutorBase : IAsciiSerialTransportConsumer
    {
        IAsciiSerialTransport _transport;

        public IAsciiSerialTransport Transport
        {
            get => _transport;
            set
            {
                if (_transport != null)
                    _transport.LinesReceived -= OnLinesReceived;
                if ((_transport = value) != null)
                    _transport.LinesReceived += OnLinesReceived;
            }
        }

        /// <summary>The reader sent lines of its own accord (a switch press), outside any command's reply.</summary>
        protected virtual void OnLinesReceived(object sender, EventArgs e) { }

        public void Send(string line) =>
            (Transport ?? throw new InvalidOperationException("No reader is connected")).WriteLine(line);
    }

    public class AsciiCommander : AsciiCommandExecutorBase, IAsciiCommander
    {
        readonly List<IAsciiCommandResponder> _responders = new List<IAsciiCommandResponder>();

        public void AddResponder(IAsciiCommandResponder responder) => _responders.Add(responder);

        public void ExecuteCommand(IAsciiCommand command, IAsciiCommandResponder responder)
        {
            lock (_responders)
            {
                var synchronous = _responders.OfType<IAsciiCommandSynchronousResponder>().ToList();
                synchronous.ForEach(s => s.ClearLastResponse());
                Send(command.CommandLine());
                var ended = false;
                while (!ended || !synchronous.All(s => s.IsResponseFinished))
                {
                    var lines = Transport?.ReadLines() ?? Array.Empty<string>();
                    if (lines.Count == 0)
                        break;
                    ended |= Dispatch(lines, responder);
                }
            }
        }

        protected override void OnLinesReceived(object sender, EventArgs e)
        {
            lock (_responders)
                for (var lines = Transport?.ReadLines(); lines?.Count > 0; lines = Transport?.ReadLines())
                    Dispatch(lines, null);
        }

        /// <summary>Hands each line to the responder, else to the added responders; true when a reply ended.</summary>
        bool Dispatch(IReadOnlyList<string> lines, IAsciiCommandResponder responder)
        {
            var ended = false;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = new AsciiResponseLine(lines[i]);
                var more = i < lines.Count - 1;
                ended |= line.Header == "OK" || line.Header == "ER";
                if (responder == null || !responder.ProcessReceivedLine(line, more))
                    _responders.Any(r => r.ProcessReceivedLine(line, more));
            }
            return ended;
        }
    }

    class AsciiResponseLine : IAsciiResponseLine
    {
        readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public AsciiResponseLine(string line)
        {
            foreach (var part in line.Split(", "))
            {
                var colon = part.IndexOf(':');
                var header = colon < 0 ? part : part.Substring(0, colon);
                _fields[header] = colon < 0 ? "" : part.Substring(colon + 1).Trim();
                if (Header == null)
                    Header = header;
            }
        }

        public string Header { get; }

        public string Value => _fields[Header];

        public string Field(string header) => _fields.TryGetValue(header, out var value) ? value : null;
    }
}
