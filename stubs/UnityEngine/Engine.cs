// Stands in for Unity's player loop: the live objects, MonoBehaviour messages, coroutines, Invoke,
// deferred Destroy, Instantiate and level loading. Driven one frame at a time by EngineHost.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<AsyncOperation> levelLoads = new List<AsyncOperation>();
        internal static int building; // > 0 while templates are being built: new GameObjects are not alive
        internal static bool quitRequested, quitting;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal float due, rate; internal bool cancelled; }

        internal static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear(); behaviours.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); levelLoads.Clear();
            building = 0;
            quitRequested = quitting = false;
        }

        // ---- messages ----

        static readonly Dictionary<System.Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<System.Type, Dictionary<string, MethodInfo[]>>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The methods of that name, most-derived declaration first, searched down to MonoBehaviour.
        static MethodInfo[] Methods(System.Type type, string name)
        {
            lock (methodCache)
            {
                if (!methodCache.TryGetValue(type, out var byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
                if (byName.TryGetValue(name, out var found)) return found;
                var list = new List<MethodInfo>();
                for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(AnyInstance))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                return byName[name] = list.ToArray();
            }
        }

        // Calls a message on one behaviour: the most-derived method that takes no argument, or one
        // argument the value fits (when withArg). Virtual methods dispatch once through Invoke.
        // Exceptions are logged and swallowed, as Unity does. Returns whether a method was found.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo pick = null;
            object[] args = null;
            foreach (MethodInfo m in Methods(mb.GetType(), name))
            {
                if (pick != null && m.DeclaringType != pick.DeclaringType) break;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && withArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    pick = m; args = new[] { arg }; break;
                }
                if (ps.Length == 0 && pick == null) pick = m;
            }
            if (pick == null) return false;
            try
            {
                object r = pick.Invoke(mb, args);
                // Here any message that returns an IEnumerator is started as a coroutine, Awake
                // and Update included, whereas Unity accepts coroutines only for some messages
                // such as Start and reports an error for Update.
                if (r is IEnumerator routine && mb.go != null && mb.go.activeCached) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e, mb.GetType().Name + "." + name); }
            return true;
        }

        internal static void LogException(System.Exception e, string where)
        {
            string top = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Debug.Emit("Exception", e.GetType().Name + ": " + e.Message + " (in " + where + (top.Length > 0 ? "; " + top : "") + ")", true);
            if (EngineHost.LogToConsole) System.Console.Error.WriteLine(e);
        }

        // Sends a message to every live behaviour on an active object.
        internal static void Broadcast(string name, object arg = null, bool withArg = false)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.go.activeCached) Send(mb, name, arg, withArg);
        }

        // ---- activation ----

        // Awake once, then OnEnable when enabled.
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.isEnabled && !mb.enabledActive && !mb.destroyed && mb.go.activeCached) { mb.enabledActive = true; Send(mb, "OnEnable"); }
        }

        // Brings the life cycle in line with the object's active state: Awake/OnEnable when it
        // becomes active in the hierarchy, OnDisable (and its coroutines stop) when it stops being so.
        // As in Unity, the whole tree (all the given roots) is active before the first Awake runs.
        internal static void Refresh(params GameObject[] roots)
        {
            var changed = new List<KeyValuePair<GameObject, bool>>();
            foreach (GameObject r in roots) Mark(r, changed);
            foreach (var kv in changed)
            {
                GameObject go = kv.Key;
                bool now = kv.Value;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || go.activeCached != now) continue;
                    if (now) Activate(mb);
                    else
                    {
                        foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
                        if (mb.enabledActive) { mb.enabledActive = false; Send(mb, "OnDisable"); }
                    }
                }
            }
        }

        static void Mark(GameObject go, List<KeyValuePair<GameObject, bool>> changed)
        {
            Transform p = go.tr.parentTr;
            bool now = go.alive && !go.destroyed && go.selfActive && (p == null || p.go.activeCached);
            if (now == go.activeCached) return;
            go.activeCached = now;
            changed.Add(new KeyValuePair<GameObject, bool>(go, now));
            foreach (Transform child in go.tr.children.ToArray()) Mark(child.go, changed);
        }

        // Makes a template tree part of the live world; Refresh then wakes the active objects.
        internal static void MakeAlive(GameObject go)
        {
            go.alive = true;
            go.activeCached = false;
            objects.Add(go);
            foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            foreach (Transform child in go.tr.children) MakeAlive(child.go);
        }

        // ---- frame ----

        internal static void Step()
        {
            if (quitting) return;
            Time.Advance();
            Input.NextFrame();
            AdvanceLevelLoads();
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.isEnabled && !mb.destroyed && mb.go.activeCached)
                    {
                        mb.started = any = true;
                        Send(mb, "Start");
                    }
                if (!any) break;
            }
            Each("Update");
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate");
            Each("OnGUI");
            GUI.pressed = null;
            if (quitRequested && !quitting) { quitting = true; Broadcast("OnApplicationQuit"); }
            ProcessDestroys();
            PlayerPrefs.Flush();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isEnabled && !mb.destroyed && mb.go.activeCached) Send(mb, message);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time + 1e-4f < i.due) continue;
                if (i.rate > 0) i.due += i.rate; else { invokes.Remove(i); i.cancelled = true; }
                if (!Send(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeCached) { co.done = true; continue; }
                if (Time.frameCount >= co.nextFrame && Ready(co)) Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitingOn;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= co.until;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine other) return other.done;
            if (w == null || w is System.ValueType || w is string) return true;
            // Anything with a bool isDone (e.g. WWW) is waited on until it turns true.
            PropertyInfo p = w.GetType().GetProperty("isDone", typeof(bool));
            // Unity does not look for an isDone property on arbitrary yielded objects, so it would
            // resume such a coroutine on the next frame, while here the coroutine waits until
            // isDone is true.
            return p == null || (bool)p.GetValue(w, null);
        }

        static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { LogException(e, co.owner.GetType().Name + " coroutine"); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = y;
                co.nextFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (obj.asset || obj is GameObject g && !g.alive || obj is Component c && c.go != null && !c.go.alive)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // OnDisable and OnDestroy, then the object leaves its parent and compares equal to null.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeCached) { go.selfActive = false; Refresh(go); go.selfActive = true; }
                SendDestroy(go);
                go.tr.SetParentRaw(null);
                MarkDestroyed(go);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledActive) { mb.enabledActive = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            foreach (Transform child in go.tr.children.ToArray()) SendDestroy(child.go);
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.activeCached = false;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.tr.children) MarkDestroyed(child.go);
        }

        // ---- levels ----

        internal static void LoadLevel(string name, bool notify)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.parentTr == null && !go.keepOnLoad) DestroyNow(go);
            ProcessDestroys();
            Application.loadedLevelName = name;
            List<GameObject> roots = ViewReader.ReadScene(name);
            foreach (GameObject r in roots) MakeAlive(r);
            Refresh(roots.ToArray());
            if (notify) Broadcast("OnLevelWasLoaded", ViewReader.SceneIndex(name), true);
        }

        // A level loads over two frames; while allowSceneActivation is false it waits at 0.9.
        static void AdvanceLevelLoads()
        {
            foreach (AsyncOperation op in levelLoads.ToArray())
            {
                if (op.progressValue < 0.9f) op.progressValue = System.Math.Min(0.9f, op.progressValue + 0.45f);
                else if (op.allowSceneActivation)
                {
                    levelLoads.Remove(op);
                    LoadLevel(op.level, true);
                    op.progressValue = 1f;
                    op.done = true;
                }
            }
        }

        // ---- instantiate ----

        internal static Object CloneTree(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            building++;
            GameObject root;
            try { root = CloneObject(src, null, map, pairs); }
            finally { building--; }
            foreach (var p in pairs) Serializer.CopyFields(p.Key, p.Value, map);
            root.name = src.name + "(Clone)";
            if (building == 0) { MakeAlive(root); Refresh(root); }
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject s, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
            g.tr.localPosition = s.tr.localPosition;
            g.tr.localRotation = s.tr.localRotation;
            g.tr.localScale = s.tr.localScale;
            g.tr.SetParentRaw(parent);
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = g.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in s.tr.children) CloneObject(child.go, g.tr, map, pairs);
            return g;
        }

        // ---- types by name ----

        static readonly Dictionary<string, System.Type> typeCache = new Dictionary<string, System.Type>();

        // A class by full or short name, from the game, then the plug-ins, then the engine, then anything loaded.
        internal static System.Type FindType(string name)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out var cached)) return cached;
                var asms = new List<Assembly>();
                foreach (string a in new[] { "Assembly-CSharp", "Plugins" })
                    try { asms.Add(Assembly.Load(a)); } catch (System.Exception) { }
                asms.Add(typeof(Engine).Assembly);
                asms.AddRange(System.AppDomain.CurrentDomain.GetAssemblies());
                System.Type found = null;
                foreach (Assembly a in asms)
                {
                    found = a.GetType(name, false);
                    if (found != null) break;
                    System.Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (System.Type t in types)
                        if (t != null && t.Name == name && !t.IsNested) { found = t; break; }
                    if (found != null) break;
                }
                return typeCache[name] = found;
            }
        }
    }
}
