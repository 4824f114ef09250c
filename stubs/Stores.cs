// Stands in for the Unity engine: PlayerPrefs kept in a file, and Resources read from the data files of src/Assets/Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        //The file is named by PLAYERPREFS_FILE, or PlayerPrefs.txt in the working folder
        static string loadedPath;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";
            if (path != loadedPath)
            {
                loadedPath = path;
                values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            // Every set rewrites the whole file at once, unlike Unity, which writes on Save or on
            // quit.
            File.WriteAllLines(loadedPath, values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key) => Values().TryGetValue(key, out string v) ? v : null;

        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        /// <summary>
        /// Values keep no type here, so a key set as a string or another type is parsed and may
        /// throw; Unity gives the default instead.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static class Resources
    {
        //Each prefab is a JSON file: its components by full type name, each with its field values; a prefab field names another resource
        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static T[] LoadAll<T>(string folder) where T : Object =>
            Directory.GetFiles(Path.Combine(root, folder), "*.json").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(folder + "/" + Path.GetFileNameWithoutExtension(f))).Cast<T>().ToArray();

        public static GameObject Load(string path)
        {
            if (loaded.TryGetValue(path, out GameObject prefab)) { return prefab; }
            // A missing resource file throws here, where Unity's Resources.Load gives null.
            prefab = loaded[path] = Engine.Prefab(new GameObject(Path.GetFileName(path)));
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, path + ".json")));
            foreach (JsonProperty component in doc.RootElement.EnumerateObject())
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(component.Name)).First(t => t != null);
                Component c = prefab.AddComponent(type);
                foreach (JsonProperty field in component.Value.EnumerateObject())
                {
                    FieldInfo f = type.GetField(field.Name);
                    f.SetValue(c, Value(field.Value, f.FieldType));
                }
            }
            return prefab;
        }

        static object Value(JsonElement e, Type type)
        {
            if (type == typeof(GameObject)) { return Load(e.GetString()); }
            if (type.IsGenericType)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) { list.Add(Value(item, type.GetGenericArguments()[0])); }
                return list;
            }
            return e.Deserialize(type);
        }
    }
}
