/*
 * Runs the login scene. On entry it subscribes to the login and connection events and starts
 * logging in through KBEManager. DetectForConnect then calls Login again every two seconds while
 * CustomDefine.IsLoginNow is false. A login success sets the flag, which ends the retry loop, and
 * switches to MainScene. A login failure or a lost connection clears the flag. Leaving the scene
 * removes the listeners and hides the login dialog.
 */
using UnityEngine;
using DorvoTo;

using DG.Tweening;

public class LoginScene : BaseScene {


    public override EnumSceneType SceneType
    {
        get { return EnumSceneType.LOGIN; }
    }

    public override void OnEnterScene()
    {
        NormalSingleton<Messenger>.Instance.AddEventListener("onLoginSuccessfully", onLoginSuccessfully);
        NormalSingleton<Messenger>.Instance.AddEventListener("onLoginFailed",OnLoginFailed);
        NormalSingleton<Messenger>.Instance.AddEventListener<bool>("onConnectionState", onConnectionState);
        MBSingleton<KBEManager>.Instance.Login();
        DetectForConnect();
    }
    
    /// <summary>
    /// 尝试连接
    /// </summary>
    void DetectForConnect()
    {
        // The first call runs right after the Login in OnEnterScene, so a second Login goes out at
        // once when no success has arrived yet.
        if (!CustomDefine.IsLoginNow)
        {
            MBSingleton<KBEManager>.Instance.Login();
            DOVirtual.DelayedCall(2, DetectForConnect);
        }
    }

    public override void OnLeaveScene()
    {
        NormalSingleton<Messenger>.Instance.RemoveEventListener("onLoginSuccessfully", onLoginSuccessfully);
        NormalSingleton<Messenger>.Instance.RemoveEventListener("onLoginFailed",OnLoginFailed);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<bool>("onConnectionState", onConnectionState);

        DorvoTo.MBSingleton<DorvoTo.UGUIDialogManager>.Instance.GetInstance<DialogLogin>().ShowDlg(false);
    }

    private void onLoginSuccessfully()
    {
        CustomDefine.IsLoginNow = true;
        DorvoTo.MBSingleton<DorvoTo.HQSceneManager>.Instance.ChangeScene<MainScene>();
    }

    private void OnLoginFailed()
    {
        CustomDefine.IsLoginNow = false;
    }

    void onConnectionState(bool loginSuccess)
    {
        if (loginSuccess)
        {
            Debug.Log("hq=======connect success now");
        }
        else
        {
            CustomDefine.IsLoginNow = false;
        }
    }
}
