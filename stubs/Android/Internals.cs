// Stand-in for Android (not the real Mono.Android): small internals of the device (boxed Java values, menus, preferences, the manifest).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.StandIn
{
    /// <summary>A .NET value seen as a Java object; ToString gives the value's text.</summary>
    internal sealed class Boxed : Java.Lang.Object
    {
        internal readonly object Value;

        internal Boxed(object value) { Value = value; }

        internal static Java.Lang.Object Wrap(object value) => value == null ? null : value as Java.Lang.Object ?? new Boxed(value);

        public override string ToString() => Value?.ToString() ?? "null";
        public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    internal sealed class Menu : IMenu
    {
        internal readonly List<MenuItem> items = new List<MenuItem>();

        internal IMenuItem Add(int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, order, title);
            int at = items.FindIndex(i => i.Order > order);
            items.Insert(at < 0 ? items.Count : at, item);
            return item;
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal MenuItem(int itemId, int order, string title) { ItemId = itemId; Order = order; Title = title; }
        public int ItemId { get; }
        internal int Order { get; }
        internal string Title { get; }
    }

    /// <summary>The default shared preferences: a JSON file in the data folder.</summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        internal static readonly SharedPreferences Default = new SharedPreferences();
        static readonly object gate = new object();
        static string loadedPath;
        static Dictionary<string, string> values;

        /// <summary>
        /// Android keeps default preferences as an XML file in a shared_prefs directory, but this
        /// stub keeps a single JSON file directly in the data folder.
        /// </summary>
        static string FilePath => Path.Combine(Device.DataFolder, "shared_prefs.json");

        // The store follows the current data folder (tests change it between runs).
        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (path != loadedPath)
                {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                    loadedPath = path;
                }
                return values;
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (gate) return Values.TryGetValue(key, out var v) ? v : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor();

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly List<(string key, string value, bool remove)> changes = new List<(string, string, bool)>();

            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add((key, value, value == null)); return this; }

            public ISharedPreferencesEditor Remove(string key) { changes.Add((key, null, true)); return this; }

            public bool Commit()
            {
                lock (gate)
                {
                    var store = Values;
                    foreach (var (key, value, remove) in changes)
                        if (remove) store.Remove(key); else store[key] = value;
                    changes.Clear();
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
                    // This stub returns true or throws when the file cannot be written, while
                    // Android's commit returns false when the new values fail to be written.
                    return true;
                }
            }
        }
    }

    /// <summary>Properties/AndroidManifest.xml as copied to the app's output folder.</summary>
    internal static class AppManifest
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static XElement root;
        static bool loaded;

        static XElement Root
        {
            get
            {
                if (!loaded)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
                    // If the manifest file is missing, the root is null and the properties below
                    // fall back to fixed values.
                    root = File.Exists(path) ? XDocument.Load(path).Root : null;
                    loaded = true;
                }
                return root;
            }
        }

        internal static string Package => (string)Root?.Attribute("package") ?? "app";
        internal static int VersionCode => int.TryParse((string)Root?.Attribute(android + "versionCode"), out int v) ? v : 1;
        internal static string VersionName => (string)Root?.Attribute(android + "versionName") ?? "1.0";
    }
}
