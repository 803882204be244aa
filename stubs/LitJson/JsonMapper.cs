// Stand-in for LitJson's JsonMapper and JsonData (LitJson is not served by the package registry
// here): reading JSON text, handed on to System.Text.Json.
using System.Text.Json;

namespace LitJson
{
    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return new JsonData(JsonDocument.Parse(json).RootElement);
        }
    }

    public class JsonData
    {
        private readonly JsonElement element;

        internal JsonData(JsonElement element)
        {
            this.element = element;
        }

        public JsonData this[string key]
        {
            get { return new JsonData(element.GetProperty(key)); }
        }

        public JsonData this[int index]
        {
            get { return new JsonData(element[index]); }
        }

        public int Count
        {
            // GetArrayLength throws on a JSON object; LitJson's Count also counts an object's
            // keys.
            get { return element.GetArrayLength(); }
        }

        public bool Contains(string key)
        {
            return element.TryGetProperty(key, out _);
        }

        public static explicit operator int(JsonData data)
        {
            return data.element.GetInt32();
        }

        public static explicit operator string(JsonData data)
        {
            return data.element.GetString();
        }
    }
}
