// Stands for Xamarin.Essentials Geolocation: the last known fix is read from the env var
// ESSENTIALS_LOCATION ("latitude,longitude"); without it there is no fix (null).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Holds only latitude and longitude, whereas Essentials' Location also carries fields such as
    /// Timestamp, Altitude and Accuracy.
    /// </summary>
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync()
        {
            var fix = Environment.GetEnvironmentVariable("ESSENTIALS_LOCATION")?.Split(',');
            if (fix == null)
                return Task.FromResult<Location>(null);
            return Task.FromResult(new Location(double.Parse(fix[0], CultureInfo.InvariantCulture),
                double.Parse(fix[1], CultureInfo.InvariantCulture)));
        }
    }
}
