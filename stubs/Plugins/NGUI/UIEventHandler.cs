// Stands in for NGUI's EventDelegate: an inspector-style handler naming a method (no arguments) on a target.
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class UIEventHandler
{
    public MonoBehaviour target;
    public string methodName;

    public UIEventHandler() { }
    public UIEventHandler(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (target == null || string.IsNullOrEmpty(methodName)) return;
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (m == null) continue;
            try { m.Invoke(target, null); }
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
