// Stands in for Unity's AndroidJavaObject and AndroidJavaClass. There is no Java here: a Java class
// name resolves to the .NET class marked [AndroidJavaStandIn("that.java.Name")] in a loaded assembly
// (the Plugins assembly is loaded once if present); calls go to its public methods by reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AndroidJavaStandInAttribute : Attribute
    {
        public AndroidJavaStandInAttribute(string javaClassName) { this.javaClassName = javaClassName; }
        public string javaClassName { get; }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        private protected Type type;
        private protected object target;

        private protected AndroidJavaObject() { }
        /// <summary>
        /// Unlike Unity's AndroidJavaObject, this stub has no public constructor that builds a Java
        /// object from a class name and arguments, so instances come only from wrapping a call
        /// result.
        /// </summary>
        internal AndroidJavaObject(object target) { this.target = target; type = target.GetType(); }

        public void Call(string methodName, params object[] args) { Invoke(false, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(false, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(true, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(true, methodName, args)); }
        public void Dispose() { type = null; target = null; }

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            if (type == null) throw new ObjectDisposedException("AndroidJavaObject");
            if (!isStatic && target == null) throw new AndroidJavaException("no object to call " + methodName + " on: " + type.FullName + " is a class");
            var flags = BindingFlags.Public | BindingFlags.InvokeMethod | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            try { return type.InvokeMember(methodName, flags, null, isStatic ? null : target, args ?? new object[0]); }
            catch (MissingMethodException) { throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + type.FullName); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().FullName + ": " + e.InnerException.Message); }
        }

        static T Convert<T>(object result)
        {
            if (result == null) return default(T);
            if (result is T) return (T)result;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(result);
            return (T)System.Convert.ChangeType(result, typeof(T));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static bool pluginsLoaded;

        public AndroidJavaClass(string className)
        {
            type = Find(className);
            if (type == null)
            {
                if (!pluginsLoaded)
                {
                    pluginsLoaded = true;
                    try { Assembly.Load("Plugins"); } catch (Exception) { }
                    type = Find(className);
                }
                if (type == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
        }

        static Type Find(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if (!t.IsDefined(typeof(AndroidJavaStandInAttribute), false)) continue;
                    if (t.GetCustomAttribute<AndroidJavaStandInAttribute>().javaClassName == className) return t;
                }
            }
            return null;
        }
    }
}
