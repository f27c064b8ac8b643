// Stands for the ASCII protocol SDK's serial transport and Bluetooth reader connection manager;
// the readers it finds are the stand-in readers in StandInReader.InRange.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TechnologySolutions.Rfid.AsciiProtocol.Transports
{
    /// <summary>A line link to a reader: lines written go to it, its replies come back in bursts.</summary>
    public interface IAsciiSerialTransport
    {
        void WriteLine(string line);

        /// <summary>The next burst of reply lines; empty when nothing more was received.</summary>
        IReadOnlyList<string> ReadLines();

        /// <summary>Raised when the reader sends lines of its own accord; they are read with ReadLines.</summary>
        event EventHandler LinesReceived;
    }

    public interface IAsciiSerialTransportConsumer
    {
        IAsciiSerialTransport Transport { get; set; }
    }
}

namespace TechnologySolutions.Rfid.AsciiProtocol.Transports.Connections
{
    public interface INamedReader
    {
        string DisplayName { get; }
    }

    public enum ReaderConnectionState { Disconnected, Connected }

    public interface IReaderConnectionManager
    {
        event EventHandler ConnectionStateChanged;

        ReaderConnectionState ConnectionState { get; }

        bool IsConnected { get; }

        INamedReader ConnectedReader { get; }

        IAsciiSerialTransport ConnectionTransport { get; }

        Task<IEnumerable<INamedReader>> ListAvailableReadersAsync();

        Task ConnectAsync(INamedReader reader);

        void Disconnect();
    }

    public class ReaderConnectionManager : IReaderConnectionManager
    {
        public event EventHandler ConnectionStateChanged;

        public ReaderConnectionState ConnectionState { get; private set; }

        public bool IsConnected => ConnectionState == ReaderConnectionState.Connected;

        public INamedReader ConnectedReader { get; private set; }

        public IAsciiSerialTransport ConnectionTransport => ConnectedReader as IAsciiSerialTransport;

        public Task<IEnumerable<INamedReader>> ListAvailableReadersAsync() =>
            Task.FromResult<IEnumerable<INamedReader>>(StandInReader.InRange.ToList());

        public Task ConnectAsync(INamedReader reader)
        {
            if (!StandInReader.InRange.Contains(reader))
                return Task.FromException(new IOException($"{reader.DisplayName} is not in range"));
            if (ConnectedReader != null)
                Disconnect();
            ConnectedReader = reader;
            SetState(ReaderConnectionState.Connected);
            return Task.CompletedTask;
        }

        public void Disconnect()
        {
            ConnectedReader = null;
            SetState(ReaderConnectionState.Disconnected);
        }

        void SetState(ReaderConnectionState state)
        {
            ConnectionState = state;
            ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
