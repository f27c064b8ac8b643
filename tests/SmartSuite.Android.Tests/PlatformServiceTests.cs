/*
 * Calls the Android platform services through DependencyService, as the app resolves them, on the
 * storage of the shared started app. One test downloads a known document and an unknown one and
 * checks that the first is saved to storage. It also checks that the second is kept for redownload
 * and that removal deletes the file. Another writes, appends to, replaces and deletes a
 * synchronization log beside the app log. A third starts a local SMTP receiver on a free port and
 * checks that the mailed app log arrives as an attachment, while a missing sync log fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using Obmevan.SmartSuite.Android.Helpers;
using Obmevan.SmartSuite.Core.Constants;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.SL;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

namespace SmartSuite.Android.Tests
{
    /// <summary>The platform services as MainActivity registered them, on the started app's storage.</summary>
    [Collection(nameof(StartedApp))]
    public class PlatformServiceTests
    {
        private readonly StartedApp _app;

        public PlatformServiceTests(StartedApp app) => _app = app;

        /// <summary>
        /// Logs live in a named subfolder of the app's storage path, and both log tests build their
        /// paths from it.
        /// </summary>
        private static async Task<string> LogsFolder() =>
            Path.Combine(await StorageHelper.GetStoragePathAsync(), FolderNamesDictionary.SmartSuiteLogsFolderName);

        [Fact]
        public async Task Documents_AreSavedInStorage_FailedOnesKeptForRedownload_AndRemoved()
        {
            var downloader = DependencyService.Get<IDocumentDownloader>();
            var downloaded = new List<Tuple<string, string, bool>>();
            downloader.DocumentDownloaded += (s, e) => downloaded.Add(e);
            var url = BaseServiceClient.BaseAddress + "/DocumentService.svc/Download/";

            downloader.InitializeWebClients(1);
            // The tuple pairs URLs with document names by position, so the first URL is saved
            // under V-1001-701 and the second under missing.
            await downloader.DownloadAllDocumentsByUrl(Tuple.Create(new[] { url + "2?cn=AU&ln=en", url + "999" }, new[] { "V-1001-701", "missing" }));

            var path = Path.Combine(await downloader.GetDocumentsPathAsync(), "V-1001-701.pdf");
            // Only the successful download raises the event, which carries the saved path, the
            // name and true.
            Assert.Equal(Tuple.Create(path, "V-1001-701", true), Assert.Single(downloaded));
            var sheet = File.ReadAllText(path);
            Assert.StartsWith("%PDF", sheet);
            Assert.Contains("Safety data sheet V-1001-701", sheet);
            // The failed download stays listed with its URL and name at matching positions, ready
            // to be retried.
            Assert.Equal(new[] { url + "999" }, downloader.ListToRedownload().Item1);
            Assert.Equal(new[] { "missing" }, downloader.ListToRedownload().Item2);

            await downloader.RemoveDocumentsFromLocalStorage(new List<string> { "V-1001-701.pdf" });
            Assert.False(File.Exists(path));
        }

        [Fact]
        public async Task SynchronizationLogs_AreWrittenAppendedReplacedAndDeleted_BesideTheAppLog()
        {
            var files = DependencyService.Get<IFilesStorageService>();
            var path = Path.Combine(await LogsFolder(), FolderNamesDictionary.SynchronizationLogsFolderName, "sync.txt");
            // The app's own log already holds the start-up line, so the sync log folder sits
            // inside the same logs folder.
            Assert.Contains("[INFO] App: App Started", File.ReadAllText(Path.Combine(await LogsFolder(), "Log.txt")));

            Assert.True(await files.SaveSynchronizationLogFile("first", "sync.txt", false));
            Assert.True(await files.SaveSynchronizationLogFile("second", "sync.txt", true));
            // Appending puts a line of six equals signs between the old and the new text; passing
            // false overwrites the file.
            Assert.Equal("first\n======\nsecond", File.ReadAllText(path));
            Assert.True(await files.SaveSynchronizationLogFile("again", "sync.txt", false));
            Assert.Equal("again", File.ReadAllText(path));
            Assert.True(await files.DeleteSynchronizationLogFile("sync.txt"));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public async Task SendLog_MailsTheAppLogToTheReceiver_AndAMissingSyncLogFails()
        {
            // This is the same free-port probe, so the receiver can start on the port the OS
            // handed out.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var mail = Path.Combine(_app.Folder, "mail");
            using var stop = new CancellationTokenSource();
            SmtpReceiver.Program.Start(port, mail, stop.Token);
            // These settings point the send at the local receiver with no TLS.
            CrossSettings.Current.AddOrUpdateValue("SmtpPort", port);
            CrossSettings.Current.AddOrUpdateValue("SmtpSecureSocketOptions", "None");
            var service = DependencyService.Get<ISendLogService>();

            Assert.True(await service.Send("support@example.invalid"));
            Assert.False(await service.SendSynchronizationLog("support@example.invalid", "no-such-log.txt"));
            // The receiver is stopped only after both sends have returned.
            stop.Cancel();

            // A single message is expected, because the failed sync-log send mails nothing.
            var message = MimeMessage.Load(Assert.Single(Directory.GetFiles(mail, "*.eml")));
            Assert.Equal("SmartSuite client log", message.Subject);
            Assert.Equal("support@example.invalid", message.To.Mailboxes.Single().Address);
            var attachment = Assert.IsAssignableFrom<MimePart>(Assert.Single(message.Attachments));
            Assert.Equal("Log.txt", attachment.FileName);
            using var log = new MemoryStream();
            // DecodeTo undoes the attachment's transfer encoding so its text can be searched.
            attachment.Content.DecodeTo(log);
            Assert.Contains("App Started", System.Text.Encoding.UTF8.GetString(log.ToArray()));
            // The missing sync log is reported in the app log as an error rather than thrown.
            Assert.Contains("[ERROR] SendLogService: Could not find file", File.ReadAllText(Path.Combine(await LogsFolder(), "Log.txt")));
        }
    }
}
