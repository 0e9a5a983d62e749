// Stands in for Unity's UnityEngine.Object: the base of every engine object (no native side).
namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed, asset; // asset: loaded by Resources (cannot be destroyed)

        public virtual string name { get { return objName; } set { objName = value; } }

        // As in Unity, an object that has been destroyed compares equal to null.
        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Copies a GameObject tree (or the tree of a component) with its components and serialized
        // fields; the copy is named "<name>(Clone)", has no parent and comes alive at once.
        public static Object Instantiate(Object original)
        {
            if (Dead(original)) throw new System.ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component) return Engine.CloneTree(original);
            var copy = (Object)original.MemberwiseClone();
            copy.destroyed = copy.asset = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (!Dead(obj)) Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (go != null) go.keepOnLoad = true;
        }

        public static Object FindObjectOfType(System.Type type)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeCached)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }
}
