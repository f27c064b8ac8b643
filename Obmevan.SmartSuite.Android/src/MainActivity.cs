using System.IO;
using Android.App;
using Android.OS;
using FreshMvvm;
using IR.XF.Standard.Framework.Interfaces.Logger;
using IR.XF.Standard.Framework.Services.Logger;
using Obmevan.SmartSuite.Android.Helpers;
using Obmevan.SmartSuite.Android.Services;
using Obmevan.SmartSuite.Core.Constants;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Interfaces;
using Obmevan.SmartSuite.Pages.Base;
using Plugin.CurrentActivity;
using Plugin.Toasts;
using Toasts.Forms.Plugin.Droid;
using Xamarin.Forms;
using AndroidPermission = Android.Content.PM.Permission;

namespace Obmevan.SmartSuite.Android
{
    /// <summary>
    /// Started by SplashActivity; initialises Forms, registers the platform services and loads the app.
    /// </summary>
    [Activity(Label = "SmartSuite")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Set once a runtime permission dialog has been answered; DroidScanner clears it before asking.
        /// </summary>
        public static bool IsPermissionDialogPerformed { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // App resolves ILogger from the container in its static field, so the logger must be
            // registered before App is first touched.
            var logManager = new FileLogManager(Path.Combine(StorageHelper.GetStoragePathAsync().Result,
                FolderNamesDictionary.SmartSuiteLogsFolderName, "Log.txt"));
            DependencyService.RegisterSingleton<ILogManager>(logManager);
            FreshIOC.Container.Register<ILogger>(logManager.GetLog(nameof(App)));

            DependencyService.Register<ISQLite, DroidSQLite>();
            DependencyService.Register<IDocumentDownloader, DocumentDownloader>();
            DependencyService.Register<IFilesStorageService, FilesStorageService>();
            DependencyService.Register<ISendLogService, SendLogService>();
            DependencyService.Register<IDocumentSharingService, DocumentSharingService>();
            DependencyService.Register<IDeviceInfoService, DeviceInfoService>();
            DependencyService.Register<IScanner, DroidScanner>();
            DependencyService.Register<ICleanWebCookiesService, CleanWebCookeisService>();
            DependencyService.Register<IToastNotificator, ToastNotification>();

            LoadApplication(new App());

            // The root page's exit dialog sends Shutdown once the user confirms.
            MessagingCenter.Subscribe<BasePage>(this, "Shutdown", page => Finish());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            IsPermissionDialogPerformed = true;
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
