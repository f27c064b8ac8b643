/*
 * Changes the document settings on screen, leaves the page and opens it again, then checks what
 * the reopened page shows. The second tap in each pair replaces the first, so Canada and French
 * are expected, with WHMIS shown as the SDS format.
 */
using Xunit;

namespace SmartSuite.Android.Tests
{
    [Collection(nameof(StartedApp))]
    public class SettingsTests
    {
        private readonly StartedApp _app;

        public SettingsTests(StartedApp app) => _app = app;

        [Fact]
        public void SdsSettings_ChosenAreSavedWhenThePageIsLeft_AndShownOnReopening()
        {
            _app.LogInAsDemo();

            var screens = _app.Type("tap Synchronization", "tap Sync", "tap Menu", "tap Settings", "tap Document settings",
                "tap Australia", "tap Canada", "tap English", "tap French", "back", "tap Document settings");
            _app.Type("back", "tap Menu", "tap Log out");

            // Text after the last "=== " heading is the final screen, which is the reopened
            // settings page.
            var reopened = screens.Substring(screens.LastIndexOf("=== "));
            Assert.StartsWith("=== SDS settings ===", reopened);
            Assert.Contains("Country\n  Canada\n  Language\n  French\n  SDS format\n  WHMIS", reopened);
        }
    }
}
