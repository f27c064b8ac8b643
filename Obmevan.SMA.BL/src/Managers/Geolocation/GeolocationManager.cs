/*
 * Reads the device's last known position through Xamarin.Essentials and wraps it in a
 * GetLocationResponse. A null position and each expected exception type become a GeolocationError
 * value, so callers check the response instead of catching anything.
 */
using Obmevan.SMA.Core.Interfaces.Geolocation;
using Obmevan.SMA.Entities.Source.Enums.Common;
using Obmevan.SMA.Entities.Source.Geolocation;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obmevan.SMA.BL.Managers.Geolocation
{
    public class GeolocationManager : IGeolocationManager
    {
        public async Task<GetLocationResponse> GetCurrentLocation()
        {
            try
            {
                // This returns a cached position without requesting a fresh fix, so it is fast but
                // can be null when the device has no stored location.
                var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

                if (location == null)
                {
                    return new GetLocationResponse(GeolocationError.CannotDetermineLocation);
                }

                return new GetLocationResponse(new GeolocationCoordinate(location.Latitude, location.Longitude));
            }
            catch (FeatureNotSupportedException)
            {
                return new GetLocationResponse(GeolocationError.FeatureNotSupported);
            }
            catch (PermissionException)
            {
                return new GetLocationResponse(GeolocationError.PermissionError);
            }
            catch (Exception)
            {
                return new GetLocationResponse(GeolocationError.UnknownError);
            }
        }
    }
}
