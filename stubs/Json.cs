// Replacement for the Boomlagoon.JSON library: JSONObject reading an object through System.Text.Json.
using System;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement root;

        JSONObject(JsonElement root) { this.root = root; }

        // null when the text is not a JSON object.
        public static JSONObject Parse(string text)
        {
            try
            {
                using (var doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement.Clone()) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetString(string key) =>
            root.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;

        public bool GetBoolean(string key) => root.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.True;
    }
}
