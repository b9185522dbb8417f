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

    public class AndroidJavaProxy
    {
        /// <summary>
        /// Only the interface name is kept here; Unity's proxy also routes calls made on the Java
        /// interface to its Invoke method, which this stub does not have.
        /// </summary>
        internal readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }
    }

    public class AndroidJavaObject
    {
        static Dictionary<string, Type> _classes;

        readonly Type _type;
        readonly object _instance;   // null for a class

        public AndroidJavaObject(string className, params object[] args)
        {
            _type = FindClass(className);
            object[] a = Unwrap(args);
            _instance = Invoke(_type.GetConstructors().First(c => Fits(c, a)), null, a);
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
            return Convert<T>(_type.GetField(fieldName).GetValue(null));
        }

        object Call(string methodName, object[] args, bool isStatic)
        {
            object[] a = Unwrap(args);
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            return Invoke(_type.GetMethods(flags).First(x => x.Name == methodName && Fits(x, a)), _instance, a);
        }

        internal static Type FindClass(string className)
        {
            if (_classes == null)
            {
                _classes = typeof(JavaClassAttribute).Assembly.GetTypes()
                    .Where(t => t.GetCustomAttribute<JavaClassAttribute>() != null)
                    .ToDictionary(t => t.GetCustomAttribute<JavaClassAttribute>().Name);
            }
            // An unknown class name throws KeyNotFoundException here, where Unity throws
            // AndroidJavaException.
            return _classes[className];
        }

        // Java objects are passed as what they wrap; proxies, runnables and plain values as they are.
        static object[] Unwrap(object[] args)
        {
            return args.Select(x => x is AndroidJavaObject o ? o._instance : x).ToArray();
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
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
            {
                // A null result throws NullReferenceException here, where Unity returns null for a
                // null Java object.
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
