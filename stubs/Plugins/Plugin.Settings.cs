// Stand-in for the Xam.Plugins.Settings package, which is not served here. Values are kept in a
// file, as a phone keeps its preferences, so a second start remembers them. RATEMYPICTURE_SETTINGS
// names the file; without it the file lies in the user's local application data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        readonly object gate = new object();
        Dictionary<string, string> values;
        string loadedFrom;

        static string FilePath =>
            Environment.GetEnvironmentVariable("RATEMYPICTURE_SETTINGS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RateMyPicture", "settings.txt");

        // Reads the file again whenever the setting points at another one.
        Dictionary<string, string> Values()
        {
            var path = FilePath;
            if (values == null || loadedFrom != path)
            {
                values = File.Exists(path)
                    ? File.ReadAllLines(path).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                loadedFrom = path;
            }
            return values;
        }

        T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (gate)
                return Values().TryGetValue(key, out var text) ? parse(text) : defaultValue;
        }

        bool Set(string key, string text)
        {
            lock (gate)
            {
                var all = Values();
                all[key] = text;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
                File.WriteAllLines(loadedFrom, all.Select(p => p.Key + "=" + p.Value));
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, t => t);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, t => int.Parse(t, CultureInfo.InvariantCulture));
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, t => DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
}
