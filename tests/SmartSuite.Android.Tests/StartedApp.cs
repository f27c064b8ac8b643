using System;
using System.IO;
using System.Linq;
using AndroidHost;
using Microsoft.AspNetCore.Builder;
using Obmevan.SmartSuite.SL;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartSuite.Android.Tests
{
    /// <summary>
    /// The app started once per test run, as on a phone: the host launches SplashActivity against the
    /// replacement server on a free loopback port; app files and settings lie in a fresh temp folder.
    /// </summary>
    public sealed class StartedApp : IDisposable
    {
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "smartsuite-android-" + Guid.NewGuid().ToString("N"))).FullName;
        public readonly StringWriter Screen = new StringWriter();
        public readonly string FirstScreen;
        public readonly Page FirstPage;
        public readonly Host Host;
        private readonly WebApplication _server;

        public StartedApp()
        {
            Environment.SetEnvironmentVariable("ESSENTIALS_APP_DIR", Folder);
            Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", Path.Combine(Folder, "settings.json"));
            _server = SmartSuiteServer.Program.Start("http://127.0.0.1:0");
            BaseServiceClient.BaseAddress = _server.Urls.First();
            Host = new Host(Screen);
            Host.Launch();
            FirstScreen = Screen.ToString();
            FirstPage = Application.Current.MainPage;
        }

        /// <summary>Runs typed lines and returns what the host printed for them.</summary>
        public string Type(params string[] lines)
        {
            var start = Screen.ToString().Length;
            foreach (var line in lines)
                Host.Execute(line);
            return Screen.ToString().Substring(start);
        }

        /// <summary>Logs the demo user in and opens the menu, unless the app is already past the login page.</summary>
        public void LogInAsDemo()
        {
            if (Type("screen").Contains("Your account"))
                Type("type Your account demo", "type Your username demo", "type Your password demo123", "tap Log in", "tap Menu");
        }

        public void Dispose() => _server.DisposeAsync().AsTask().Wait();
    }

    [CollectionDefinition(nameof(StartedApp))]
    public class StartedAppCollection : ICollectionFixture<StartedApp>
    {
    }
}
