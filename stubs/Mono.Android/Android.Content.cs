// Stands for Android.Content of Mono.Android: Context (package info from AndroidManifest.xml beside the
// program, runtime permissions, starting activities), Intent and the package manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        internal static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        public virtual Context ApplicationContext => Application.Context;

        public PackageManager PackageManager => PackageManager.Instance;

        public string PackageName => PackageManager.Instance.Manifest.PackageName;

        /// <summary>
        /// Only permissions earlier passed to RequestPermissions report Granted in this stub; on
        /// Android, permissions granted at install or by the user before also report Granted.
        /// </summary>
        public Permission CheckSelfPermission(string permission)
        {
            lock (GrantedPermissions)
                return GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        /// <summary>Every intent is recorded in <see cref="Instrumentation.StartedIntents"/>; one naming an activity class launches it, on the main thread when there is one.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // On Android, StartActivity returns before the new activity is created. In this stub,
            // when called on the main thread, OnCreate and OnResume run before it returns. Intent
            // flags such as ClearTop are not acted on.
            var main = Application.SynchronizationContext;
            if (main == null || System.Threading.SynchronizationContext.Current == main)
                Instrumentation.Start(intent);
            else
                main.Post(_ => Instrumentation.Start(intent), null);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type) => ComponentType = type;

        /// <summary>The activity class the intent names, if any.</summary>
        public Type ComponentType { get; }

        public string Action { get; private set; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; } = new Bundle();

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, Java.Lang.Object value) { Extras.Put(name, value); return this; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent().SetAction(ActionChooser).PutExtra(ExtraIntent, target);
            chooser.Extras.Put(ExtraTitle, title);
            return chooser;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    /// <summary>Answers from the AndroidManifest.xml found beside the program (package, versionCode, versionName).</summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        private PackageInfo _manifest;

        internal PackageInfo Manifest => _manifest ??= ReadManifest();

        /// <summary>
        /// The flags argument is ignored here, and only this app's own package is found, whereas
        /// Android answers for any installed package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != Manifest.PackageName)
                throw new NameNotFoundException(packageName);
            return Manifest;
        }

        private static PackageInfo ReadManifest()
        {
            var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (!File.Exists(path))
                return new PackageInfo { PackageName = AppDomain.CurrentDomain.FriendlyName };
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var root = XDocument.Load(path).Root;
            int.TryParse((string)root.Attribute(android + "versionCode"), out var code);
            return new PackageInfo { PackageName = (string)root.Attribute("package"), VersionCode = code, VersionName = (string)root.Attribute(android + "versionName") };
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
