// Stand-in for SimpleJSON: JSON.Parse and the JSONNode reads (key lookup, AsBool, string value)
// the cross promo uses, handed on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        // A missing key gives an empty node: its string is null and AsBool is false.
        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = node as JsonObject;
                JsonNode child;
                if (obj != null && obj.TryGetPropertyValue(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(null);
            }
        }

        // Strings give their content; numbers, bools, objects and arrays their JSON text.
        public string Value
        {
            get
            {
                if (node == null)
                {
                    return null;
                }
                if (node.GetValueKind() == JsonValueKind.String)
                {
                    return node.GetValue<string>();
                }
                return node.ToJsonString();
            }
        }

        public bool AsBool
        {
            get
            {
                bool result;
                return bool.TryParse(Value, out result) && result;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }
    }
}
