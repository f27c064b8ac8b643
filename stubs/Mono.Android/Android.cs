// Stands for the small Android namespaces of Mono.Android: Manifest permission names, Graphics.Color,
// Util.Log (logcat), Net.Uri and Runtime.ResourceIdManager.
using System;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Graphics
{
    public readonly struct Color
    {
        public Color(int argb) => Argb = argb;

        public int Argb { get; }

        public static Color Aqua => new Color(unchecked((int)0xFF00FFFF));
        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
    }
}

namespace Android.Util
{
    /// <summary>Logcat: lines go to standard error.</summary>
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _uri;

        private Uri(string uri) => _uri = uri;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _uri;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Copies the app's resource ids into library Resource classes; no library here holds one.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
