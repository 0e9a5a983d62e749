// Stands in for NGUI's EventDelegate: an inspector-style handler naming a method (no arguments, or only optional ones) on a target.
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class UIEventHandler
{
    public MonoBehaviour target;
    public string methodName;

    public UIEventHandler() { }
    public UIEventHandler(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    // The method is looked up on the target, then on the other components of its object (a view
    // names the object, where NGUI's inspector names the component).
    public void Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        var candidates = new System.Collections.Generic.List<MonoBehaviour> { target };
        foreach (MonoBehaviour c in target.GetComponentsInChildren<MonoBehaviour>()) if (c.gameObject == target.gameObject) candidates.Add(c);
        foreach (MonoBehaviour c in candidates)
            for (System.Type t = c.GetType(); t != null; t = t.BaseType)
            {
                // A method whose parameters are all optional gets their defaults, as NGUI leaves unset parameters.
                MethodInfo m = System.Array.Find(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
                    x => x.Name == methodName && System.Array.TrueForAll(x.GetParameters(), p => p.IsOptional));
                if (m == null) continue;
                try { m.Invoke(c, System.Array.ConvertAll(m.GetParameters(), p => p.DefaultValue)); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                return;
            }
        throw new System.MissingMethodException(target.GetType().Name, methodName);
    }

    public static void Execute(System.Collections.Generic.List<UIEventHandler> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++) list[i].Execute();
    }
}
