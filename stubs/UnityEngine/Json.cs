// Stand-in of the Unity engine (JsonUtility), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // Unity's rules: public and [SerializeField] instance fields of the runtime type (base fields first), no properties,
    // [NonSerialized]/readonly/static skipped; nested custom types need [Serializable]; enums as integers;
    // lists and arrays of serializable elements; nested serializable objects are never null.
    public static class JsonUtility
    {
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> FieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
                WriteObject(writer, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            try
            {
                using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return (T)ReadObject(doc.RootElement, typeof(T), 0);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static FieldInfo[] Fields(Type type) => FieldCache.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (var c = t; c != null && c != typeof(object); c = c.BaseType) chain.Insert(0, c);
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType, true))
                .ToArray();
        });

        private static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (allowCollection && (t.IsArray && t.GetArrayRank() == 1 || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                return IsSerializable(ElementType(t), false);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsArray || t.IsGenericTypeDefinition) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        private static bool IsCollection(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        private static bool IsComposite(Type t) => !(t.IsPrimitive || t == typeof(string) || t.IsEnum) && !IsCollection(t);
        private static object New(Type t) => Activator.CreateInstance(t, true);

        private static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            foreach (var f in Fields(type))
            {
                if (depth >= MaxDepth && IsComposite(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object value, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (t == typeof(char)) w.WriteNumberValue((char)value);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
            else if (t == typeof(float) || t == typeof(double))
            {
                var d = Convert.ToDouble(value);
                if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)value); else w.WriteNumberValue(d); }
                else w.WriteNumberValue(0);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)value);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value));
            else if (IsCollection(t))
            {
                w.WriteStartArray();
                if (value != null)
                    foreach (var item in (IEnumerable)value) WriteValue(w, item, ElementType(t), depth);
                w.WriteEndArray();
            }
            else WriteObject(w, value ?? New(t), t, depth);
        }

        private static object ReadObject(JsonElement e, Type type, int depth, object target = null)
        {
            target ??= New(type);
            foreach (var f in Fields(type))
            {
                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(f.Name, out var v))
                {
                    if (TryRead(v, f.FieldType, depth + 1, f.GetValue(target), out var value)) f.SetValue(target, value);
                }
                else if (f.GetValue(target) == null && depth < MaxDepth && !f.FieldType.IsValueType && f.FieldType != typeof(string))
                    f.SetValue(target, Empty(f.FieldType));
            }
            return target;
        }

        private static object Empty(Type t) => t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);

        private static bool TryRead(JsonElement v, Type t, int depth, object existing, out object value)
        {
            value = null;
            var k = v.ValueKind;
            if (t == typeof(string))
            {
                value = k == JsonValueKind.String ? v.GetString() : k == JsonValueKind.Null ? null : v.GetRawText();
                return true;
            }
            if (t == typeof(bool))
            {
                if (k != JsonValueKind.True && k != JsonValueKind.False) return false;
                value = k == JsonValueKind.True;
                return true;
            }
            if (t.IsEnum || t.IsPrimitive)
            {
                if (t.IsEnum && k == JsonValueKind.String && Enum.TryParse(t, v.GetString(), out var named)) { value = named; return true; }
                if (k != JsonValueKind.Number) return false;
                var number = v.TryGetInt64(out var l) ? l : (object)v.GetDouble();
                try
                {
                    if (t.IsEnum) value = Enum.ToObject(t, number is long n ? n : (long)(double)number);
                    else if (t == typeof(float) || t == typeof(double)) value = Convert.ChangeType(v.GetDouble(), t);
                    else value = Convert.ChangeType(number is double dbl ? Math.Truncate(dbl) : number, t);
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            if (IsCollection(t))
            {
                var et = ElementType(t);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (k == JsonValueKind.Array)
                    foreach (var item in v.EnumerateArray())
                        list.Add(TryRead(item, et, depth, null, out var iv) ? iv : et.IsValueType ? Activator.CreateInstance(et) : IsComposite(et) ? New(et) : null);
                if (t.IsArray)
                {
                    var array = Array.CreateInstance(et, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else value = list;
                return true;
            }
            if (depth > MaxDepth) return false;
            value = ReadObject(v, t, depth, k == JsonValueKind.Object ? null : existing);
            return true;
        }
    }
}
