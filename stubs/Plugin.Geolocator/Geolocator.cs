// Stands for Plugin.Geolocator (device GPS and reverse geocoding). The stand-in device reports the
// fix it is given, else the one of ESSENTIALS_LOCATION (through the Xamarin.Essentials stand-in), and
// reverse-geocodes against the places it is told about (GEOLOCATOR_PLACES, by default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class Address
    {
        public string CountryName { get; set; }
        public string Locality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }

    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation : IGeolocator
    {
        private const double SearchRadiusKm = 50;

        /// <summary>The fix the device reports; when null, the last known location of ESSENTIALS_LOCATION, if any.</summary>
        public Position CurrentPosition { get; set; }

        /// <summary>Places the reverse geocoder knows: GEOLOCATOR_PLACES, "latitude,longitude,country,locality,street,number" a place, ';' between places.</summary>
        public List<Address> KnownAddresses { get; } = (Environment.GetEnvironmentVariable("GEOLOCATOR_PLACES") ?? "")
            .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(place => place.Split(',')).Select(f => new Address
            {
                Latitude = double.Parse(f[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(f[1], CultureInfo.InvariantCulture),
                CountryName = f.ElementAtOrDefault(2),
                Locality = f.ElementAtOrDefault(3),
                Thoroughfare = f.ElementAtOrDefault(4),
                SubThoroughfare = f.ElementAtOrDefault(5)
            }).ToList();

        /// <summary>
        /// The timeout only goes into the exception message and the fix comes back at once, whereas
        /// the plugin listens to the device for a new fix for up to that long.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var last = Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync().Result;
            var fix = CurrentPosition ?? (last == null ? null : new Position(last.Latitude, last.Longitude))
                ?? throw new GeolocationException("No position fix within " + (timeout ?? TimeSpan.Zero));
            return Task.FromResult(new Position(fix.Latitude, fix.Longitude));
        }

        /// <summary>Known places within 50 km, nearest first.</summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            if (position == null)
                throw new ArgumentNullException(nameof(position));
            // Unlike the plugin, which asks the platform geocoder, only KnownAddresses can come
            // back here, so a position more than 50 km from all of them yields an empty list.
            IEnumerable<Address> found = KnownAddresses
                .Select(a => (a, km: DistanceKm(position, a)))
                .Where(x => x.km <= SearchRadiusKm)
                .OrderBy(x => x.km)
                .Select(x => x.a)
                .ToList();
            return Task.FromResult(found);
        }

        private static double DistanceKm(Position p, Address a)
        {
            double Rad(double d) => d * Math.PI / 180;
            var dLat = Rad(a.Latitude - p.Latitude);
            var dLon = Rad(a.Longitude - p.Longitude);
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(p.Latitude)) * Math.Cos(Rad(a.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }
    }
}
