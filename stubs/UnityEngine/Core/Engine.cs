// Stand-in for Unity's UnityEngine.Time, Debug, Application, SystemInfo and WWW (plain, only what the game calls).
using System;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static float unscaledTime;
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>Writes one line per message to stdout.</summary>
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            Console.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write("log", message); }
        public static void LogWarning(object message) { Write("warn", message); }
        public static void LogError(object message) { Write("error", message); }

        /// <summary>Type, message and the frame it was thrown in, on one line.</summary>
        public static void LogException(Exception exception)
        {
            var frame = (exception.StackTrace ?? "").Trim().Split('\n')[0].Trim();
            Write("error", exception.GetType().FullName + ": " + exception.Message + (frame.Length > 0 ? " | " + frame : ""));
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0.0"; } }

        /// <summary>
        /// Only logs the URL here; Unity opens it with the device's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These three are fixed strings here; Unity reads them from the device.
        /// </summary>
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
    }

    public class WWW
    {
        /// <summary>UTF-8 bytes; letters, digits and -_. kept, space as '+', others %XX.</summary>
        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                char c = (char)b;
                if (c == ' ')
                {
                    sb.Append('+');
                }
                else if (c < 128 && (char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.'))
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }
    }
}
