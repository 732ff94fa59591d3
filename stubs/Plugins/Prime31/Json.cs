// Stand-in for Prime31's JSON layer (Json, JsonObject, JsonArray, JSONHelper): the writing and parsing are System.Text.Json's.
// Json.decode builds JsonObject/JsonArray at every depth; a whole number comes back as long, any other number as double.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Prime31
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return Json.encode(this);
        }
    }

    public class JsonArray : List<object>
    {
        public JsonArray()
        {
        }

        public JsonArray(int capacity) : base(capacity)
        {
        }

        public override string ToString()
        {
            return Json.encode(this);
        }
    }

    public static class Json
    {
        public static string encode(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        // Like Prime31's, returns null for text that is not JSON.
        public static object decode(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Build(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Build(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                        obj[property.Name] = Build(property.Value);
                    return obj;
                case JsonValueKind.Array:
                    JsonArray array = new JsonArray(element.GetArrayLength());
                    foreach (JsonElement item in element.EnumerateArray())
                        array.Add(Build(item));
                    return array;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole))
                        return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    public static class JSONHelper
    {
        public static T Get<T>(this JsonObject data, string key, T defaultValue)
        {
            object value;
            if (data == null || !data.TryGetValue(key, out value))
                return defaultValue;
            return ConvertValue(value, defaultValue);
        }

        // One JSON value (long, double, bool, string, JsonObject, JsonArray or null) as T, or defaultValue when it is none.
        // (The game's Cast<T>(this object, T) is its own, in the global Extensions.)
        static T ConvertValue<T>(object value, T defaultValue)
        {
            if (value is T)
                return (T)value;
            if (!(value is System.IConvertible))
                return defaultValue;
            try
            {
                return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (System.SystemException)
            {
                return defaultValue;
            }
        }
    }
}
