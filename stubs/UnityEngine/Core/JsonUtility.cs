// Stand-in for Unity's engine API (UnityEngine.JsonUtility): public and [SerializeField] fields, handed on to Newtonsoft.Json;
// like Unity, a top-level list is written as "{}" and read back empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private class FieldResolver : DefaultContractResolver
        {
            /// <summary>
            /// Unlike Unity, this does not require [Serializable] on nested field types;
            /// Newtonsoft.Json writes any class it reaches.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                var seen = new HashSet<string>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = f.IsPublic ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : f.IsDefined(typeof(SerializeField), false);
                        // Fields whose type derives from UnityEngine.Object are dropped here,
                        // whereas Unity writes them as instance IDs.
                        if (!serialized || f.IsInitOnly || typeof(Object).IsAssignableFrom(f.FieldType) || !seen.Add(f.Name))
                        {
                            continue;
                        }
                        JsonProperty property = CreateProperty(f, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        properties.Add(property);
                    }
                }
                return properties;
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : obj is IList ? "{}" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            return string.IsNullOrEmpty(json) ? null : typeof(IList).IsAssignableFrom(type) ? Activator.CreateInstance(type) : JsonConvert.DeserializeObject(json, type, _settings);
        }
    }
}
