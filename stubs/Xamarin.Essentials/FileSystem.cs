// Stands for Xamarin.Essentials FileSystem, AppInfo, DeviceInfo and Preferences: the app's folders
// lie under ESSENTIALS_APP_DIR (default: <temp>/<entry assembly name>), preferences in a file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static string Root => Environment.GetEnvironmentVariable("ESSENTIALS_APP_DIR")
            ?? Path.Combine(Path.GetTempPath(), AppInfo.PackageName);

        public static string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Root, "files")).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Root, "cache")).FullName;
    }

    public static class AppInfo
    {
        static AssemblyName App => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        public static string PackageName => App.Name;

        /// <summary>
        /// Comes from the entry assembly's version, or 1.0.0 when it has none, whereas Essentials
        /// reads the installed package's version name.
        /// </summary>
        public static string VersionString => App.Version?.ToString(3) ?? "1.0.0";

        public static string BuildString => (App.Version?.Revision ?? 0).ToString();
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => _name == other._name;
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? "Unknown";
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        /// <summary>The host stands in for an Android phone.</summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public static class Preferences
    {
        static readonly object _lock = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (_lock)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (_lock)
            {
                var all = Load();
                // A null value is stored as null here, whereas Essentials removes the key when it
                // is set to null.
                all[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }
}
