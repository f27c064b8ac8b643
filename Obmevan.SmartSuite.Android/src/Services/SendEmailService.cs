/*
 * Supplies device and package details: version code and name are read from the package manager for
 * this app's package on each access, and location permission is checked and requested through the
 * Permissions plugin.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Obmevan.SmartSuite.Core.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Permission = Plugin.Permissions.Abstractions.Permission;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Android.Services
{
    public class SendEmailService : IDeviceInfoService
    {
        public string VersionCode => Forms.Context.PackageManager.GetPackageInfo(PackageName, 0).VersionCode.ToString();

        public string VersionName => Forms.Context.PackageManager.GetPackageInfo(PackageName, 0).VersionName;

        public string PackageName => Forms.Context.PackageName;

        public async Task<bool> IsGeoTagPermissionsProvided()
        {
            // A permission that is already granted returns true without prompting.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                // Only the first entry of the returned permission map is checked; any status but
                // Granted yields false.
                if (results.FirstOrDefault().Value != PermissionStatus.Granted)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetErrorMessageMethod(Action alertMethod, Func<Task<bool>> askMethod) { }
    }
}
