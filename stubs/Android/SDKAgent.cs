// Stand-in for the Java ad SDK class com.magic.lib.SDKAgent (plain: logs each call; only what the game calls).
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("com.magic.lib.SDKAgent")]
    public class SDKAgent
    {
        // Setting: the online parameters the SDK would fetch (getOnlineParam answers "" for a missing key).
        public static Dictionary<string, string> OnlineParams = new Dictionary<string, string>();

        public static void onCreate(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.onCreate", activity); }

        public static void setDebug(bool debug) { Sdk.Log("SDKAgent.setDebug", debug); }

        public static void onPause(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.onPause", activity); }

        public static void onResume(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.onResume", activity); }

        public static void showExit(UnityPlayerActivity activity, AndroidJavaProxy listener)
        {
            Sdk.Log("SDKAgent.showExit", activity, listener);
        }

        public static void showInterstitial(string page) { Sdk.Log("SDKAgent.showInterstitial", page); }

        public static void showInterstitial(UnityPlayerActivity activity, string page, AndroidJavaProxy listener, int delay)
        {
            Sdk.Log("SDKAgent.showInterstitial", activity, page, listener, delay);
        }

        public static void showBanner(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.showBanner", activity); }

        public static void hideBanner(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.hideBanner", activity); }

        public static void showVideo() { Sdk.Log("SDKAgent.showVideo"); }

        public static bool hasVideo()
        {
            Sdk.Log("SDKAgent.hasVideo");
            return false;
        }

        public static string getOnlineParam(string key)
        {
            Sdk.Log("SDKAgent.getOnlineParam", key);
            string value;
            return OnlineParams.TryGetValue(key, out value) ? value : "";
        }

        public static void exit(UnityPlayerActivity activity) { Sdk.Log("SDKAgent.exit", activity); }
    }
}
