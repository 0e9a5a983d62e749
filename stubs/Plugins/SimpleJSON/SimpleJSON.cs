// Stands in for SimpleJSON: a JSON tree (objects, arrays, values) with a parser, a compact writer and Base64 save/load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// A node of the tree. A missing key or index reads as a placeholder that compares equal to null and,
    /// when written through, creates the missing levels (objects for keys, arrays for indexes).
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return null; } set { } }
        public virtual JSONNode this[int index] { get { return null; } set { } }
        public virtual string Value { get { return ""; } set { Assign(new JSONData(value, true)); } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(JSONNode item) { }
        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        public int AsInt
        {
            get
            {
                int i; double d; string v = Value;
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
            set { Assign(new JSONData(value.ToString(CultureInfo.InvariantCulture), false)); }
        }

        /// true/false as such; a number is true when not 0; anything else is false.
        public bool AsBool
        {
            get
            {
                bool b; double d; string v = Value;
                if (bool.TryParse(v, out b)) return b;
                return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        internal virtual void Assign(JSONData value) { }
        internal virtual void Write(StringBuilder sb) { }

        /// Compact JSON: no spaces, keys in insertion order, strings quoted, numbers and true/false/null bare.
        /// A missing node prints as "".
        public override string ToString() { return Json(); }
        string Json() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        /// Returns null for empty or malformed text.
        public static JSONNode Parse(string text) { return JSONParser.Parse(text); }

        /// The Base64 of the UTF-8 JSON text.
        public string SaveToBase64() { return Convert.ToBase64String(Encoding.UTF8.GetBytes(Json())); }

        public static JSONNode LoadFromBase64(string base64)
        {
            try { return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64))); }
            catch (FormatException) { return null; }
        }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s, true); }
        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return IsNothing(a) && IsNothing(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNothing(object o) { return o == null || o is JSONLazyCreator; }

        /// What a container stores for an assigned value: null and placeholders become JSON null.
        internal static JSONNode Stored(JSONNode n) { return IsNothing(n) ? new JSONData("null", false) : n; }

        internal static void WriteString(StringBuilder sb, string s) { MiniJSON.JsonText.Quote(sb, s); }
    }

    /// An object: keys keep the order in which they were first set.
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly List<string> _Keys = new List<string>();
        readonly Dictionary<string, JSONNode> _Items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get { JSONNode n; return _Items.TryGetValue(key, out n) ? n : new JSONLazyCreator(this, key); }
            set
            {
                if (!_Items.ContainsKey(key)) _Keys.Add(key);
                _Items[key] = Stored(value);
            }
        }

        public override int Count { get { return _Keys.Count; } }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string k in _Keys.ToArray())
                yield return new KeyValuePair<string, JSONNode>(k, _Items[k]);
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < _Keys.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, _Keys[i]);
                sb.Append(':');
                _Items[_Keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    /// An array: reading past the end gives a placeholder, writing past the end appends.
    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> _Items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < _Items.Count ? _Items[index] : new JSONLazyCreator(this, null); }
            set { if (index >= 0 && index < _Items.Count) _Items[index] = Stored(value); else Add(value); }
        }

        public override int Count { get { return _Items.Count; } }
        public override void Add(JSONNode item) { _Items.Add(Stored(item)); }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < _Items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                _Items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    /// A value: a string (quoted when written) or a bare literal (number, true, false, null).
    internal sealed class JSONData : JSONNode
    {
        string _Text;
        bool _Quoted;

        internal JSONData(string text, bool quoted) { _Text = text ?? ""; _Quoted = quoted; }

        public override string Value { get { return _Text; } }

        internal override void Assign(JSONData value) { _Text = value._Text; _Quoted = value._Quoted; }

        /// A value on its own prints as its text (unquoted); inside an object or array a string is quoted.
        public override string ToString() { return _Text; }

        internal override void Write(StringBuilder sb)
        {
            if (_Quoted) WriteString(sb, _Text); else sb.Append(_Text);
        }
    }

    /// The placeholder for a missing key (key set) or array slot (key null = append).
    internal sealed class JSONLazyCreator : JSONNode
    {
        readonly JSONNode _Parent;
        readonly string _Key;
        JSONNode _Made;

        internal JSONLazyCreator(JSONNode parent, string key) { _Parent = parent; _Key = key; }

        JSONNode Make(JSONNode node)
        {
            if (_Key == null) _Parent.Add(node); else _Parent[_Key] = node;
            return _Made = node;
        }
        JSONNode Obj() { return _Made as JSONClass ?? Make(new JSONClass()); }
        JSONNode Arr() { return _Made as JSONArray ?? Make(new JSONArray()); }

        public override JSONNode this[string key]
        {
            get { return _Made != null ? _Made[key] : new JSONLazyCreator(this, key); }
            set { Obj()[key] = value; }
        }
        public override JSONNode this[int index]
        {
            get { return _Made != null ? _Made[index] : new JSONLazyCreator(this, null); }
            set { Arr()[index] = value; }
        }
        public override void Add(JSONNode item) { Arr().Add(item); }

        internal override void Assign(JSONData value)
        {
            if (_Made is JSONData) _Made.Assign(value); else Make(value);
        }

        public override string Value { get { return _Made != null ? _Made.Value : ""; } }
        public override int Count { get { return _Made != null ? _Made.Count : 0; } }
        /// A missing container reads as a new empty one (not attached).
        public override JSONArray AsArray { get { return _Made != null ? _Made.AsArray : new JSONArray(); } }
        public override JSONClass AsObject { get { return _Made != null ? _Made.AsObject : new JSONClass(); } }
        internal override void Write(StringBuilder sb) { if (_Made != null) _Made.Write(sb); }
    }

    /// Builds nodes from what the shared JSON reader (MiniJSON.JsonText) reads.
    internal static class JSONParser
    {
        internal static JSONNode Parse(string text)
        {
            object v = MiniJSON.JsonText.Read(text);
            return v == null ? null : Node(v);
        }

        static JSONNode Node(object v)
        {
            var dict = v as Dictionary<string, object>;
            if (dict != null)
            {
                var o = new JSONClass();
                foreach (KeyValuePair<string, object> e in dict) o[e.Key] = Node(e.Value);
                return o;
            }
            var list = v as List<object>;
            if (list != null)
            {
                var a = new JSONArray();
                foreach (object e in list) a.Add(Node(e));
                return a;
            }
            return v is string ? new JSONData((string)v, true) : new JSONData(MiniJSON.JsonText.Write(v), false);
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
    }
}
