// Stand-in for the SimpleJSON library: JSONNode, with the parsing handed on to System.Text.Json.
using System;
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

        /// <summary>Parses <paramref name="aJSON"/>; malformed text throws a JsonException.</summary>
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON, Options))
            {
                return new JSONNode(doc.RootElement.Clone(), true);
            }
        }

        /// <summary>The member named <paramref name="aKey"/> of an object.</summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (exists && element.ValueKind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child, true);
                }
                return Missing;
            }
        }

        /// <summary>The element at <paramref name="aIndex"/> of an array (or the value of the member at that position of an object).</summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                if (exists && aIndex >= 0)
                {
                    if (element.ValueKind == JsonValueKind.Array && aIndex < element.GetArrayLength())
                    {
                        return new JSONNode(element[aIndex], true);
                    }
                    if (element.ValueKind == JsonValueKind.Object)
                    {
                        int i = 0;
                        foreach (JsonProperty p in element.EnumerateObject())
                        {
                            if (i++ == aIndex)
                            {
                                return new JSONNode(p.Value, true);
                            }
                        }
                    }
                }
                return Missing;
            }
        }

        /// <summary>The number of elements of an array or members of an object; 0 for anything else.</summary>
        public int Count
        {
            get
            {
                if (!exists)
                {
                    return 0;
                }
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                if (element.ValueKind == JsonValueKind.Object)
                {
                    int n = 0;
                    foreach (JsonProperty p in element.EnumerateObject())
                    {
                        n++;
                    }
                    return n;
                }
                return 0;
            }
        }

        /// <summary>
        /// The text of a string, number or boolean ("true"/"false"); "null" for a JSON null; the
        /// empty string for arrays, objects and missing nodes.
        /// </summary>
        public string Value
        {
            get
            {
                if (!exists)
                {
                    return "";
                }
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                        return element.GetRawText();
                    case JsonValueKind.True:
                        return "true";
                    case JsonValueKind.False:
                        return "false";
                    case JsonValueKind.Null:
                        return "null";
                    default:
                        return "";
                }
            }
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

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            return exists ? element.GetRawText() : "";
        }

        /// <summary>The node's <see cref="Value"/>; null for a missing node.</summary>
        public static implicit operator string(JSONNode d)
        {
            if (ReferenceEquals(d, null) || !d.exists)
            {
                return null;
            }
            return d.Value;
        }
    }
}
