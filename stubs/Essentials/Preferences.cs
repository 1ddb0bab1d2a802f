// Stands in for Microsoft.Maui.Essentials' Preferences: the device's shared preferences, kept as JSON in FileSystem.AppDataDirectory.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Microsoft.Maui.Storage
{
    /// <summary>
    /// Declares only Get and Set; the MAUI interface also has ContainsKey, Remove and Clear.
    /// </summary>
    public interface IPreferences
    {
        T Get<T>(string key, T defaultValue, string? sharedName = null);

        void Set<T>(string key, T value, string? sharedName = null);
    }

    /// <summary>
    /// Offers only bool, int and string overloads; MAUI's Preferences also has long, double, float
    /// and DateTime ones.
    /// </summary>
    public static class Preferences
    {
        public static IPreferences Default { get; } = new FilePreferences();

        public static bool Get(string key, bool defaultValue) => Default.Get(key, defaultValue);

        public static int Get(string key, int defaultValue) => Default.Get(key, defaultValue);

        public static string Get(string key, string defaultValue) => Default.Get(key, defaultValue);

        public static void Set(string key, bool value) => Default.Set(key, value);

        public static void Set(string key, int value) => Default.Set(key, value);

        public static void Set(string key, string value) => Default.Set(key, value);

        // One file per shared-preferences name, as Android keeps one store per name; read and written on each call.
        class FilePreferences : IPreferences
        {
            static readonly object gate = new();

            static string FileOf(string? sharedName) =>
                Path.Combine(FileSystem.AppDataDirectory, sharedName == null ? "preferences.json" : $"preferences.{sharedName}.json");

            static JsonObject Read(string file) =>
                File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))!.AsObject() : new JsonObject();

            public T Get<T>(string key, T defaultValue, string? sharedName = null)
            {
                lock (gate)
                {
                    var node = Read(FileOf(sharedName))[key];
                    return node == null ? defaultValue : node.Deserialize<T>()!;
                }
            }

            public void Set<T>(string key, T value, string? sharedName = null)
            {
                lock (gate)
                {
                    var file = FileOf(sharedName);
                    var store = Read(file);
                    // as on the device, setting null removes the key
                    if (value == null)
                        store.Remove(key);
                    else
                        store[key] = JsonSerializer.SerializeToNode(value);
                    File.WriteAllText(file, store.ToJsonString());
                }
            }
        }
    }
}
