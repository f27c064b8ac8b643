/*
 * Drives the running app's screens to pin a location on a folder's map, then asks the server
 * whether the pin was stored. The fake geolocator is given a current position and one known
 * address. The test signs in, syncs, walks down to a subfolder, taps a point on the map, saves and
 * confirms. It then backs out and logs out so the shared app returns to its start.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Obmevan.SmartSuite.SL;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace SmartSuite.Android.Tests
{
    [Collection(nameof(StartedApp))]
    public class FolderMapTests
    {
        private readonly StartedApp _app;

        public FolderMapTests(StartedApp app) => _app = app;

        [Fact]
        public async Task FolderMap_OpenedFromASubfolder_SavesThePinTappedOnTheMapToTheServer()
        {
            var device = (GeolocatorImplementation)CrossGeolocator.Current;
            device.CurrentPosition = new Position { Latitude = 48.13, Longitude = 11.57 };
            // The pin label checked below is built from this address's country, locality, street
            // and number fields.
            device.KnownAddresses.Add(new Address { Latitude = 48.1374, Longitude = 11.5755, CountryName = "Germany", Locality = "Munich", Thoroughfare = "Marienplatz", SubThoroughfare = "8" });
            _app.LogInAsDemo();

            var screens = _app.Type("tap Synchronization", "tap Sync", "tap Menu", "tap SMART SDS", "tap Folders", "tap Workshop", "tap Paint Store",
                "tap geo_targeting_icon", "tap 48.1372,11.5755", "tap save_gt_marker", "tap Yes");
            _app.Type("back", "back", "back", "tap Menu", "tap Log out");

            Assert.Contains("pin 48.1372,11.5755: Germany, Munich | Marienplatz, 8", screens);
            Assert.Contains("*** Info: The pin has been saved.", screens);
            // The server is queried directly for folder 5, which the test expects to be the folder
            // the pin was saved on.
            Assert.Equal("true", await new HttpClient().GetStringAsync(BaseServiceClient.BaseAddress + "/FolderService.svc/json/GetFolderGeoTag?folderId=5"));
        }
    }
}
