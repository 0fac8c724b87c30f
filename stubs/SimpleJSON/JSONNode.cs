// Stand-in for the SimpleJSON library: JSONNode, with the parsing handed on to System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A node of a parsed JSON text. Indexing a key or position that is not there gives a missing
    /// node: its Count is 0, AsInt 0, and it converts to a null string.
    /// </summary>
    public class JSONNode
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        static readonly JSONNode Missing = new JSONNode(default(JsonElement), false);

        readonly JsonElement element;
        readonly bool exists;

        JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        /// <summary>Parses <paramref name="json"/>; malformed text throws a JsonException.</summary>
        public static JSONNode Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, Options))
            {
                return new JSONNode(doc.RootElement.Clone(), true);
            }
        }

        /// <summary>The member named <paramref name="key"/> of an object.</summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                if (exists && element.ValueKind == JsonValueKind.Object && key != null && element.TryGetProperty(key, out child))
                {
                    return new JSONNode(child, true);
                }
                return Missing;
            }
        }

        /// <summary>The element at <paramref name="index"/> of an array.</summary>
        public JSONNode this[int index]
        {
            get
            {
                if (exists && element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength())
                {
                    return new JSONNode(element[index], true);
                }
                return Missing;
            }
        }

        /// <summary>The number of elements of an array; 0 for anything else.</summary>
        public int Count
        {
            get { return exists && element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
        }

        /// <summary>The number (or numeric string) as an int; 0 when it is not one. Fractions are cut toward zero.</summary>
        public int AsInt
        {
            get
            {
                double d;
                if (TryGetDouble(out d))
                {
                    return (int)d;
                }
                return 0;
            }
        }

        bool TryGetDouble(out double d)
        {
            d = 0;
            if (!exists)
            {
                return false;
            }
            if (element.ValueKind == JsonValueKind.Number)
            {
                return element.TryGetDouble(out d);
            }
            if (element.ValueKind == JsonValueKind.String)
            {
                return double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            }
            return false;
        }

        /// <summary>
        /// The text of a string; the JSON text of a number, boolean or null; the empty string for
        /// arrays and objects; null for a missing node.
        /// </summary>
        public static implicit operator string(JSONNode d)
        {
            if (ReferenceEquals(d, null) || !d.exists)
            {
                return null;
            }
            switch (d.element.ValueKind)
            {
                case JsonValueKind.String:
                    return d.element.GetString();
                case JsonValueKind.Array:
                case JsonValueKind.Object:
                    return "";
                default:
                    return d.element.GetRawText();
            }
        }
    }
}
