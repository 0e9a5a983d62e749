// Stands in for Unity's Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(System.Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

        // Unity 4 quick accessors.
        public Collider collider { get { return go.GetComponent<Collider>(); } }
        public Camera camera { get { return go.GetComponent<Camera>(); } }
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        // Switching a behaviour on or off sends OnEnable/OnDisable when its object is active.
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeCached && mb.awoken)
                {
                    if (value && !mb.enabledActive) { mb.enabledActive = true; Engine.Send(mb, "OnEnable"); }
                    else if (!value && mb.enabledActive) { mb.enabledActive = false; Engine.Send(mb, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledActive;

        // Runs the routine up to its first yield now; it then resumes once a frame when what it waits on is ready.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeCached)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this && (i.cancelled = true)); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
