// Replacement for the SimpleJSON library on System.Text.Json: JSON.Parse, a node's ["key"], Value and
// AsInt, and JSONArray to enumerate. A missing key gives an empty node whose Value is "" and AsInt 0.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement element;

        internal static JSONNode From(JsonElement e) =>
            e.ValueKind == JsonValueKind.Array ? new JSONArray { element = e } : new JSONNode { element = e };

        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? From(v) : new JSONNode();

        public string Value => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => element.GetRawText(),
            _ => "",
        };

        public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        public IEnumerator<JSONNode> GetEnumerator()
        {
            foreach (JsonElement e in element.EnumerateArray()) yield return From(e);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.From(JsonDocument.Parse(text).RootElement);
    }
}
