// Stands in for Unity's GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Transform tr;
        // alive: part of the running world (not a prefab template); activeCached: active in hierarchy as
        // last seen by the life cycle; keepOnLoad: DontDestroyOnLoad was called.
        internal bool alive, activeCached, keepOnLoad, selfActive = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform { go = this };
            components.Add(tr);
            if (Engine.building == 0) { alive = activeCached = true; Engine.objects.Add(this); }
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy { get { return selfActive && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(System.Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach(type);
            if (alive && c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeCached) Engine.Activate(mb);
            }
            return c;
        }

        // Adds a component with no life-cycle messages (templates, clones under construction).
        internal Component Attach(System.Type type)
        {
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(System.Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // As in Unity, only objects active in the hierarchy are searched (this one included), depth first.
        public T GetComponentInChildren<T>()
        {
            var all = new List<T>();
            Collect(all, true);
            return all.Count > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var all = new List<T>();
            Collect(all, false);
            return all.ToArray();
        }

        void Collect<T>(List<T> into, bool firstOnly)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t) { into.Add(t); if (firstOnly) return; }
            foreach (Transform child in tr.children.ToArray())
            {
                child.go.Collect(into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        // A name with '/' is a path ("A/B", or "/A/B" from a root); only live, active objects are found.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            int slash = name.IndexOf('/');
            string first = slash < 0 ? name : name.Substring(0, slash);
            bool rootOnly = slash == 0;
            if (rootOnly)
            {
                name = name.Substring(1);
                slash = name.IndexOf('/');
                first = slash < 0 ? name : name.Substring(0, slash);
            }
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeCached || go.name != first || (rootOnly && go.tr.parentTr != null)) continue;
                if (slash < 0) return go;
                Transform t = go.tr.Find(name.Substring(slash + 1));
                if (t != null && t.go.activeCached) return t.go;
            }
            return null;
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        // Calls the method on every MonoBehaviour here (private ones and base classes included), with
        // the value when the method takes one argument; inactive objects get no message.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed && Engine.Send(mb, methodName, value, true)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
