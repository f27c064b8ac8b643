/*
 * The reasons a location read can fail; GetLocationResponse accepts one of them.
 */
namespace Obmevan.SMA.Entities.Source.Enums.Common
{
    public enum GeolocationError
    {
        CannotDetermineLocation,
        FeatureNotSupported,
        PermissionError,
        UnknownError
    }
}
