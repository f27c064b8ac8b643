// Stands for Xamarin.Essentials VersionTracking: the versions and builds launched so far,
// kept in Preferences and extended with the current one at first use.
using System;
using System.Linq;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        const string VersionsKey = "VersionTracking.Versions", BuildsKey = "VersionTracking.Builds";
        static readonly string[] _versions, _builds;

        /// <summary>
        /// The history is read and extended on first use of any member; Essentials instead has a
        /// Track method that the app calls at startup, which this stub lacks.
        /// </summary>
        static VersionTracking()
        {
            _versions = Read(VersionsKey);
            _builds = Read(BuildsKey);
            IsFirstLaunchEver = _versions.Length == 0;
            IsFirstLaunchForCurrentVersion = !_versions.Contains(CurrentVersion);
            IsFirstLaunchForCurrentBuild = !_builds.Contains(CurrentBuild);
            if (IsFirstLaunchForCurrentVersion)
                Preferences.Set(VersionsKey, string.Join("|", _versions.Append(CurrentVersion)));
            if (IsFirstLaunchForCurrentBuild)
                Preferences.Set(BuildsKey, string.Join("|", _builds.Append(CurrentBuild)));
        }

        static string[] Read(string key) =>
            Preferences.Get(key, "").Split('|', StringSplitOptions.RemoveEmptyEntries);

        public static bool IsFirstLaunchEver { get; }
        public static bool IsFirstLaunchForCurrentVersion { get; }
        public static bool IsFirstLaunchForCurrentBuild { get; }
        public static string CurrentVersion => AppInfo.VersionString;
        public static string CurrentBuild => AppInfo.BuildString;
        public static string PreviousVersion => _versions.Where(v => v != CurrentVersion).LastOrDefault();
        public static string PreviousBuild => _builds.Where(b => b != CurrentBuild).LastOrDefault();
        public static string FirstInstalledVersion => _versions.FirstOrDefault() ?? CurrentVersion;
        public static string FirstLaunchVersion => FirstInstalledVersion;
    }
}
