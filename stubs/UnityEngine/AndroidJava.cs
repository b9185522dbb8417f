// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass / AndroidJavaProxy / AndroidJavaRunnable bridge:
// Java classes are the C# classes in stubs/Android marked [JavaClass("java.name")], called by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaProxy
    {
        internal readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        static Dictionary<string, Type> _classes;

        readonly Type _type;
        readonly object _instance;   // null for a class

        public AndroidJavaObject(string className, params object[] args)
        {
            _type = FindClass(className);
            object[] a = Unwrap(args);
            ConstructorInfo ctor = _type.GetConstructors().FirstOrDefault(c => Fits(c, a));
            if (ctor == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " for "
                    + a.Length + " argument(s)");
            }
            _instance = Invoke(ctor, null, a);
        }

        internal AndroidJavaObject(Type type, object instance)
        {
            _type = type;
            _instance = instance;
        }

        public void Call(string methodName, params object[] args)
        {
            Call(methodName, args, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Call(methodName, args, false));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Call(methodName, args, true));
        }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            FieldInfo f = _type.GetField(fieldName, flags);
            PropertyInfo p = f == null ? _type.GetProperty(fieldName, flags) : null;
            if (f == null && p == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName
                    + "' in class " + JavaName(_type));
            }
            return Convert<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        public void Dispose()
        {
        }

        object Call(string methodName, object[] args, bool isStatic)
        {
            object[] a = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo m = _type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && Fits(x, a));
            if (m == null || (!isStatic && _instance == null))
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "")
                    + "method with name='" + methodName + "' for " + a.Length + " argument(s) in class " + JavaName(_type));
            }
            return Invoke(m, _instance, a);
        }

        internal static Type FindClass(string className)
        {
            if (_classes == null)
            {
                _classes = typeof(JavaClassAttribute).Assembly.GetTypes()
                    .Where(t => t.GetCustomAttribute<JavaClassAttribute>() != null)
                    .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);
            }
            Type type;
            if (className == null || !_classes.TryGetValue(className, out type))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }

        static string JavaName(Type t)
        {
            return t.GetCustomAttribute<JavaClassAttribute>()?.Name ?? t.Name;
        }

        // Java objects are passed as what they wrap; proxies, runnables and plain values as they are.
        static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(x => x is AndroidJavaObject o ? o._instance : x).ToArray();
        }

        static bool Fits(MethodBase m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static object Invoke(MethodBase m, object target, object[] args)
        {
            try
            {
                return m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
            {
                value = new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
