// Stands in for Unity's Resources, TextAsset and ScriptableObject. Assets are files under
// <EngineHost.DataRoot>/src/Resources, found by path without extension, ignoring case:
//   <path>.view                         a prefab (or a ScriptableObject asset), see ViewReader
//   .txt .json .bytes .xml .csv .html .htm .yaml .fnt   a TextAsset
// With no such file, as in Unity, TextAsset, ScriptableObject, GameObject and component (script) types
// give null. Art is a blank placeholder: an NGUI atlas (a component) gives a blank inactive object
// holding it, other types (Texture2D, Sprite, ...) a blank instance, named after the last part of the path. Loaded assets
// are templates (never Awake/Update) that live until EngineHost.Reset, and a path gives the same one each time.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, List<string>> index;
        static readonly Dictionary<string, Object> fileAssets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, System.Type systemTypeInstance)
        {
            System.Type type = systemTypeInstance ?? typeof(Object);
            string key = Key(path);
            Object asset = FileAsset(key);
            if (asset is GameObject go && type != typeof(Object) && type != typeof(GameObject))
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            bool component = typeof(Component).IsAssignableFrom(type);
            if (type == typeof(Object) || type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract
                || type == typeof(GameObject) || component && type.Name != "UIAtlas") return null;
            string blankKey = key + "|" + type.FullName;
            if (blanks.TryGetValue(blankKey, out Object blank)) return blank;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (component)
            {
                Engine.building++;
                try
                {
                    var g = new GameObject(name);
                    g.selfActive = false;
                    blank = g.AddComponent(type);
                }
                finally { Engine.building--; }
            }
            else
            {
                try { blank = (Object)System.Activator.CreateInstance(type, true); }
                catch (System.MissingMethodException) { blank = (Object)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type); }
                blank.name = name;
            }
            blank.asset = true;
            return blanks[blankKey] = blank;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Unity's request finishes over later frames; here the asset is loaded at once and the
            // request starts done with progress 1.
            return new ResourceRequest { loaded = Load(path, typeof(T)), progressValue = 1, done = true };
        }

        /// <summary>
        /// Unity frees assets that nothing refers to; this stub frees nothing and only returns an
        /// operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progressValue = 1, done = true }; }

        // The prefab template of a view under Resources (for "prefab:" references in views).
        internal static GameObject LoadPrefab(string path) { return FileAsset(Key(path)) as GameObject; }

        static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        static Object FileAsset(string key)
        {
            if (fileAssets.TryGetValue(key, out Object cached)) return cached;
            Object asset = null;
            if (Index().TryGetValue(key, out List<string> files))
            {
                string view = files.Find(f => f.EndsWith(".view", System.StringComparison.OrdinalIgnoreCase));
                string text = files.Find(f => System.Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0);
                if (view != null)
                {
                    fileAssets[key] = null; // a view that refers to itself finds nothing
                    asset = ViewReader.ReadAsset(view);
                }
                else if (text != null)
                {
                    byte[] data = File.ReadAllBytes(text);
                    asset = new TextAsset { data = data, name = Path.GetFileNameWithoutExtension(text) };
                }
            }
            if (asset != null) asset.asset = true;
            return fileAssets[key] = asset;
        }

        static Dictionary<string, List<string>> Index()
        {
            if (index != null) return index;
            index = new Dictionary<string, List<string>>();
            string root = EngineHost.DataRoot == null ? null : Path.Combine(EngineHost.DataRoot, "src", "Resources");
            if (root == null || !Directory.Exists(root)) return index;
            foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string rel = f.Substring(root.Length).Replace('\\', '/').Trim('/');
                int dot = rel.LastIndexOf('.');
                if (dot > rel.LastIndexOf('/')) rel = rel.Substring(0, dot);
                string key = rel.ToLowerInvariant();
                if (!index.TryGetValue(key, out List<string> list)) index[key] = list = new List<string>();
                list.Add(f);
            }
            return index;
        }

        internal static void Reset()
        {
            foreach (Object o in fileAssets.Values) Forget(o);
            foreach (Object o in blanks.Values) Forget(o);
            fileAssets.Clear(); blanks.Clear(); index = null;
        }

        static void Forget(Object o)
        {
            if (o is Component c) o = c.go;
            if (o is GameObject g) Engine.MarkDestroyed(g); else if (o != null) o.destroyed = true;
        }
    }

    public class TextAsset : Object
    {
        internal byte[] data = new byte[0];
        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
