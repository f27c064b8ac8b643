// The SMA library's caller, in short: it does what the app does before the library's jobs run
// (SQLite connection, settings, service address, RFID reader start) and then runs a sync down,
// a folder browse, a barcode lookup and an RFID read, printing what each gives.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Com.Zebra.Rfid.Api3;
using Obmevan.SMA.BL;
using Obmevan.SMA.BL.Managers;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Interfaces.AnalyticsEvents;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Interfaces;
using Obmevan.SMA.Entities.AnalyticsEvents;
using Obmevan.SMA.Services;
using Plugin.Settings;
using RFID.IO.Zebra;
using RFID.IO.Zebra.Android;
using SQLite;
using Xamarin.Forms;

namespace SmaExample
{
    public static class Program
    {
        /// <summary>
        /// Both the SQLite file (see FileSqlite) and the settings file sit in this one temp folder.
        /// </summary>
        static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "SmaExample");

        /// <summary>
        /// SmaExample [service url] [barcode]: without a url it starts stubs/SmaServer on a free loopback port.
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            // The caller's part: a fresh local database, the settings file, the service address.
            Directory.CreateDirectory(DataFolder);
            // Removing the old database makes every run sync into an empty one. File.Delete does
            // nothing when the file is missing, and the folder was created just before, so the
            // first run does not throw.
            File.Delete(Path.Combine(DataFolder, "sma.db3"));
            Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", Path.Combine(DataFolder, "settings.json"));
            Forms.Init(null, null);
            // From here on, DependencyService hands out the nested FileSqlite and
            // ConsoleEventsSender for these two interfaces.
            DependencyService.Register<ISQLite, FileSqlite>();
            DependencyService.Register<IEventsSender, ConsoleEventsSender>();
            // With no arguments, a local server starts on port 0, so the system picks a free port,
            // and its first address becomes the service URL. With arguments, no server runs and
            // server stays null.
            var server = args.Length > 0 ? null : SmaServer.Program.Start("http://127.0.0.1:0");
            var url = args.Length > 0 ? args[0] : server.Urls.First();
            // One address serves as both the main and the RFID service URL.
            CrossSettings.Current.AddOrUpdateValue(BaseServiceClient.ServiceUrlKey, url);
            CrossSettings.Current.AddOrUpdateValue(BaseServiceClient.RfidServiceUrlKey, url);
            ApplicationSettings.MemoryDatabank = MemoryDatabank.Epc;
            new DataRepository().CreateDatabaseIfNotExist();
            Console.WriteLine("SMA service: " + url);

            var storage = new LocalStorage();
            var client = new BaseServiceClient();
            var userData = new UserDataManager(storage, client, new ConsoleLogging());

            var (synced, containers) = await userData.LoadAllData();
            Console.WriteLine($"Sync down: {(synced ? "done" : "failed")}, {containers} product entries");
            // A failed sync ends the program with exit code 1 before any browsing or reading.
            if (!synced)
                return 1;

            Console.WriteLine("Folders:");
            // Starts at folder id 0 with depth 1, so top-level folders are indented by two spaces.
            Browse(userData, 0, 1);

            var barcode = args.Length > 1 ? args[1] : "100003";
            var found = storage.FindContainerByBarcode(barcode, 0, null, ApplicationSettings.UseUniqueBarcodes);
            // The folder name comes from GetContainerByBarcode and reads "not registered" when
            // that returns null.
            Console.WriteLine(found?.Product == null ? $"Barcode {barcode}: not found"
                : $"Barcode {barcode}: {found.Product.CatalogueName} ({found.Product.VendorName}), {storage.GetContainerByBarcode(barcode)?.FolderName ?? "not registered"}");

