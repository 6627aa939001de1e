// Stand-in for SimpleJSON: JSON.Parse and JSONNode over System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal readonly JsonElement element;
        internal JSONNode(JsonElement element) { this.element = element; }

        /// <summary>The member, or null for a missing key.</summary>
        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var v) ? Wrap(v) : null;
        public JSONNode this[int index] =>
            element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength() ? Wrap(element[index]) : null;
        public int Count =>
            element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : element.ValueKind == JsonValueKind.Object ? element.EnumerateObject().Count() : 0;
        public JSONArray AsArray => element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : null;

        /// <summary>
        /// Only arrays get a subclass in this stub, and objects, strings and numbers are all plain
        /// JSONNode, unlike SimpleJSON, which has separate object, string and number node classes.
        /// </summary>
        internal static JSONNode Wrap(JsonElement e) => e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);

        /// <summary>A string's text, a number's text, null for a missing node.</summary>
        public static implicit operator string(JSONNode n)
        {
            if ((object)n == null) return null;
            switch (n.element.ValueKind)
            {
                case JsonValueKind.String: return n.element.GetString();
                case JsonValueKind.Null: return null;
                default: return n.element.GetRawText();
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element) : base(element) { }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            try { return JSONNode.Wrap(JsonDocument.Parse(aJSON).RootElement); }
            catch (JsonException) { return null; }
        }
    }
}
