// Stand-in helper for the Android side: names the Java class a stand-in class plays, and logs SDK calls.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Android
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;

        public JavaClassAttribute(string name)
        {
            Name = name;
        }
    }

    internal static class Sdk
    {
        // One line per call: "[sdk] SDKAgent.showInterstitial(activity, home, null, 0)".
        public static void Log(string call, params object[] args)
        {
            Debug.Log("[sdk] " + call + "(" + string.Join(", ", args.Select(Show)) + ")");
        }

        static string Show(object a)
        {
            if (a == null)
            {
                return "null";
            }
            if (a is bool b)
            {
                return b ? "true" : "false";
            }
            if (a is AndroidJavaProxy p)
            {
                return p.javaInterfaceName.Substring(p.javaInterfaceName.LastIndexOf('.') + 1);
            }
            return Convert.ToString(a, CultureInfo.InvariantCulture);
        }
    }
}
