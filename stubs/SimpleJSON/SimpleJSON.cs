// Stand-in for the SimpleJSON library (JSON.Parse, JSONNode, JSONClass, JSONArray); System.Text.Json does the parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Empty or blank text gives an empty placeholder (== null, Count 0), so the config readers that loop
        // to Count over a missing config see no entries instead of failing.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new JSONLazyCreator();
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (var doc = JsonDocument.Parse(text, options)) return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (var p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (var v in e.EnumerateArray()) arr.Add(From(v));
                    return arr;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return new JSONData(e.GetRawText(), true);
                case JsonValueKind.True: return new JSONData("true", true);
                case JsonValueKind.False: return new JSONData("false", true);
                default: return new JSONLazyCreator(); // JSON null
            }
        }
    }

    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        /// <summary>
        /// Setting a key on anything but an object is ignored here, even on a missing key's
        /// placeholder. In SimpleJSON, setting a key on that placeholder creates the object and
        /// attaches it to the parent.
        /// </summary>
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(); } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string key, JSONNode item) { }
        public void Add(JSONNode item) { Add(null, item); }

        public double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; } }
        public float AsFloat { get { float f; return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0; } }
        /// <summary>
        /// Text that is not a whole number falls back to the double, so "2.7" gives 2. SimpleJSON
        /// gives 0 for it.
        /// </summary>
        public int AsInt { get { int i; return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : (int)AsDouble; } }
        /// <summary>
        /// Text that is not a boolean counts as true only when it parses to a nonzero number.
        /// SimpleJSON counts any non-empty text as true.
        /// </summary>
        public bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : AsDouble != 0; } }
        public JSONArray AsArray { get { return this as JSONArray; } }

        public virtual IEnumerator<JSONNode> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        // An object or array gives its JSON text, a single value the value itself.
        public override string ToString() { return Value; }
        internal virtual void Write(StringBuilder sb) { sb.Append(ToString()); }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s); }
        public static implicit operator string(JSONNode n) { return n is null ? null : n.Value; }

        // A missing key (placeholder) equals null; against a string, number or single value the values are compared.
        public static bool operator ==(JSONNode a, object b)
        {
            // SimpleJSON compares nodes only by reference, apart from a placeholder against null.
            // Here values are compared as well.
            bool aNull = a is null || a is JSONLazyCreator, bNull = b is null || b is JSONLazyCreator;
            if (aNull || bNull) return aNull && bNull;
            if (b is JSONNode n) return ReferenceEquals(a, n) || a is JSONData && n is JSONData && a.Value == n.Value;
            if (b is string s) return a.Value == s;
            if (b is bool f) return a is JSONData && a.AsBool == f;
            double d;
            return b is IConvertible c && double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                && d == c.ToDouble(CultureInfo.InvariantCulture);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    // A string, number or bool.
    public class JSONData : JSONNode
    {
        string value;
        bool raw; // number or bool: written without quotes

        public JSONData(string value) { this.value = value; }
        internal JSONData(string value, bool raw) { this.value = value; this.raw = raw; }

        public override string Value { get { return value; } }
        internal override void Write(StringBuilder sb)
        {
            if (raw) sb.Append(value);
            else sb.Append('"').Append(JsonEncodedText.Encode(value, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).ToString()).Append('"');
        }
    }

    // What a missing key (or a JSON null) reads as: equals null, Value "", no children.
    public class JSONLazyCreator : JSONNode
    {
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        /// <summary>
        /// There is no index setter here, unlike SimpleJSON's array.
        /// </summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONLazyCreator(); }
        }
        public override int Count { get { return list.Count; } }
        public override void Add(string key, JSONNode item) { list.Add(item ?? new JSONLazyCreator()); }
        public override IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return dict.TryGetValue(key, out n) ? n : new JSONLazyCreator(); }
            set { dict[key] = value ?? new JSONLazyCreator(); }
        }
        public override int Count { get { return dict.Count; } }
        /// <summary>
        /// A null key, as Add(item) passes, throws in the dictionary. SimpleJSON files such an item
        /// under a generated key.
        /// </summary>
        public override void Add(string key, JSONNode item) { this[key] = item; }
        public override IEnumerator<JSONNode> GetEnumerator() { return dict.Values.GetEnumerator(); }

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in dict)
            {
                if (!first) sb.Append(',');
                first = false;
                new JSONData(kv.Key).Write(sb);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }
}
