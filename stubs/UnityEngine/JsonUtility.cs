// Stand-in for the Unity engine's JsonUtility: stores what Unity's serializer stores (public and
// [SerializeField] fields of serializable types, arrays and lists, enums as numbers, never
// dictionaries or engine object references); FromJson fills a fresh object with the fields the
// JSON holds, and FromJsonOverwrite fills an existing one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            // Here a ScriptableObject type gets a new instance filled from the JSON. Unity's
            // FromJson refuses types derived from UnityEngine.Object and needs FromJsonOverwrite
            // on an existing instance.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object obj)
        {
            using (var doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, obj);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var stack = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType) stack.Insert(0, t);
            foreach (var t in stack)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t) is Type e && !e.IsArray && !IsList(e) && Serializable(e);
            if (IsList(t)) { var e = Element(t); return !e.IsArray && !IsList(e) && Serializable(e); }
            if (typeof(Object).IsAssignableFrom(t) || t.IsGenericType || t == typeof(decimal)) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (var f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, Element(t));
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true));
        }

        static void ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out var value))
                    f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
        }

        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind != JsonValueKind.False && current is bool b && b);
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || IsList(t))
            {
                if (e.ValueKind != JsonValueKind.Array) return current;
                Type et = Element(t);
                var items = e.EnumerateArray().Select(x => ReadValue(x, et, et.IsValueType ? Activator.CreateInstance(et) : null)).ToList();
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            object obj = current ?? Activator.CreateInstance(t, true);
            ReadObject(e, obj);
            return obj;
        }
    }
}
