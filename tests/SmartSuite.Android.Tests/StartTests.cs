/*
 * Checks how the shared app starts. The launch goes through the splash activity to the main
 * activity. The first page is the login page inside a navigation page, with empty fields. Typing
 * the demo credentials and then opening the menu leads to the mode selection screen.
 */
using System.Linq;
using Android.App;
using Obmevan.SmartSuite.Android;
using Xunit;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace SmartSuite.Android.Tests
{
    [Collection(nameof(StartedApp))]
    public class StartTests
    {
        private readonly StartedApp _app;

        public StartTests(StartedApp app) => _app = app;

        [Fact]
        public void Launch_GoesFromSplashThroughMainActivity_ToTheLoginPage()
        {
            Assert.Equal(new[] { typeof(SplashActivity), typeof(MainActivity) }, Instrumentation.StartedIntents.Select(i => i.ComponentType));
            Assert.Equal("LoginPage", Assert.IsAssignableFrom<NavigationPage>(_app.FirstPage).CurrentPage.GetType().Name);
            Assert.Contains("Your account: []\n  Your username: []\n  Your password: []", _app.FirstScreen);
            Assert.Contains("(Log in)", _app.FirstScreen);
        }

        [Fact]
        public void TypedLogin_WithTheDemoUser_ReachesTheModeMenu()
        {
            var screens = _app.Type("type Your account demo", "type Your username demo", "type Your password demo123", "tap Log in", "tap Menu");

            // The returned string holds every screen, so only the text after the last "=== "
            // heading is the menu.
            var menu = screens.Substring(screens.LastIndexOf("=== "));
            Assert.StartsWith("=== Select mode ===", menu);
            Assert.Contains("demo / demo", menu);
            Assert.Contains("SMART SDS", menu);
        }
    }
}
