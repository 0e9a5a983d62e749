// Stands in for Unity's serialization as Instantiate uses it: which fields a copy gets.
// Game classes: public or [SerializeField] fields (not readonly, not [NonSerialized]). Engine and
// plug-in stand-in classes (assemblies UnityEngine and Plugins): all their fields, since Unity copies
// their native state. Values: numbers, strings, enums and structs as they are; references to engine
// objects re-pointed into the copy when they lie inside the copied tree; arrays, List<T> and
// [Serializable] classes copied deeply; fields of other types keep the value the new object was built with.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<System.Type, FieldInfo[]> fieldCache = new Dictionary<System.Type, FieldInfo[]>();
        static readonly object Skip = new object();

        internal static FieldInfo[] Fields(System.Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
                var list = new List<FieldInfo>();
                for (System.Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    string asm = t.Assembly.GetName().Name;
                    bool stand = asm == "UnityEngine" || asm == "Plugins";
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && (stand || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
                }
                return fieldCache[type] = list.ToArray();
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = Copy(f.GetValue(from), f.FieldType, map, depth);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        // A [Serializable] class of the game or a plug-in (not a framework type, delegate or engine object).
        internal static bool IsDataClass(System.Type t)
        {
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(System.Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(System.Uri).Assembly;
        }

        internal static bool IsList(System.Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object Copy(object v, System.Type type, Dictionary<object, object> map, int depth)
        {
            if (type.IsValueType || type == typeof(string)) return v;
            if (typeof(Object).IsAssignableFrom(type))
                return v != null && map.TryGetValue(v, out object mapped) ? mapped : v;
            if (v == null) return type.IsArray || IsList(type) || IsDataClass(type) ? null : Skip;
            if (depth > 7) return Skip;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                var src = (System.Array)v;
                System.Type et = type.GetElementType();
                var arr = System.Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object e = Copy(src.GetValue(i), et, map, depth + 1);
                    if (e == Skip) return Skip;
                    arr.SetValue(e, i);
                }
                return arr;
            }
            if (IsList(type))
            {
                System.Type et = type.GetGenericArguments()[0];
                var list = (IList)System.Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = Copy(item, et, map, depth + 1);
                    if (e == Skip) return Skip;
                    list.Add(e);
                }
                return list;
            }
            if (IsDataClass(type) && v.GetType() == type)
            {
                object n = New(type);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Skip;
        }

        internal static object New(System.Type type)
        {
            try { return System.Activator.CreateInstance(type, true); }
            catch (System.MissingMethodException) { return System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type); }
        }
    }
}
