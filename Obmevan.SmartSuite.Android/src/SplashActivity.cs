/*
 * Shows the splash theme at launch and asks for storage permission on the first resume. It then
 * starts MainActivity after a short delay on a background task. The _startupBegun flag stops
 * repeated OnResume calls from running startup twice, both while the request is pending and after
 * it succeeds.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Permission = Plugin.Permissions.Abstractions.Permission;

namespace Obmevan.SmartSuite.Android
{
    /// <summary>
    /// NoHistory keeps the splash screen off the back stack, so going back from MainActivity does
    /// not return here.
    /// </summary>
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        bool _startupBegun;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        // Launches the startup task
        protected override async void OnResume()
        {
            base.OnResume();
            if (_startupBegun)
                return;
            _startupBegun = true;
            var result = await CheckStoragePermission();
            // A failed request lets the next resume try again.
            _startupBegun = result;
            if (result)
            {
                // The task body starts SimulateStartup, an async void method, and does not wait
                // for it. The delay and StartActivity therefore run after the task itself has
                // finished.
                new System.Threading.Tasks.Task(() => { SimulateStartup(); }).Start();
            }
        }

        /// <summary>
        /// Returns false only when RequestPermissionsAsync throws. A request that completes returns
        /// true whatever the user chose, so startup goes ahead even without storage access.
        /// </summary>
        async Task<bool> CheckStoragePermission()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

            if (status != PermissionStatus.Granted)
            {
                try
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            return true;
        }

        // Simulates background work that happens behind the splash screen
        private async void SimulateStartup()
        {
            Log.Debug(TAG, "Performing some startup work that takes a bit of time.");
            await Task.Delay(500); // Simulate a bit of startup work.
            Log.Debug(TAG, "Startup work is finished - starting MainActivity.");
            StartActivity(new global::Android.Content.Intent(Application.Context, typeof(MainActivity)));
        }
    }
}
