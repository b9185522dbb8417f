using UnityEngine;

public class MagicSdk : MagicSingleton<MagicSdk>
{
    AndroidJavaObject activity;
    AndroidJavaClass sdkClass;
    AndroidJavaClass umengClass;
    private bool _enableSendReconnSuccessMsg = true;
    private bool _enableSendDisconnectFromGameMsg = true;

    AndroidJavaClass umengEventClass;//umeng event class

    void Awake()
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            sdkClass = new AndroidJavaClass("com.magic.lib.SDKAgent");
            umengClass = new AndroidJavaClass("com.umeng.analytics.game.UMGameAgent");

            umengEventClass = new AndroidJavaClass("com.umeng.analytics.MobclickAgent");
        }
#endif
    }

    private void SafeCall(string method, params object[] args)
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            sdkClass.CallStatic(method, args);
        }
#endif
    }

    private T SafeCall<T>(string method, params object[] args)
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            return sdkClass.CallStatic<T>(method, args);
        }
#endif
        return default(T);
    }

    public void Init()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_Init));
        }
#endif
    }
    private void _Init()
    {
#if UNITY_ANDROID
        SafeCall("onCreate", activity);
        SafeCall("setDebug", true);
#endif
    }

    public void OnPause()
    {
#if UNITY_ANDROID
        Debug.Log("XXX OnPause");
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_OnPause));
        }
#endif
    }
    private void _OnPause()
    {
#if UNITY_ANDROID
        SafeCall("onPause", activity);
#endif
    }

    public void OnResume()
    {
#if UNITY_ANDROID
        Debug.Log("XXX OnResume");
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_OnResume));
        }
#endif
    }
    private void _OnResume()
    {
#if UNITY_ANDROID
        SafeCall("onResume", activity);
#endif
    }

    public void ShowExit()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowExit));
        }
#endif
    }
    private void _ShowExit()
    {
#if UNITY_ANDROID
        SafeCall("showExit", activity, new ExitListener());
#endif
    }

    public void ShowInterstitial()
    {
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowInterstitial));
        }
    }
    private void _ShowInterstitial()
    {
#if UNITY_ANDROID
        SafeCall("showInterstitial", "main");
        onEvent("game_quit_AD");
#endif
    }

    /**
     * like BeginShowInterstitial();
     */
    public void BeginShowInterstitial()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_BeginShowInterstitial));
        }
#endif
    }
    private void _BeginShowInterstitial()
    {
#if UNITY_ANDROID
        SafeCall("showInterstitial", activity, "home", null, 0);
#endif
    }
    public void ShowBanner()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowBanner));
        }
#endif
    }
    private void _ShowBanner()
    {
#if UNITY_ANDROID
        SafeCall("showBanner", activity);
#endif
    }

    public void HideBanner()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_HideBanner));
        }
#endif
    }
    private void _HideBanner()
    {
#if UNITY_ANDROID
        SafeCall("hideBanner", activity);
#endif
    }

    public void ShowVideo()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_ShowVideo));
        }
#endif
    }
    private void _ShowVideo()
    {
#if UNITY_ANDROID
        SafeCall("showVideo");
#endif
    }

    public bool HasVideo()
    {
        bool hasV = false;
        if (activity != null)
        {
            hasV = SafeCall<bool>("hasVideo");
        }
        else
        {
            hasV = false;
        }

        return hasV;
    }

    public string GetOnlineParam(string key)
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            return SafeCall<string>("getOnlineParam", key);
        }
#endif
        return string.Empty;
    }

    public void Exit()
    {
#if UNITY_ANDROID
        if (activity != null)
        {
            activity.Call("runOnUiThread", new AndroidJavaRunnable(_Exit));
        }
#endif
    }
    private void _Exit()
    {
#if UNITY_ANDROID
        SafeCall("exit", activity);
#endif
    }

    public void AdjustEvent(string eventName)
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject adjustEvent = new AndroidJavaObject("com.adjust.sdk.AdjustEvent", eventName);
            AndroidJavaClass adjustClass = new AndroidJavaClass("com.adjust.sdk.Adjust");
            adjustClass.CallStatic("trackEvent", adjustEvent);
        }
#endif
    }

    public bool IsDevAdOn()
    {
        return false;
    }
    public void DevAdClick()
    {

    }

    private void UmengSafeCall(string method, params object[] args)
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            umengClass.CallStatic(method, args);
        }
#endif
    }

    private T UmengSafeCall<T>(string method, params object[] args)
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            return umengClass.CallStatic<T>(method, args);
        }
#endif
        return default(T);
    }
    /// <summary>
    /// displays．开始关卡
    /// </summary>
    /// <param name="EventId"></param>
    public void startLevel(string EventId)
    {
        Debug.Log("startLevel" + EventId);
        UmengSafeCall("startLevel", EventId);
    }
    /// <summary>
    /// 完成关卡
    /// </summary>
    /// <param name="EventId"></param>
    public void finishLevel(string EventId)
    {
        Debug.Log("finishLevel" + EventId);
        UmengSafeCall("finishLevel", EventId);
    }
    /// <summary>
    /// 失败关卡
    /// </summary>
    /// <param name="EventId"></param>
    public void failLevel(string EventId)
    {
        Debug.Log("failLevel" + EventId);
        UmengSafeCall("failLevel", EventId);
    }
    public void UmengEventSafeCall(string method, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            umengEventClass.CallStatic(method, args);
        }
    }
    /**
     * like onEvent(EventID, "param");
     */
    public void onEvent(string eventId, string param)
    {
        Debug.Log("onEvent : " + eventId + "  |  " + param);
        if (umengEventClass != null && activity != null)
        {
            UmengSafeCall("onEvent", activity, eventId, param);
        }
    }
    public void onEvent(string eventId)
    {
        Debug.Log("onEvent : " + eventId + "   umengEventClass    " + umengEventClass + "   activity   " + activity);
        if (umengEventClass != null && activity != null)
        {
            UmengSafeCall("onEvent", activity, eventId);
        }
    }

    public void SendReconnectSuccessInfo()
    {
        if (this._enableSendReconnSuccessMsg)
        {
            this._enableSendReconnSuccessMsg = false;
            this.onEvent("reconnect_success");
        }
    }
    public void SendDisconnectFromGameMsg()
    {
        if (this._enableSendDisconnectFromGameMsg)
        {
            this._enableSendDisconnectFromGameMsg = false;
            this.onEvent("reconnect_try");
        }
    }

}
