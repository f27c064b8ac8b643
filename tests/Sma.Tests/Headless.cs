using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Obmevan.SMA.Database.Interfaces;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Sma.Tests
{
    /// <summary>
    /// Lets DependencyService run off-device and hands DataRepository a SQLite file in a fresh
    /// temp folder; the settings store is kept in that folder too.
    /// </summary>
    static class Headless
    {
        public static string Folder;

        public static void Init()
        {
            Folder = Path.Combine(Path.GetTempPath(), "sma-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", Path.Combine(Path.GetTempPath(), "sma-tests-settings.json"));
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISQLite, TempSqlite>();
        }

        class PlatformServices : IPlatformServices
        {
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => "Headless";
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public void BeginInvokeOnMainThread(Action action) => action();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }
    }

    class TempSqlite : ISQLite
    {
        string Path => System.IO.Path.Combine(Headless.Folder, "sma.db3");

        public bool CheckDatabaseExistance() => File.Exists(Path);

        public Task<bool> CheckDatabaseExistanceAsync() => Task.FromResult(CheckDatabaseExistance());

        public SQLiteConnection GetConnection() => new SQLiteConnection(Path);
    }
}
