// Stands in for the MiniJSON serializer (global namespace MiniJSON); JsonText is the small JSON reader/writer the other JSON helpers share.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    /// <summary>
    /// Only Serialize is offered here; MiniJSON's Json class also has Deserialize, which turns JSON
    /// text into dictionaries, lists and plain values.
    /// </summary>
    public static class Json
    {
        public static string Serialize(object obj) { return JsonText.Write(obj); }
    }

    /// Reads JSON into Dictionary<string,object> / List<object> / string / long / double / bool / null
    /// (legacy: Hashtable / ArrayList, numbers as double); writes such values (and any IDictionary/IEnumerable) back.
    internal sealed class JsonText
    {
        readonly string _S;
        readonly bool _Legacy;
        int _I;

        JsonText(string s, bool legacy) { _S = s; _Legacy = legacy; }

        /// null for null, empty or malformed text.
        internal static object Read(string json, bool legacy = false)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var r = new JsonText(json, legacy);
            try
            {
                object v = r.Value();
                r.Skip();
                // Text after the first value makes the result null here; MiniJSON's Deserialize
                // returns the first value and ignores whatever follows it.
                return r._I == json.Length ? v : null;
            }
            catch (FormatException) { return null; }
        }

        void Skip() { while (_I < _S.Length && char.IsWhiteSpace(_S[_I])) _I++; }

        char Next()
        {
            Skip();
            if (_I >= _S.Length) throw new FormatException("JSON ends early");
            return _S[_I];
        }

        void Expect(char c)
        {
            if (Next() != c) throw new FormatException("JSON: '" + c + "' expected at " + _I);
            _I++;
        }

        object Value()
        {
            char c = Next();
            if (c == '{')
            {
                _I++;
                IDictionary o = _Legacy ? (IDictionary)new Hashtable() : new Dictionary<string, object>();
                if (Next() == '}') { _I++; return o; }
                while (true)
                {
                    if (Next() != '"') throw new FormatException("JSON: key expected at " + _I);
                    string key = Str();
                    Expect(':');
                    o[key] = Value();
                    if (Next() == ',') { _I++; continue; }
                    Expect('}');
                    return o;
                }
            }
            if (c == '[')
            {
                _I++;
                IList a = _Legacy ? (IList)new ArrayList() : new List<object>();
                if (Next() == ']') { _I++; return a; }
                while (true)
                {
                    a.Add(Value());
                    if (Next() == ',') { _I++; continue; }
                    Expect(']');
                    return a;
                }
            }
            if (c == '"') return Str();
            int start = _I;
            while (_I < _S.Length && (char.IsLetterOrDigit(_S[_I]) || _S[_I] == '-' || _S[_I] == '+' || _S[_I] == '.')) _I++;
            string tok = _S.Substring(start, _I - start);
            if (tok == "true") return true;
            if (tok == "false") return false;
            if (tok == "null") return null;
            long l; double d;
            // A number without a dot that is no valid long, such as 1e5, becomes the double 100000
            // here; MiniJSON parses it only as a long and gives 0.
            if (!_Legacy && long.TryParse(tok, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
            if (double.TryParse(tok, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            throw new FormatException("JSON: unexpected '" + c + "' at " + start);
        }

        string Str()
        {
            _I++;
            var sb = new StringBuilder();
            while (true)
            {
                if (_I >= _S.Length) throw new FormatException("JSON: unterminated string");
                char c = _S[_I++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (_I >= _S.Length) throw new FormatException("JSON: unterminated string");
                char e = _S[_I++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        int code;
                        if (_I + 4 > _S.Length || !int.TryParse(_S.Substring(_I, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw new FormatException("JSON: bad \\u escape at " + _I);
                        sb.Append((char)code);
                        _I += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        internal static string Write(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            if (v == null) { sb.Append("null"); return; }
            if (v is string || v is char || v is Enum) { Quote(sb, v.ToString()); return; }
            if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
            if (v is float) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is double) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is IConvertible && v.GetType().IsPrimitive || v is decimal) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            var dict = v as IDictionary;
            if (dict != null)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Quote(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
                return;
            }
            var list = v as IEnumerable;
            if (list != null)
            {
                sb.Append('[');
                bool first = true;
                foreach (object o in list)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, o);
                }
                sb.Append(']');
                return;
            }
            Quote(sb, v.ToString());
        }

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        internal static string Quote(string s) { var sb = new StringBuilder(); Quote(sb, s); return sb.ToString(); }
    }
}
