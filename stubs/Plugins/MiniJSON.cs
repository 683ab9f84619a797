// Stand-in for MiniJSON (MiniJSON.Json.Deserialize), built on LitJson's parser: JSON text becomes
// List<object> (arrays), Dictionary<string, object> (objects), string, long (whole numbers),
// double, bool or null. Text that is not JSON gives null.
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            // LitJson reads only an array or an object at the top, so the text is read as the one
            // element of an array; that way a bare string, number, true/false or null is read too.
            JsonData data;
            try { data = JsonMapper.ToObject("[" + json + "\n]"); }
            catch (JsonException) { return null; }
            if (data == null || !data.IsArray || data.Count != 1) return null;
            return Convert(data[0]);
        }

        static object Convert(JsonData data)
        {
            if (data == null) return null;
            switch (data.GetJsonType())
            {
                case JsonType.Array:
                    var list = new List<object>();
                    for (int i = 0; i < data.Count; i++) list.Add(Convert(data[i]));
                    return list;
                case JsonType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in (IDictionary)data) dict[(string)entry.Key] = Convert((JsonData)entry.Value);
                    return dict;
                case JsonType.String: return (string)data;
                case JsonType.Int: return (long)(int)data;
                case JsonType.Long: return (long)data;
                case JsonType.Double: return (double)data;
                case JsonType.Boolean: return (bool)data;
                default: return null;
            }
        }
    }
}
