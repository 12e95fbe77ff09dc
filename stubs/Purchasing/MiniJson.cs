// Stand-in for Unity IAP's JSON helper (UnityEngine.Purchasing.MiniJson), handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static class MiniJson
    {
        public static object JsonDecode(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                return ToPlain(JToken.Parse(json));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    return obj.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JArray array:
                    return array.Select(ToPlain).ToList();
                case JValue value:
                    // Newtonsoft turns date-like strings into DateTime by default, whereas Unity
                    // IAP's MiniJson parser leaves them as strings.
                    return value.Value;
                default:
                    return null;
            }
        }
    }
}
