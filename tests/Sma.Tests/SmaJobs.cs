/*
 * Shared base for tests that drive the business-layer managers end to end. The constructor runs a
 * fixed order of steps: a fresh SQLite location from Headless.Init, and the server started on a
 * free loopback port. Next, the settings are cleared and pointed at that server for both the
 * service and RFID URLs, and the recording events sender is registered. Only after the schema is
 * created are the storage, the client and the managers built, each on the ones before it. Log and
 * Events are static lists of logger lines and analytics events, and Events is cleared in each
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Obmevan.SMA.BL;
using Obmevan.SMA.BL.Managers;
using Obmevan.SMA.BL.Managers.ContainerWizard;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Interfaces.AnalyticsEvents;
using Obmevan.SMA.Database;
using Obmevan.SMA.Entities.AnalyticsEvents;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Services;
using Plugin.Settings;
using Xamarin.Forms;

namespace Sma.Tests
{
    /// <summary>
    /// The caller's part for the Obmevan.SMA.BL jobs: a fresh SQLite file, the SMA server started on a free
    /// loopback port and named in the settings, the analytics sender registered, and the managers.
    /// </summary>
    public abstract class SmaJobs : IAsyncDisposable
    {
        protected readonly WebApplication Server;
        protected readonly LocalStorage Storage;
        protected readonly BaseServiceClient Client;
        protected readonly UserDataManager UserData;
        protected readonly ContainerWizardManager Wizard;
        /// <summary>
        /// The lists are static because the logger and the events sender that DependencyService
        /// creates hold no reference to the test instance.
        /// </summary>
        protected static readonly List<string> Log = new List<string>();
        protected static readonly List<(AnalyticsEventsEnum, Dictionary<string, string>)> Events = new List<(AnalyticsEventsEnum, Dictionary<string, string>)>();

        protected SmaJobs()
        {
            Headless.Init();
            // Port 0 lets the OS choose a port, and Server.Urls then holds the address actually
            // bound.
            Server = SmaServer.Program.Start("http://127.0.0.1:0");
            // The settings file path set in Headless.Init is the same for every test, so clearing
            // it drops values left by an earlier test.
            CrossSettings.Current.Clear();
            CrossSettings.Current.AddOrUpdateValue(BaseServiceClient.ServiceUrlKey, Server.Urls.First());
            CrossSettings.Current.AddOrUpdateValue(BaseServiceClient.RfidServiceUrlKey, Server.Urls.First());
            DependencyService.Register<IEventsSender, RecordingEventsSender>();
            Events.Clear();
            // The schema must exist before LocalStorage and the managers touch the database.
            new DataRepository().CreateDatabaseIfNotExist();
            Storage = new LocalStorage();
            Client = new BaseServiceClient();
            UserData = new UserDataManager(Storage, Client, new ListLogger());
            Wizard = new ContainerWizardManager(UserData, Storage, Client, new ListLogger());
        }

        /// <summary>Sync down from the server into SQLite, as the app does after sign-in.</summary>
        protected async Task SyncDownAsync()
        {
            // The container count is ignored here; on failure the collected log lines go into the
            // exception message.
            var (success, _) = await UserData.LoadAllData();
            if (!success)
                throw new InvalidOperationException("sync down failed: " + string.Join("; ", Log));
        }

        /// <summary>Where a scan or an edit puts a container: the Chemistry Lab, owned by the given user.</summary>
        protected static UpdateInvetoryItemInfo InChemistryLab(int ownerId = 1) => new UpdateInvetoryItemInfo
        {
            FolderId = 2, FolderFullPath = "Main Site/Chemistry Lab", OwnerId = ownerId, OwnerName = ownerId == 1 ? "Demo User" : "Jane Smith", ActionId = 1, InventoryItemId = -1
        };

        /// <summary>
        /// Gives a test the server's Store instance from its service container.
        /// </summary>
        protected SmaServer.Store Store => (SmaServer.Store)Server.Services.GetService(typeof(SmaServer.Store));

        public async ValueTask DisposeAsync() => await Server.DisposeAsync();

        class ListLogger : ILogging
        {
            public Task LogAsync(string logString)
            {
                // The lock guards the shared list, since logging can come from several tasks and
                // List is not thread-safe.
                lock (Log) Log.Add(logString);
                return Task.CompletedTask;
            }

            /// <summary>
            /// Task.WhenAll runs LogAsync for each line, and every call here finishes
            /// synchronously.
            /// </summary>
            public Task LogAsync(List<string> logStrings) => Task.WhenAll(logStrings.Select(LogAsync));
        }

        public class RecordingEventsSender : IEventsSender
        {
            /// <summary>
            /// Both one-argument overloads record the event with null properties, so tests cannot
            /// tell them apart.
            /// </summary>
            public void SendEvent(AnalyticsEventsEnum events) => SendEvent(events, null);

            public void SendEventWithTrackTime(AnalyticsEventsEnum events) => SendEvent(events, null);

            public void SendEvent(AnalyticsEventsEnum events, Dictionary<string, string> properties)
            {
                lock (Events) Events.Add((events, properties));
            }
        }
    }
}
