/*
 * Carries the outcome of a location read: either an immutable latitude and longitude pair, or an
 * error marker with no coordinate.
 */
using Obmevan.SMA.Entities.Source.Enums.Common;

namespace Obmevan.SMA.Entities.Source.Geolocation
{
    public class GeolocationCoordinate
    {
        public GeolocationCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// Either a coordinate or a sign that the location could not be read.
    /// </summary>
    public class GetLocationResponse
    {
        /// <summary>
        /// Leaves IsError false; a null coordinate passed here is kept as is.
        /// </summary>
        public GetLocationResponse(GeolocationCoordinate coordinate)
        {
            Coordinate = coordinate;
        }

        /// <summary>
        /// The error kind itself is dropped: only IsError is set, and Coordinate stays null.
        /// </summary>
        public GetLocationResponse(GeolocationError error)
        {
            IsError = true;
        }

        public GeolocationCoordinate Coordinate { get; }

        public bool IsError { get; }
    }
}
