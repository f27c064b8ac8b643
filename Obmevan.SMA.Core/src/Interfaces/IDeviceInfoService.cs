/*
 * Contract for turning a DateTime into strings in the device's date and time formats and for
 * checking geotag and photo permissions asynchronously. It also lets a caller register an alert
 * action and an awaitable asking function.
 */
using System;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IDeviceInfoService
    {
        string ConvertToDeviceShortDateFormat(DateTime inputDateTime);
        string ConvertToDeviceTimeFormat(DateTime inputDateTime);
        Task<bool> IsGeoTagPermissionsProvided();
        void SetErrorMessageMethod(Action alertMethod, Func<Task<bool>> askMethod);
        Task<bool> IsPhotoPermissionProvided();
    }
}
