// Stands for the mail server SendLogService (Obmevan.SmartSuite.Android) sends logs through: an SMTP receiver on 127.0.0.1
// that hands the protocol to the SmtpServer package and keeps each received message as an .eml file.
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace SmtpReceiver
{
    public class Program
    {
        /// <summary>Arguments: port (default 2525) and the folder for the .eml files (default ./mail).</summary>
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 2525;
            var folder = Path.GetFullPath(args.Length > 1 ? args[1] : "mail");
            using var stop = new CancellationTokenSource();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
            var running = Start(port, folder, stop.Token);
            Console.WriteLine($"SMTP receiver on 127.0.0.1:{port}; messages are saved in {folder}");
            try { running.GetAwaiter().GetResult(); }
            catch (OperationCanceledException) { }
        }

        /// <summary>Starts receiving on 127.0.0.1:port and returns once the port listens; the task ends when cancelled.</summary>
        public static Task Start(int port, string folder, CancellationToken cancellationToken)
        {
            Directory.CreateDirectory(folder);
            var options = new SmtpServerOptionsBuilder().ServerName("127.0.0.1")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).AllowUnsecureAuthentication(true))
                .Build();
            var services = new ServiceProvider();
            services.Add(new EmlStore(folder));
            services.Add(new AnyUser());
            var running = new SmtpServer.SmtpServer(options, services).StartAsync(cancellationToken);
            while (!running.IsCompleted && !IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(l => l.Port == port))
                Thread.Sleep(20);
            return running;
        }

        private sealed class EmlStore : MessageStore
        {
            private readonly string _folder;

            public EmlStore(string folder) => _folder = folder;

            public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
                ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                var path = Path.Combine(_folder, $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fff}-{Guid.NewGuid():N}.eml");
                await using (var file = File.Create(path))
                    foreach (var segment in buffer)
                        await file.WriteAsync(segment, cancellationToken);
                Console.WriteLine($"Received {transaction.From?.User}@{transaction.From?.Host} -> {string.Join(", ", transaction.To.Select(t => t.User + "@" + t.Host))}: {path}");
                return SmtpResponse.Ok;
            }
        }

        /// <summary>The sender's account is not checked: this receiver keeps whatever it is sent.</summary>
        private sealed class AnyUser : UserAuthenticator
        {
            public override Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken cancellationToken) =>
                Task.FromResult(true);
        }
    }
}
