// Stand-in for the PlayFab client SDK's plugin and JSON layer (PlayFab.PluginManager, PlayFab.Json): handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab
{
    public enum PluginContract
    {
        PlayFab_Serializer
    }

    public interface IPlayFabPlugin
    {
    }

    public interface ISerializerPlugin : IPlayFabPlugin
    {
        T DeserializeObject<T>(string serialized);
        string SerializeObject(object json);
    }

    public static class PluginManager
    {
        private static readonly ISerializerPlugin _serializer = new Json.NewtonsoftSerializer();

        /// <summary>
        /// The contract and instance name are ignored. Every call returns the one Newtonsoft-backed
        /// serializer, whereas the SDK keeps a plugin for each contract and instance name.
        /// </summary>
        public static T GetPlugin<T>(PluginContract contract, string instanceName = "") where T : IPlayFabPlugin
        {
            return (T)_serializer;
        }
    }
}

namespace PlayFab.Json
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return JsonWrapper.SerializeObject(this);
        }
    }

    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return JsonWrapper.SerializeObject(this);
        }
    }

    public static class JsonWrapper
    {
        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        // JSON as the SDK's own parser gives it: JsonObject, JsonArray, string, long, double, bool, null.
        internal static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject o:
                    var obj = new JsonObject();
                    foreach (var p in o.Properties())
                    {
                        obj[p.Name] = ToPlain(p.Value);
                    }
                    return obj;
                case JArray a:
                    var array = new JsonArray();
                    array.AddRange(a.Select(ToPlain));
                    return array;
                case JValue v:
                    return v.Type == JTokenType.Integer ? System.Convert.ToInt64(v.Value) : v.Value;
                default:
                    return null;
            }
        }
    }

    internal class NewtonsoftSerializer : ISerializerPlugin
    {
        public T DeserializeObject<T>(string serialized)
        {
            return JsonWrapper.DeserializeObject<T>(serialized);
        }

        public string SerializeObject(object json)
        {
            return JsonWrapper.SerializeObject(json);
        }
    }
}
