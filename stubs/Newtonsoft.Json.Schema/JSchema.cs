// Stand-in for Newtonsoft.Json.Schema's JSchema (the real package is AGPL, not used): a JSON Schema object that writes itself as JSON.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    [Flags]
    public enum JSchemaType
    {
        None = 0, String = 1, Number = 2, Integer = 4, Boolean = 8, Object = 16, Array = 32, Null = 64
    }

    public class JSchema
    {
        public string Title { get; set; }
        public JSchemaType? Type { get; set; }
        public string Format { get; set; }
        public IDictionary<string, JSchema> Properties { get; } = new Dictionary<string, JSchema>();
        public IList<string> Required { get; } = new List<string>();
        public IList<JSchema> Items { get; } = new List<JSchema>();
        public JSchema AdditionalProperties { get; set; }
        public IList<JToken> Enum { get; } = new List<JToken>();

        public override string ToString()
        {
            return ToJson(new Dictionary<JSchema, string>(), "#").ToString(Formatting.Indented);
        }

        /// <summary>A schema met again inside itself is written as a "$ref" to where it was first written.</summary>
        JObject ToJson(Dictionary<JSchema, string> open, string path)
        {
            if (open.TryGetValue(this, out string refPath)) return new JObject { ["$ref"] = refPath };
            open[this] = path;
            JObject o = new JObject();
            if (Title != null) o["title"] = Title;
            if (Type.HasValue) o["type"] = TypeToken(Type.Value);
            if (Format != null) o["format"] = Format;
            if (Properties.Count > 0)
            {
                JObject props = new JObject();
                foreach (KeyValuePair<string, JSchema> p in Properties) props[p.Key] = p.Value.ToJson(open, path + "/properties/" + p.Key);
                o["properties"] = props;
            }
            if (Required.Count > 0) o["required"] = new JArray(Required);
            if (Items.Count == 1) o["items"] = Items[0].ToJson(open, path + "/items");
            if (AdditionalProperties != null) o["additionalProperties"] = AdditionalProperties.ToJson(open, path + "/additionalProperties");
            if (Enum.Count > 0) o["enum"] = new JArray(Enum);
            open.Remove(this);
            return o;
        }

        static JToken TypeToken(JSchemaType type)
        {
            JArray names = new JArray();
            foreach (JSchemaType flag in System.Enum.GetValues(typeof(JSchemaType)))
            {
                if (flag != JSchemaType.None && (type & flag) == flag) names.Add(flag.ToString().ToLowerInvariant());
            }
            return names.Count == 1 ? names[0] : names;
        }
    }
}
