/*
 * Declares one asynchronous call that returns the current location as a GetLocationResponse.
 */
using Obmevan.SMA.Entities.Source.Geolocation;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces.Geolocation
{
    public interface IGeolocationManager
    {

        Task<GetLocationResponse> GetCurrentLocation();
        
    }
}
