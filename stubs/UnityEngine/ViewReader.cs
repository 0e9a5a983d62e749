// Stands in for Unity's scene and prefab files: reads "views", small text files that list objects,
// their settings, their components and the components' fields.
//   Scenes:  <DataRoot>/src/Scenes/<Name>.view        (any number of top-level objects)
//   Prefabs: <DataRoot>/src/Resources/<path>.view     (exactly one top-level object)
//   Assets:  <DataRoot>/src/Resources/<path>.view whose only top-level line is "+ Type" (a ScriptableObject)
// Format (2 spaces per level; blank lines and lines starting with # are skipped):
//   UI Root                    an object: a bare line, the whole line is the name
//     active: false            object settings: active, tag, layer (number or name),
//     position: 0, 1, 0        position / rotation (Euler degrees) / scale, all local
//     + ProgressionView        a component, by class name (game, plug-ins or engine)
//       _Rater: @GeneralManager    a field (or settable property), any visibility:
//     Camera                   a child object
// Values: null; true/false; numbers; enum names (A|B for flags); strings (the rest of the line, or
// "quoted" with \" \\ \n); vectors/colours/rects "1, 2, 3" or "(1, 2, 3)" (parenthesised inside lists);
// @A/B/C = an object of this view by path from the top level (for a component-typed field, its
// component of that type); prefab:Prefabs/Tile = a prefab view under Resources (its root, or its
// component of the field's type); res:path = Resources.Load(path, field type); [a, b] = array or
// List<T>; {name: value, ...} = an instance of a [Serializable] class or struct. Inside [ ] and { }
// a string holding , : [ ] { } ( ) must be quoted. Fields are set before Awake; an unknown class or
// field, or a bad value, is an error naming the file and line.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    internal static class ViewReader
    {
        class Node { internal string name; internal int line; internal GameObject go; internal readonly List<Node> children = new List<Node>(); internal readonly List<Comp> comps = new List<Comp>(); internal readonly List<string[]> settings = new List<string[]>(); }
        class Comp { internal string type; internal int line; internal Object target; internal readonly List<string[]> fields = new List<string[]>(); }
        class ViewException : System.FormatException { internal ViewException(string m) : base(m) { } }

        static readonly Regex Setting = new Regex(@"^(active|tag|layer|position|rotation|scale):\s*(.*)$");

        internal static string ScenesDir { get { return EngineHost.DataRoot == null ? null : Path.Combine(EngineHost.DataRoot, "src", "Scenes"); } }

        // Scene index for OnLevelWasLoaded: the position of the scene among the views in Scenes, sorted by name.
        internal static int SceneIndex(string name)
        {
            if (ScenesDir == null || !Directory.Exists(ScenesDir)) return 0;
            var names = new List<string>();
            foreach (string f in Directory.GetFiles(ScenesDir, "*.view")) names.Add(Path.GetFileNameWithoutExtension(f));
            names.Sort(System.StringComparer.OrdinalIgnoreCase);
            return System.Math.Max(0, names.FindIndex(n => string.Equals(n, name, System.StringComparison.OrdinalIgnoreCase)));
        }

        internal static List<GameObject> ReadScene(string name)
        {
            string file = null;
            if (ScenesDir != null && Directory.Exists(ScenesDir))
                foreach (string f in Directory.GetFiles(ScenesDir, "*.view"))
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), name, System.StringComparison.OrdinalIgnoreCase)) file = f;
            if (file == null) throw new FileNotFoundException("No view for scene '" + name + "' in " + (ScenesDir ?? "(no data root)"));
            var roots = new List<GameObject>();
            List<Node> nodes = Read(file, out Comp asset);
            foreach (Node n in nodes) roots.Add(n.go);
            if (asset != null) throw new ViewException(file + ":" + asset.line + ": a scene cannot hold an asset entry");
            return roots;
        }

        internal static Object ReadAsset(string file)
        {
            List<Node> roots = Read(file, out Comp asset);
            if (asset != null) return asset.target;
            if (roots.Count != 1) throw new ViewException(file + ": a prefab view needs exactly one top-level object");
            return roots[0].go;
        }

        static List<Node> Read(string file, out Comp asset)
        {
            var roots = new List<Node>();
            var all = new List<Comp>();
            asset = null;
            var stack = new List<KeyValuePair<int, object>>();
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd('\r', ' ');
                string text = raw.Trim();
                if (text.Length == 0 || text[0] == '#') continue;
                int indent = 0;
                while (indent < raw.Length && raw[indent] == ' ') indent++;
                if (raw[indent] == '\t') throw Fail(file, i + 1, "tabs are not allowed in indentation");
                if (indent % 2 != 0) throw Fail(file, i + 1, "indentation must be a multiple of 2 spaces");
                while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                object top = stack.Count > 0 ? stack[stack.Count - 1].Value : null;
                if (top == null ? indent != 0 : stack[stack.Count - 1].Key != indent - 2) throw Fail(file, i + 1, "indented too far");
                Match m;
                if (top is Comp field)
                {
                    int colon = text.IndexOf(':');
                    if (colon <= 0) throw Fail(file, i + 1, "expected 'field: value'");
                    field.fields.Add(new[] { text.Substring(0, colon).Trim(), text.Substring(colon + 1).Trim(), (i + 1).ToString() });
                }
                else if (text.StartsWith("+ "))
                {
                    var c = new Comp { type = text.Substring(2).Trim(), line = i + 1 };
                    if (top == null)
                    {
                        if (asset != null || roots.Count > 0) throw Fail(file, i + 1, "an asset view holds one '+ Type' entry and nothing else");
                        asset = c;
                    }
                    else ((Node)top).comps.Add(c);
                    all.Add(c);
                    stack.Add(new KeyValuePair<int, object>(indent, c));
                }
                else if (top != null && (m = Setting.Match(text)).Success) ((Node)top).settings.Add(new[] { m.Groups[1].Value, m.Groups[2].Value.Trim(), (i + 1).ToString() });
                else
                {
                    if (asset != null) throw Fail(file, i + 1, "an asset view holds one '+ Type' entry and nothing else");
                    var n = new Node { name = text, line = i + 1 };
                    if (top == null) roots.Add(n); else ((Node)top).children.Add(n);
                    stack.Add(new KeyValuePair<int, object>(indent, n));
                }
            }

            Engine.building++;
            try
            {
                if (asset != null)
                {
                    System.Type t = Engine.FindType(asset.type);
                    if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) throw Fail(file, asset.line, "unknown ScriptableObject class '" + asset.type + "'");
                    asset.target = ScriptableObject.CreateInstance(t);
                    asset.target.name = Path.GetFileNameWithoutExtension(file);
                }
                foreach (Node n in roots) Create(file, n, null);
                foreach (Comp c in all)
                    foreach (string[] f in c.fields) SetField(file, int.Parse(f[2]), c.target, f[0], f[1], roots);
            }
            finally { Engine.building--; }
            return roots;
        }

        static void Create(string file, Node n, GameObject parent)
        {
            var go = n.go = new GameObject(n.name);
            if (parent != null) go.tr.SetParentRaw(parent.tr);
            foreach (string[] s in n.settings)
            {
                int line = int.Parse(s[2]);
                try
                {
                    switch (s[0])
                    {
                        case "active": go.selfActive = bool.Parse(s[1]); break;
                        case "tag": go.tag = s[1]; break;
                        case "layer": go.layer = int.TryParse(s[1], out int l) ? l : LayerMask.NameToLayer(s[1]); break;
                        case "position": go.tr.localPosition = (Vector3)Convert(file, line, s[1], typeof(Vector3), null); break;
                        case "scale": go.tr.localScale = (Vector3)Convert(file, line, s[1], typeof(Vector3), null); break;
                        case "rotation":
                            var e = (Vector3)Convert(file, line, s[1], typeof(Vector3), null);
                            go.tr.localRotation = Quaternion.Euler(e.x, e.y, e.z);
                            break;
                    }
                }
                catch (ViewException) { throw; }
                catch (System.Exception ex) { throw Fail(file, line, "bad " + s[0] + " '" + s[1] + "': " + ex.Message); }
            }
            var declared = new HashSet<Component>();
            foreach (Comp c in n.comps)
            {
                System.Type t = Engine.FindType(c.type);
                if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract) throw Fail(file, c.line, "unknown component class '" + c.type + "'");
                // Each component that is found is claimed in declared, so two "+ X" lines of one
                // type give two components rather than one reused twice.
                Component existing = go.components.Find(x => x.GetType() == t && !declared.Contains(x));
                Component made = existing ?? go.AddComponent(t); // a Transform, or one added by [RequireComponent]
                declared.Add(made);
                c.target = made;
            }
            foreach (Node child in n.children) Create(file, child, go);
        }

        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void SetField(string file, int line, object target, string name, string value, List<Node> roots)
        {
            // Looks the name up level by level from the object's own class upward, a field before
            // a property at each level, so private base-class fields are found too and a subclass
            // member of that name wins.
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
                PropertyInfo p = f == null ? t.GetProperty(name, AnyInstance | BindingFlags.DeclaredOnly) : null;
                if (f == null && (p == null || !p.CanWrite || p.GetIndexParameters().Length > 0)) continue;
                try
                {
                    object v = Convert(file, line, value, f != null ? f.FieldType : p.PropertyType, roots);
                    if (f != null) f.SetValue(target, v); else p.SetValue(target, v, null);
                }
                catch (ViewException) { throw; }
                catch (System.Exception ex) { throw Fail(file, line, "bad value for '" + name + "': " + (ex.InnerException ?? ex).Message); }
                return;
            }
            throw Fail(file, line, "unknown field '" + name + "' on " + target.GetType().Name);
        }

        static readonly Dictionary<string, string[]> structMembers = new Dictionary<string, string[]>
        {
            { "Vector2", new[] { "x", "y" } }, { "Vector3", new[] { "x", "y", "z" } }, { "Vector4", new[] { "x", "y", "z", "w" } },
            { "Quaternion", new[] { "x", "y", "z", "w" } }, { "Color", new[] { "r", "g", "b", "a" } }, { "Rect", new[] { "x", "y", "width", "height" } },
        };

        static object Convert(string file, int line, string raw, System.Type t, List<Node> roots)
        {
            raw = raw.Trim();
            if (raw == "null" && !t.IsValueType) return null;
            if (t == typeof(string)) return Unquote(raw);
            if (t == typeof(bool)) return bool.Parse(raw);
            if (t.IsEnum) return System.Enum.Parse(t, raw.Replace('|', ','), true);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return Reference(file, line, raw, t, roots);
            if (t.IsArray || Serializer.IsList(t))
            {
                System.Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<string> items = Items(file, line, raw, '[', ']');
                IList list = t.IsArray ? (IList)System.Array.CreateInstance(et, items.Count) : (IList)System.Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object v = Convert(file, line, items[i], et, roots);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            if (t.IsValueType && structMembers.TryGetValue(t.Name, out string[] names) && !raw.StartsWith("{"))
            {
                string inner = raw.StartsWith("(") && raw.EndsWith(")") ? raw.Substring(1, raw.Length - 2) : raw;
                string[] parts = inner.Split(',');
                // Needs at least two numbers and at most the member count. Missing numbers are 0,
                // or 1 for Color, so "1, 0, 0" as a Color is opaque red and "1, 2" as a Vector3 is
                // (1, 2, 0).
                if (parts.Length > names.Length || parts.Length < System.Math.Min(names.Length, 2)) throw Fail(file, line, "expected " + names.Length + " numbers for " + t.Name + ", got '" + raw + "'");
                object box = System.Activator.CreateInstance(t);
                for (int i = 0; i < names.Length; i++)
                {
                    float v = i < parts.Length ? float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture) : t.Name == "Color" ? 1f : 0f;
                    SetMember(box, names[i], v);
                }
                return box;
            }
            if (raw.StartsWith("{") && (t.IsValueType || Serializer.IsDataClass(t)))
            {
                object o = Serializer.New(t);
                foreach (string item in Items(file, line, raw, '{', '}'))
                {
                    int colon = item.IndexOf(':');
                    if (colon <= 0) throw Fail(file, line, "expected 'name: value' in '" + item + "'");
                    SetField(file, line, o, item.Substring(0, colon).Trim(), item.Substring(colon + 1), roots);
                }
                return o;
            }
            throw Fail(file, line, "cannot read '" + raw + "' as " + t.Name);
        }

        static void SetMember(object box, string name, object v)
        {
            FieldInfo f = box.GetType().GetField(name);
            if (f != null) f.SetValue(box, v); else box.GetType().GetProperty(name).SetValue(box, v, null);
        }

        static Object Reference(string file, int line, string raw, System.Type t, List<Node> roots)
        {
            Object o;
            if (raw.StartsWith("@"))
            {
                if (roots == null) throw Fail(file, line, "no objects to refer to here");
                string[] parts = raw.Substring(1).Split(new[] { '/' }, 2);
                Node root = roots.Find(r => r.name == parts[0]);
                // "@Name" alone gives that root, and "@Name/A/B" uses Transform.Find below it;
                // only objects of this view are reachable, and the first root with that name wins.
                Transform found = root == null ? null : parts.Length == 1 ? root.go.tr : root.go.tr.Find(parts[1]);
                if (found == null) throw Fail(file, line, "no object '" + raw.Substring(1) + "' in this view");
                o = found.go;
            }
            else if (raw.StartsWith("prefab:"))
            {
                o = Resources.LoadPrefab(raw.Substring(7).Trim());
                if (o == null) throw Fail(file, line, "no prefab view for '" + raw + "'");
            }
            else if (raw.StartsWith("res:")) return Resources.Load(raw.Substring(4).Trim(), t);
            else throw Fail(file, line, "expected @path, prefab:path, res:path or null, got '" + raw + "'");
            if (t.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(t))
            {
                Component c = g.GetComponent(t);
                if (c == null) throw Fail(file, line, "'" + raw + "' has no " + t.Name);
                return c;
            }
            throw Fail(file, line, "'" + raw + "' is not a " + t.Name);
        }

        // Splits "[a, (1,2), {x: 1}]" into its top-level items.
        static List<string> Items(string file, int line, string raw, char open, char close)
        {
            if (raw.Length < 2 || raw[0] != open || raw[raw.Length - 1] != close) throw Fail(file, line, "expected " + open + " ... " + close + ", got '" + raw + "'");
            var items = new List<string>();
            string inner = raw.Substring(1, raw.Length - 2);
            if (inner.Trim().Length == 0) return items;
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < inner.Length; i++)
            {
                char c = inner[i];
                // Inside quotes, a backslash skips the next character, so \" does not end the
                // string, and commas or brackets in quotes never split or nest.
                if (quoted) { if (c == '\\') i++; else if (c == '"') quoted = false; }
                else if (c == '"') quoted = true;
                else if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == ',' && depth == 0) { items.Add(inner.Substring(start, i - start).Trim()); start = i + 1; }
            }
            items.Add(inner.Substring(start).Trim());
            return items;
        }

        static string Unquote(string raw)
        {
            if (raw.Length < 2 || raw[0] != '"' || raw[raw.Length - 1] != '"') return raw;
            var sb = new StringBuilder();
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length - 1) { char n = raw[++i]; sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n); }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static ViewException Fail(string file, int line, string message) { return new ViewException(file + ":" + line + ": " + message); }
    }
}