            await ReadRfidAsync(storage, client);
            if (server != null)
                await server.DisposeAsync();
            return 0;
        }

        /// <summary>Lists a folder's subfolders, and theirs, indented by depth.</summary>
        static void Browse(UserDataManager userData, int folderId, int depth)
        {
            // Entries with Id -1 are neither printed nor descended into; every other folder is
            // printed, then its own content one level deeper.
            foreach (var folder in userData.GetFolderContent(folderId).Where(x => x.Id != -1))
            {
                Console.WriteLine(new string(' ', depth * 2) + folder.Name);
                Browse(userData, folder.Id, depth + 1);
            }
        }

        /// <summary>
        /// Starts the reader through RFID.IO.Zebra.Android's factories over a stand-in RFD40 holding two tags, one of
        /// them on a stored container, pulls the trigger and names the container of each tag read.
        /// </summary>
        static async Task ReadRfidAsync(LocalStorage storage, BaseServiceClient client)
        {
            // The tags and the device are put in place before ZebraReader.Init runs.
            var device = new ReaderDevice("RFD40 demo", "00:15:83:3A:0B:11", "RFD40");
            device.RFIDReader.TagField.Add(new TagMemory { Epc = "E20000172211014418900001" });
            device.RFIDReader.TagField.Add(new TagMemory { Epc = "E28011606000020A1B2C3D01" });
            Readers.InRange.Add(device);
            ZebraReader.Init();

            var rfid = new RfidManager(client, storage, new ConsoleLogging());
            var read = new TaskCompletionSource<string[]>();
            // TrySetResult keeps only the first TagsRead batch; later batches are ignored instead
            // of throwing, as SetResult would on a completed task.
            rfid.TagsRead += (s, tags) => read.TrySetResult(tags.Select(t => t.Name).ToArray());
            var selected = await rfid.SelectRfidDevice((await rfid.GetListOfAvailableDevices()).ListOfDevices.First());
            Console.WriteLine($"RFID reader {CrossZebraReader.Current.Reader}: {(selected.IsRfidDeviceConnected ? "connected" : "not connected")}");
            rfid.EnableOrDisableScanner(true);
            device.RFIDReader.Trigger(true);
            // If no tags arrive within five seconds, WaitAsync throws a TimeoutException, which
            // leaves Main uncaught.
            var epcs = await read.Task.WaitAsync(TimeSpan.FromSeconds(5));
            device.RFIDReader.Trigger(false);
            foreach (var epc in epcs)
                Console.WriteLine($"Tag {epc}: {storage.IsCurrentRfidIsAlreadyUsed(epc) ?? "no container"}");
            rfid.DisconnectCurrentRfidDevice();
        }

        class FileSqlite : ISQLite
        {
            static string DbPath => Path.Combine(DataFolder, "sma.db3");

            public bool CheckDatabaseExistance() => File.Exists(DbPath);

            public Task<bool> CheckDatabaseExistanceAsync() => Task.FromResult(CheckDatabaseExistance());

            /// <summary>
            /// Each call opens a new connection on the same file Main deleted at start.
            /// </summary>
            public SQLiteConnection GetConnection() => new SQLiteConnection(DbPath);
        }

        class ConsoleLogging : ILogging
        {
            public Task LogAsync(string logString)
            {
                Console.WriteLine("log: " + logString);
                return Task.CompletedTask;
            }

            public Task LogAsync(System.Collections.Generic.List<string> logStrings) => Task.WhenAll(logStrings.Select(LogAsync));
        }

        class ConsoleEventsSender : IEventsSender
        {
            /// <summary>
            /// Both one-argument forms end in the dictionary overload with null properties, which
            /// prints the event name with nothing after it.
            /// </summary>
            public void SendEvent(AnalyticsEventsEnum events) => SendEvent(events, null);

            public void SendEventWithTrackTime(AnalyticsEventsEnum events) => SendEvent(events, null);

            public void SendEvent(AnalyticsEventsEnum events, System.Collections.Generic.Dictionary<string, string> properties) =>
                Console.WriteLine($"event: {events} {string.Join(", ", properties?.Select(p => p.Key + "=" + p.Value) ?? Enumerable.Empty<string>())}");
        }
    }
}
