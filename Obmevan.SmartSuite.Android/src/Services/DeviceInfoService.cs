/*
 * Reports the app's package name and version through the Forms context. It also checks location
 * permission for geotagging and requests it when not yet granted.
 */
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using System;
using System.Linq;
using Android.Content;
using Android.Support.V7.App;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android;
using Plugin.CurrentActivity;
using Android.App;

namespace Obmevan.SmartSuite.Android.Services
{
    public class DeviceInfoService : IDeviceInfoService
    {
        /// <summary>
        /// Each read calls GetPackageInfo again, since nothing is cached. Flags 0 asks for no extra
        /// package details.
        /// </summary>
        public string VersionCode => Forms.Context.PackageManager
            .GetPackageInfo(PackageName, 0).VersionCode.ToString();
        public string VersionName => Forms.Context.PackageManager.GetPackageInfo(PackageName, 0).VersionName;
        public string PackageName => Forms.Context.PackageName;



        public async Task<bool> IsGeoTagPermissionsProvided()
        {


            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

            if (status != PermissionStatus.Granted)
            {
                var reqest = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                // Location is the only permission requested, so only the first result entry is
                // checked. Any status other than Granted makes the method return false.
                if (reqest.FirstOrDefault().Value != PermissionStatus.Granted) return false;
              
            }
            return true;
        }

        public void SetErrorMessageMethod(Action alertMethod, Func<Task<bool>> askMethod)
        {
        }
    }
}
