// Stand-in for Unity's engine API: JsonUtility and Resources, over System.Text.Json.
// Serialized are public fields and [SerializeField] private ones (no properties). A reference to an asset
// is written as its Resources path; a prefab reference names a prefab the host registered; art and sound
// references are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) Serializer.Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            using JsonDocument document = JsonDocument.Parse(json);
            return (T)Serializer.Read(typeof(T), document.RootElement);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>();

        static string Root => Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath), "Resources");

        public static T Load<T>(string path) where T : Object => Load(typeof(T), path) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(typeof(T), path + "/" + n)).OfType<T>().ToArray();
        }

        // Each asset is loaded once: the same path always gives the same object.
        internal static Object Load(Type type, string path)
        {
            if (loaded.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            loaded[path] = asset;
            paths[asset] = path;
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
            Serializer.Fill(asset, document.RootElement);
            return asset;
        }
    }

    internal static class Serializer
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (; type != null && type != typeof(Object) && type != typeof(ScriptableObject) && type != typeof(object); type = type.BaseType)
            {
                // Readonly fields pass this filter, so they are written and filled. Unity's
                // serializer skips readonly, static and const fields.
                fields.InsertRange(0, type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField))));
            }
            return fields;
        }

        internal static void Write(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case string s: writer.WriteStringValue(s); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case int i: writer.WriteNumberValue(i); break;
                case float f: writer.WriteNumberValue(f); break;
                case double d: writer.WriteNumberValue(d); break;
                case Enum e: writer.WriteNumberValue(Convert.ToInt32(e)); break;
                case Object o:
                    if (o && Resources.paths.TryGetValue(o, out string path)) writer.WriteStringValue(path);
                    else if (o) writer.WriteStringValue(o.name);
                    else writer.WriteNullValue();
                    break;
                // A List<T> is not an Array, so it falls to the object branch. It has no public or
                // [SerializeField] fields and is written as {}. Unity's JsonUtility writes a
                // List<T> as a JSON array.
                case Array array:
                    writer.WriteStartArray();
                    foreach (object item in array) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                default:
                    writer.WriteStartObject();
                    foreach (FieldInfo field in Fields(value.GetType()))
                    {
                        writer.WritePropertyName(field.Name);
                        Write(writer, field.GetValue(value));
                    }
                    writer.WriteEndObject();
                    break;
            }
        }

        internal static void Fill(object target, JsonElement element)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (element.TryGetProperty(field.Name, out JsonElement value)) field.SetValue(target, Read(field.FieldType, value));
            }
        }

        internal static object Read(Type type, JsonElement element)
        {
            if (element.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return element.GetString();
            if (type == typeof(bool)) return element.GetBoolean();
            if (type == typeof(int)) return (int)element.GetDouble();
            if (type == typeof(float)) return element.GetSingle();
            if (type == typeof(double)) return element.GetDouble();
            if (type.IsEnum) return Enum.ToObject(type, element.GetInt32());
            if (typeof(Object).IsAssignableFrom(type)) return Reference(type, element.GetString());
            if (type.IsArray)
            {
                Type itemType = type.GetElementType();
                JsonElement[] items = element.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(itemType, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Read(itemType, items[i]), i);
                return array;
            }
            // Any nested class or struct is created and filled, whether or not it carries
            // [Serializable]. Unity leaves fields of unmarked types out of serialization.
            object result = Activator.CreateInstance(type, true);
            Fill(result, element);
            return result;
        }

        static Object Reference(Type type, string name)
        {
            if (type == typeof(GameObject)) return World.prefabs.TryGetValue(name, out GameObject prefab) ? prefab : null;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Resources.Load(type, name);
            string key = type.Name + ":" + name;
            if (!placeholders.TryGetValue(key, out Object placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = name;
                placeholders[key] = placeholder;
            }
            return placeholder;
        }
    }
}
