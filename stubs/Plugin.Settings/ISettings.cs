// Stands for Xam.Plugins.Settings (Plugin.Settings.Abstractions): the settings store contract the app calls.
using System;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Typed reads with a default for a missing key, typed writes, and a wipe of every key.
    /// </summary>
    public interface ISettings
    {
        int GetValueOrDefault(string key, int defaultValue);
        long GetValueOrDefault(string key, long defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, long value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, DateTime value);

        void Clear();
    }
}
