using System;
using System.Threading;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.ServiceClients.BaseClient
{
    public class Client
    {
        /// <summary>
        /// Defaults to a 10000 ms delay, so each simulated send takes ten seconds.
        /// </summary>
        public Client() : this(10000)
        {
        }

        /// <summary>
        /// The delay is passed straight to Task.Delay, so a negative value other than -1 throws
        /// when a send starts and -1 waits forever.
        /// </summary>
        public Client(int sendDelay_ms)
        {
            SendDelayMs = sendDelay_ms;
        }

        private int SendDelayMs { get; }


        /// <summary>
        /// Simulates a request by waiting only; it sends nothing and returns no result.
        /// </summary>
        public virtual Task SendAsync()
        {
            return Task.Delay(SendDelayMs);
        }
    }

    /// <summary>
    ///     The Client that raises an Event each time a pending Request is Completed
    /// </summary>
    public class TestClient : Client
    {
        private int _requestCount;

        /// <summary>
        ///     Event. Raised when a Request is Completed, with the number of Requests still pending
        /// </summary>
        public event EventHandler<int> Completed;

        public int RequestCount => _requestCount;

        /// <summary>
        ///     Adds and removes one pending Request before/after sending Request to APIs
        /// </summary>
        public override async Task SendAsync()
        {
            // Increments before awaiting so the count includes this request while it is in flight,
            // even with concurrent callers.
            Interlocked.Increment(ref _requestCount);

            await base.SendAsync().ConfigureAwait(false);

            // Reports the count after this request's own decrement, so zero means no other sends
            // are pending; handlers may run on a thread-pool thread because of
            // ConfigureAwait(false).
            Completed?.Invoke(this, Interlocked.Decrement(ref _requestCount));
        }
    }
}
