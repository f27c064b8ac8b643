using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FreshMvvm;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Microsoft.AspNetCore.Builder;
using Obmevan.SmartSuite;
using Obmevan.SmartSuite.Controls.Items;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels;
using Obmevan.SmartSuite.PageModels.Login;
using Obmevan.SmartSuite.PageModels.Settings;
using Obmevan.SmartSuite.Pages;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using Plugin.Toasts;
using SmartSuite.Tests;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using MenuItem = Obmevan.SmartSuite.MenuItem;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SmartSuite.UI.Tests
{
    /// <summary>
    /// The app as the Android head starts it, off-device: the headless Forms platform of the
    /// platform stand-in, the services the head registers, the replacement server on a free loopback
    /// port; alerts are answered with their accept button and kept.
    /// </summary>
    public class UiApp : IDisposable
    {
        public readonly WebApplication Server;
        public readonly App App;
        public readonly List<string> Alerts = new List<string>();

        public UiApp()
        {
            Environment.SetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS", "Internet");
            Headless.Init();
            AutoMapper.Mapper.Reset();
            DependencyService.RegisterSingleton<IToastNotificator>(new Toasts.Forms.Plugin.Droid.ToastNotification());
            DependencyService.RegisterSingleton<IDocumentDownloader>(new FileDownloader());
            FreshIOC.Container.Register(DependencyService.Get<ILogManager>().GetLog());
            Server = SmartSuiteServer.Program.Start("http://127.0.0.1:0");
            BaseServiceClient.BaseAddress = Server.Urls.First();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) =>
            {
                Alerts.Add(a.Message);
                a.SetResult(true);
            });
            ApplicationSettings.UserName = string.Empty;
            ApplicationSettings.RememberMe = false;
            App = new App();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Server.DisposeAsync().AsTask().Wait();
        }

        /// <summary>The page on top of the shown navigation stack (the detail's, in the mode menu).</summary>
        public Page Top
        {
            get
            {
                var page = App.MainPage.Navigation.ModalStack.LastOrDefault() ?? (App.MainPage is MasterDetailPage md ? md.Detail : App.MainPage);
                return page is NavigationPage nav ? nav.CurrentPage : page;
            }
        }

        public T Model<T>() where T : class => Top.BindingContext as T;

        protected SSMasterDetailNavigationContainer Menu => (SSMasterDetailNavigationContainer)App.MainPage;

        protected BaseMasterPageMenuItem[] MenuRows => ((Grid)((MenuPage)Menu.Master).FindByName("ContentGrid")).Children.OfType<BaseMasterPageMenuItem>().ToArray();

        protected async Task LoginAsync(string user, string password)
        {
            var login = Model<LoginPageModel>();
            login.UserCredentials = new UserCredentials { Domain = "demo", Username = user, Password = password };
            login.LoginCommand.Execute(null);
            await Until(() => App.MainPage is SSMasterDetailNavigationContainer || login.IsErrorMessageVisible);
        }

        /// <summary>Taps the menu row of the given page.</summary>
        protected void Select(string id)
        {
            var row = MenuRows.Single(x => ((MenuItem)x.BindingContext).Id == id);
            row.ItemClicked(row, (MenuItem)row.BindingContext);
        }

        protected async Task SyncAsync()
        {
            Select(SmartSuiteRes.MenuItemSync);
            var sync = Model<SyncPageModel>();
            sync.SyncCommand.Execute(null);
            await Until(() => sync.LastSyncDate > DateTime.MinValue);
        }

        /// <summary>Waits until the condition holds, as a user waits for the screen.</summary>
        public async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                EnablePlatform();
                await Task.Delay(50);
            }
            Xunit.Assert.True(condition(), string.Join("\n", Alerts));
        }

        /// <summary>
        /// Runs a screen job on one thread, as the app's main thread runs it: every continuation of
        /// the page models comes back to this thread.
        /// </summary>
        public static void OnMainThread(Func<Task> job)
        {
            var previous = SynchronizationContext.Current;
            var main = new MainThread();
            SynchronizationContext.SetSynchronizationContext(main);
            Android.App.Application.SynchronizationContext = main;
            try
            {
                var task = job();
                task.ContinueWith(_ => main._queue.CompleteAdding(), TaskScheduler.Default);
                foreach (var (callback, state) in main._queue.GetConsumingEnumerable())
                    callback(state);
                task.GetAwaiter().GetResult();
            }
            finally
            {
                Android.App.Application.SynchronizationContext = null;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class MainThread : SynchronizationContext
        {
            public readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // Continuations that come after the job ended are dropped, as when an app is closed.
                try { _queue.Add((d, state)); } catch (InvalidOperationException) { }
            }
        }

        /// <summary>
        /// Pages shown get a platform, so their alerts are sent (and answered above).
        /// </summary>
        private void EnablePlatform()
        {
            var modals = App.MainPage.Navigation.ModalStack;
            foreach (var page in modals.Concat(new[] { App.MainPage }).SelectMany(x => x.Descendants().Concat(new[] { x })).OfType<Page>().ToList())
                page.IsPlatformEnabled = true;
        }

        /// <summary>
        /// Stands for the head's document downloader: fetches a document into the app's documents
        /// folder and reports the file under its key.
        /// </summary>
        private class FileDownloader : IDocumentDownloader
        {
            public event EventHandler<Tuple<string, string, bool>> DocumentDownloaded;

            public Task<string> GetDocumentsPathAsync() => Task.FromResult(Path.Combine(Headless.Folder, "SmartSuiteDocs"));

            public void InitializeWebClients(int numberOfClients)
            {
            }

            public async Task DownloadAllDocumentsByUrl(Tuple<string[], string[]> documentsData, int indexOfGroup = 0)
            {
                for (var i = 0; i < documentsData.Item1.Length; i++)
                {
                    var path = Path.Combine(await GetDocumentsPathAsync(), documentsData.Item2[i] + ".pdf");
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, await new HttpClient().GetByteArrayAsync(documentsData.Item1[i]));
                    DocumentDownloaded?.Invoke(this, new Tuple<string, string, bool>(path, documentsData.Item2[i], true));
                }
            }

            public Task RemoveDocumentsFromLocalStorage(List<string> listOfDocksNames) => Task.CompletedTask;

            public void ClearDocumentDownloadEventInvocationList(int clientIndex = 0) => DocumentDownloaded = null;

            public Tuple<List<string>, List<string>> ListToRedownload() => null;
        }
    }
}
