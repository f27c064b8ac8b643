/*
 * Code-behind for a map page that shows at most one pin, handles taps and save/remove buttons, and
 * passes chosen coordinates to the page model through a bindable command. After a short delay the
 * page reads its model from the control's binding context and centers the map on stored
 * coordinates or on the device's GPS position. Taps, startup and failed saves all reverse-geocode
 * through the geolocator plugin, pick the nearest returned address, and build a labeled pin from
 * it. Zero is used throughout to mean "no coordinate". Two flags hold state: one records a
 * location failure and blocks later save and remove, the other stops taps from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Obmevan.SmartSuite.PageModels;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Position = Plugin.Geolocator.Abstractions.Position;

namespace Obmevan.SmartSuite.Pages
{
    /// <summary>
    /// Google Maps Page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GoogleMapsPage
    {
        /// <summary>
        /// Bindable backing store for the pin command, so the command can also be set from XAML or
        /// bindings; its default is null.
        /// </summary>
        public static readonly BindableProperty SetLongitudeAndLatitudeCommandProperty = BindableProperty.Create(nameof(SetLongitudeAndLatitudeCommand), typeof(ICommand), typeof(GoogleMapsPage));

        /// <summary>
        /// Set LongitudeAndLatitude Command
        /// </summary>
        public ICommand SetLongitudeAndLatitudeCommand
        {
            get { return (ICommand)GetValue(SetLongitudeAndLatitudeCommandProperty); }
            set
            {
                // Skips SetValue and the extra PropertyChanged when the same command instance is
                // assigned again.
                if (Equals(SetLongitudeAndLatitudeCommand, value)) return;
                SetValue(SetLongitudeAndLatitudeCommandProperty, value);
                OnPropertyChanged(nameof(SetLongitudeAndLatitudeCommand));
            }
        }

        /// <summary>
        /// Assigned in SetInitialData after its delay. Of the handlers below, only the remove
        /// handler checks it for null.
        /// </summary>
        private GoogleMapsPageModel _bindedModel;
        /// <summary>
        /// Set to true in the catch blocks of startup positioning and map taps, and never reset
        /// here, so from then on save and remove only show the error and return.
        /// </summary>
        private bool _isGPSServiceIssueDetected;
        /// <summary>
        /// True while a tap awaits geocoding, so further taps are ignored until that lookup
        /// finishes or fails.
        /// </summary>
        private bool _isIdentificationOfLocationInProgress;

        /// <summary>
        /// Constructor of Google Maps Page
        /// </summary>
        public GoogleMapsPage()
        {
            InitializeComponent();
            // SetInitialData is async void, so the constructor returns before the model is read
            // and the map is positioned.
            SetInitialData();
        }

        /// <summary>
        /// Sets initial data from Page Module
        /// </summary>
        private async void SetInitialData()
        {
            // The model is read only after this 150 ms wait, which runs after the constructor has
            // returned.
            await System.Threading.Tasks.Task.Delay(150);

            _bindedModel = GoogleMapsPageControl.BindingContext as GoogleMapsPageModel;
            SetLongitudeAndLatitudeCommand = _bindedModel?.SetPinOnMapCommand;

            // With no model or no stored pin, 0,0 is passed, which MoveToPinOrUserPosition treats
            // as "use the GPS position".
            var isPinValuesInitialized = _bindedModel?.IsLongitudeAndLatitudeInitialized() ?? false;
            MoveToPinOrUserPosition(isPinValuesInitialized ? _bindedModel.Longitude : 0, isPinValuesInitialized ? _bindedModel.Latitude : 0);
        }

        /// <summary>
        /// Moves to the position of Pin, or if not provided, to current GPS user's position
        /// </summary>
        /// <param name="longitude">Longitude of Pin</param>
        /// <param name="latitude">Latitude of Pin</param>
        private async void MoveToPinOrUserPosition(double longitude = 0, double latitude = 0)
        {
            try
            {
                var locator = CrossGeolocator.Current;
                var position = new Position();
                
                // Only an exact zero on both axes means "unset". For example (0, 51.5) takes the
                // else branch, while a real point at 0,0 would be replaced by the GPS position.
                if (Math.Abs(longitude) <= 0 && Math.Abs(latitude) <= 0)
                {
                    // Waits up to 10 seconds for a GPS fix. Any exception from it goes to the
                    // catch, which sets the GPS issue flag.
                    position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                }
                else
                {
                    position.Longitude = longitude;
                    position.Latitude = latitude;
                    var xyPosition = new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude);
                    var addresses = await GetListOfAddresses(position.Latitude, position.Longitude);
                    var pin = CreatePin(xyPosition, GetClosestAddressFromList(addresses, position.Latitude, position.Longitude));
                // No pin is added when no address was found, but the map is still centered on the
                // coordinates below.
                if (pin != null) GoogleMap.Pins.Add(pin);
                }

                // Both branches end here, centering a one-mile-radius region on either the GPS fix
                // or the stored pin.
                GoogleMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude), Distance.FromMiles(1)));
            }
            catch (Exception)
            {
                _isGPSServiceIssueDetected = true;
                _bindedModel.ShowNoAccessToGeoPositionError();
            }
            finally
            {
                // Runs on both success and failure, so the loading indicator never stays visible
                // after startup.
                _bindedModel.HideLoading();
            }
        }

        /// <summary>
        /// Google Maps OnClick Event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Map clicked event</param>
        private async void GoogleMap_OnMapClicked(object sender, MapClickedEventArgs e)
        {
            // Taps are ignored without edit permission, and while an earlier tap is still
            // resolving its address.
            if (!_bindedModel.IsPermissionsToEditGranted || _isIdentificationOfLocationInProgress) return;

            try
            {
                _isIdentificationOfLocationInProgress = true;
                _bindedModel.IsUserClickedOnMap = true;

                // Old pins are removed before the lookup. If no address is found, the map is left
                // empty and the model is not told about the new point.
                GoogleMap.Pins.Clear();
                var position = e.Point;
                var addresses = await GetListOfAddresses(e.Point.Latitude, e.Point.Longitude);
                var pin = CreatePin(position, GetClosestAddressFromList(addresses, e.Point.Latitude, e.Point.Longitude));

                if (pin != null)
                {
                    GoogleMap.Pins.Add(pin);
                    // The tuple is ordered (latitude, longitude), despite the command's name.
                    SetLongitudeAndLatitudeCommand?.Execute(new Tuple<double, double>(e.Point.Latitude, e.Point.Longitude));
                }

                // These two steps are not in a finally block, so the catch repeats them to keep
                // the tap guard from staying set.
                _bindedModel.HideLoading();
                _isIdentificationOfLocationInProgress = false;
            }
            catch (Exception)
            {
                _isIdentificationOfLocationInProgress = false;
                _isGPSServiceIssueDetected = true;
                _bindedModel.ShowNoAccessToGeoPositionError();
                _bindedModel.HideLoading();
            }
        }

        /// <summary>
        /// Handles an exception for getting list of addresses of Pin on Google Map
        /// </summary>
        /// <param name="latitude">Latitude of current pin</param>
        /// <param name="longtitude">Longitude of current pin</param>
        /// <returns>List of Addresses</returns>
        private async System.Threading.Tasks.Task<List<Address>> GetListOfAddresses(double latitude, double longtitude)
        {
            var locator = CrossGeolocator.Current;

            try
            {
                // The null-conditional ToList leaves a null plugin result as null instead of
                // building a list.
                var addresses = (await locator.GetAddressesForPositionAsync(new Position(latitude, longtitude)))?.ToList();
                // A single result with a blank country counts as "not found". The exception is
                // caught below, so callers get an empty list instead of an exception.
                if (addresses?.Count == 1 && string.IsNullOrWhiteSpace(addresses[0].CountryName)) throw new Exception("Address can't be found");

                return addresses;
            }
            catch (Exception)
            {
                _bindedModel.ShowNoAddressesCantBeFoundError();
                return new List<Address>();
            }
        }

        /// <summary>
        /// Pick the closest address from list to actual coordinates of Pin
        /// </summary>
        /// <param name="addresses">Addresses</param>
        /// <param name="latitude">Latitude</param>
        /// <param name="longitude">Longitude</param>
        /// <returns>Closest address</returns>
        private Address GetClosestAddressFromList(IEnumerable<Address> addresses, double latitude, double longitude)
        {
            // Materialized once so Count and indexing do not re-enumerate the source.
            var addressesList = addresses.ToList();

            if (addressesList.Count > 0)
            {
                // Lists with more than four entries show the loading indicator; callers hide it
                // afterwards.
                if (addressesList.Count > 4) _bindedModel.ShowLoadingForGoogleMaps();

                var closestDeltaLatitude = Math.Abs(latitude - addressesList[0].Latitude);
                // Squared distance in degrees, with no square root because only the order matters.
                // For the point (10, 20), an address at lat 10.1 scores 0.01 and one at lon 20.2
                // scores 0.04, so the first one wins.
                var closestDistance = Math.Pow(longitude - addressesList[0].Longitude, 2) + Math.Pow(closestDeltaLatitude, 2);
                var cordIndex = 0;

                for (var i = 1; i < addressesList.Count; i++)
                {
                    var deltaLatitude = Math.Abs(latitude - addressesList[i].Latitude);
                    var distance = Math.Pow(longitude - addressesList[i].Longitude, 2) + Math.Pow(deltaLatitude, 2);

                    // Strict comparison, so on a tie the earlier address in the list is kept.
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        cordIndex = i;
                    }
                }

                return addressesList[cordIndex];
            }

            // A null result makes CreatePin return null, so the callers skip adding a pin.
            return null;
        }

        /// <summary>
        /// Save marker button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void GoogleMaps_SavePinClicked(object sender, EventArgs e)
        {
            if (_isGPSServiceIssueDetected)
            {
                _bindedModel.ShowNoAccessToGeoPositionError();
                return;
            }

            // On failure, the map is reset to the pin the model held before.
            var isSaved = await _bindedModel.SaveLongitudeAndLatitude(null);

            if (!isSaved)
            {
                _bindedModel.ShowLoadingForGoogleMaps();
                GoogleMap.Pins.Clear();
                var oldLatLong = _bindedModel.GetDataOfOldPin();

                // The old pin is restored when either coordinate is non-zero, following the same
                // zero-means-unset convention as startup.
                if (!(Math.Abs(oldLatLong.Item1) <= 0) || !(Math.Abs(oldLatLong.Item2) <= 0))
                {
                    var point = new Xamarin.Forms.GoogleMaps.Position(oldLatLong.Item1, oldLatLong.Item2);
                    var position = point;
                    var addresses = await GetListOfAddresses(point.Latitude, point.Longitude);
                    var pin = CreatePin(position, GetClosestAddressFromList(addresses, point.Latitude, point.Longitude));

                    if (pin != null)
                    {
                        GoogleMap.Pins.Add(pin);
                        // Sends the restored coordinates back to the model as (latitude,
                        // longitude).
                        SetLongitudeAndLatitudeCommand?.Execute(new Tuple<double, double>(point.Latitude, point.Longitude));
                    }
                }

                _bindedModel.HideLoading();
            }
            else _bindedModel.ShowNotification(false);
        }

        /// <summary>
        /// Remove marker button is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void GoogleMaps_RemovePinClicked(object sender, EventArgs e)
        {
            if (_isGPSServiceIssueDetected)
            {
                _bindedModel.ShowNoAccessToGeoPositionError();
                return;
            }

            if (_bindedModel != null)
            {
                // The map is cleared only when the model reports success, but the notification is
                // shown either way.
                var isSucceeded = await _bindedModel.ExecuteClearPinsListCommand();
                if (isSucceeded) GoogleMap.Pins.Clear();    
                _bindedModel.ShowNotification(true);
            }
        }

        /// <summary>
        /// Creates marker on map in certain coordinates
        /// </summary>
        /// <param name="position">Position of needed place</param>
        /// <param name="address">Address of needed place</param>
        /// <returns></returns>
        private Pin CreatePin(Xamarin.Forms.GoogleMaps.Position position, Address address)
        {
            // Label reads "Country, City" and Address reads "Street, Number". A null address gives
            // no pin at all.
            return address != null ? new Pin
            {
                Type = PinType.Place,
                Position = new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude),
                Label = FormPinLabelAndAddress(address.CountryName, address.Locality),
                Address = FormPinLabelAndAddress(string.Empty, string.Empty, true, address.Thoroughfare, address.SubThoroughfare),
            } : null;
        }

        /// <summary>
        /// Form Pin's Label depending on which line should be filled
        /// </summary>
        /// <param name="countryName">Name of country</param>
        /// <param name="cityName">Name of city</param>
        /// <param name="isAddressShouldBeGenerated">Is address shouold be generated?</param>
        /// <param name="strName">Name of the street</param>
        /// <param name="buildingNumber">Building Number</param>
        /// <returns>String of Label or Address</returns>
        private string FormPinLabelAndAddress(string countryName, string cityName, bool isAddressShouldBeGenerated = false, string strName = "", string buildingNumber = "")
        {
            string IsCommaShouldBeTyped()
            {
                var comma = ", ";
                // The separator depends only on the second part being non-empty. For example
                // ("France", "") gives "France", while ("", "Paris") gives ", Paris".
                return string.IsNullOrEmpty((isAddressShouldBeGenerated) ? buildingNumber : cityName) ? string.Empty : comma;
            }

            // The flag picks which pair is joined. The country and city arguments are ignored when
            // building the street line, and vice versa.
            return isAddressShouldBeGenerated ? strName + IsCommaShouldBeTyped() + buildingNumber : countryName + IsCommaShouldBeTyped() + cityName;
        }
    }
}
