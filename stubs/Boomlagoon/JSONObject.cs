// Stand-in for Boomlagoon JSON (Boomlagoon.JSON.JSONObject and friends); parsing is handed to System.Text.Json.
// JSONLogger beside src/Boomlagoon/JSON is the project's own.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    /// <summary>Any JSON value; ToString gives it back as JSON text.</summary>
    public class JSONValue
    {
        protected readonly JsonElement element;

        internal JSONValue(JsonElement element)
        {
            this.element = element;
        }

        public override string ToString()
        {
            return element.GetRawText();
        }
    }

    public class JSONArray : JSONValue, IEnumerable<JSONValue>
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return element.EnumerateArray().Select(e => new JSONValue(e)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A JSON object; a missing key or a value of another kind reads as 0, null or false.</summary>
    public class JSONObject : JSONValue
    {
        private JSONObject(JsonElement element) : base(element)
        {
        }

        /// <summary>Null (with an error line) when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                using (var document = JsonDocument.Parse(text ?? string.Empty))
                {
                    if (document.RootElement.ValueKind == JsonValueKind.Object)
                        return new JSONObject(document.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
            }
            JSONLogger.Error("JSONObject: failed to parse " + text);
            return null;
        }

        public double GetNumber(string key)
        {
            var value = Get(key, JsonValueKind.Number);
            return value.HasValue ? value.Value.GetDouble() : 0;
        }

        public string GetString(string key)
        {
            var value = Get(key, JsonValueKind.String);
            return value.HasValue ? value.Value.GetString() : null;
        }

        public bool GetBoolean(string key)
        {
            return Get(key, JsonValueKind.True).HasValue;
        }

        public JSONObject GetObject(string key)
        {
            var value = Get(key, JsonValueKind.Object);
            return value.HasValue ? new JSONObject(value.Value) : null;
        }

        public JSONArray GetArray(string key)
        {
            var value = Get(key, JsonValueKind.Array);
            return value.HasValue ? new JSONArray(value.Value) : null;
        }

        private JsonElement? Get(string key, JsonValueKind kind)
        {
            JsonElement value;
            return element.TryGetProperty(key, out value) && value.ValueKind == kind ? value : (JsonElement?)null;
        }
    }
}
