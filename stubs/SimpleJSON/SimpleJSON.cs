// Stand-in for SimpleJSON: JSONNode and JSONClass as MyStorage uses them, handing the JSON work on to
// System.Text.Json. The base64 of SaveToBase64/LoadFromBase64 is the stored format. Not SimpleJSON's code.
using System;
using System.Text;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonNode node;

        public static JSONNode Parse(string json) { return new JSONNode { node = JsonNode.Parse(json) }; }

        public static JSONNode LoadFromBase64(string base64)
        {
            return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        }

        public string SaveToBase64() { return Convert.ToBase64String(Encoding.UTF8.GetBytes(ToString())); }

        public override string ToString() { return node == null ? "null" : node.ToJsonString(); }
    }

    public class JSONClass : JSONNode
    {
        public JSONClass() { node = new JsonObject(); }
    }
}
