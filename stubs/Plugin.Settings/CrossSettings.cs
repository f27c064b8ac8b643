// Stands for Xam.Plugins.Settings (Plugin.Settings): the app's key-value settings store, kept here in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Entry point to the shared settings store. The file is PLUGIN_SETTINGS_FILE when that is set,
    /// else settings.json in the application's local data folder.
    /// </summary>
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(
            Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_FILE") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Plugin.Settings", "settings.json")));

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// Values are kept as invariant strings in memory and written to the file on every change.
    /// </summary>
    class FileSettings : ISettings
    {
        readonly string _path;
        readonly object _lock = new object();
        readonly Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
            _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
        public long GetValueOrDefault(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, long value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        public void Clear()
        {
            lock (_lock)
            {
                _values.Clear();
                Save();
            }
        }

        T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (_lock)
                return _values.TryGetValue(key, out var s) && s != null ? parse(s) : defaultValue;
        }

        bool Set(string key, string value)
        {
            lock (_lock)
            {
                if (_values.TryGetValue(key, out var old) && old == value)
                    return false;
                _values[key] = value;
                Save();
                return true;
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonSerializer.Serialize(_values));
        }
    }
}
