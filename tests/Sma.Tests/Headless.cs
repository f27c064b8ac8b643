using System;
using System.IO;
using System.Threading.Tasks;
using Obmevan.SMA.Database.Interfaces;
using SQLite;
using Xamarin.Forms;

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
            Forms.Init(null, null);
            DependencyService.Register<ISQLite, TempSqlite>();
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
