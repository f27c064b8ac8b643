// Stands for Plugin.Permissions: checks and requests Android runtime permissions for the plugin's
// permission groups through the current activity.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Plugin.CurrentActivity;
using Plugin.Permissions.Abstractions;
using AndroidPermission = Android.Content.PM.Permission;
using ManifestPermission = Android.Manifest.Permission;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation : IPermissions
    {
        private static readonly Dictionary<Permission, string[]> _manifestNames = new Dictionary<Permission, string[]>
        {
            [Permission.Camera] = new[] { ManifestPermission.Camera },
            [Permission.Location] = new[] { ManifestPermission.AccessCoarseLocation, ManifestPermission.AccessFineLocation },
            [Permission.Storage] = new[] { ManifestPermission.ReadExternalStorage, ManifestPermission.WriteExternalStorage }
        };

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Check(permission));

        /// <summary>Without a current activity nothing can be asked, so every status is Unknown.</summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            if (activity != null)
            {
                var names = permissions.Where(p => Check(p) != PermissionStatus.Granted && _manifestNames.ContainsKey(p)).SelectMany(p => _manifestNames[p]).ToArray();
                if (names.Length > 0)
                    ActivityCompat.RequestPermissions(activity, names, 24);
            }
            // The request is not awaited and statuses are read at once, so a permission the user
            // has not yet answered comes back Denied; the plugin waits for the user's answer
            // before it returns.
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => activity == null ? PermissionStatus.Unknown : Check(p)));
        }

        private static PermissionStatus Check(Permission permission)
        {
            if (!_manifestNames.TryGetValue(permission, out var names))
                return PermissionStatus.Granted;
            var context = CrossCurrentActivity.Current.Activity ?? Application.Context;
            return names.All(n => ContextCompat.CheckSelfPermission(context, n) == AndroidPermission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
        }
    }
}
