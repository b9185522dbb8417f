/*
 * A login dialog that finds its child controls by name in Init, fills the account fields from
 * PlayerPreference, and on a button click checks the input lengths, saves the input and calls
 * Login. Two panels share the dialog, and ChangePanel shows one of them by using the enum value as
 * an index into LoginPanelList. ShowDlg(true) always opens on the login panel. ShowConnectingState
 * instead shows the connecting panel with either a first-connect or a reconnect message, unless
 * CustomDefine.IsLoginNow is set, in which case it hides the dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using DorvoTo;
using UnityEngine;
using UnityEngine.Events;


public class DialogLogin : UGUIDialogBase
{
    private UIText TxtConnectState;
    private UIText TextConnecting;
    private UIButton ButtonLogin;
    private UIInputField InputFieldLoginName;
    private UIInputField InputFieldLoginPwd;
    private UIPanel PanelConnecting;
    private UIPanel PanelLogin;
    /// <summary>
    /// Each value is used as an index into LoginPanelList, so its order must match the order of the
    /// Add calls at the end of Init.
    /// </summary>
    private enum EnumLoginPanel
    {
        PanelLogin,
        PanelConnecting
    }
    
    List<UIPanel> LoginPanelList = new List<UIPanel>();
    public override void Init(GameObject obj)
    {
        base.Init(obj);

        TxtConnectState = GetCtrlByName("TxtConnectState") as UIText;
        TextConnecting = GetCtrlByName("TextConnecting") as UIText;
        ButtonLogin = GetCtrlByName("ButtonLogin") as UIButton;
        InputFieldLoginPwd = GetCtrlByName("InputFieldLoginPwd") as UIInputField;
        InputFieldLoginName = GetCtrlByName("InputFieldLoginName") as UIInputField;

        PanelLogin = GetCtrlByName("PanelLogin") as UIPanel;
        PanelConnecting = GetCtrlByName("PanelConnecting") as UIPanel;


        InputFieldLoginName.Text = PlayerPreference.Instance.AccountName;
        InputFieldLoginPwd.Text = PlayerPreference.Instance.AccountPassword;
        
        ButtonLogin.AddOnClickListener(() =>
            { 
                // The name needs at least one character and the password at least six: a password
                // "abc" fails because 3 > 5 is false.
                if (InputFieldLoginName.Text.Length>0&&InputFieldLoginPwd.Text.Length>5)
                {

                    // The preferences are written only once the check passes and before Login
                    // runs, so a rejected input never replaces the saved account.
                    PlayerPreference.Instance.AccountName = InputFieldLoginName.Text;
                    PlayerPreference.Instance.AccountPassword = InputFieldLoginPwd.Text;
                    Login();
                }
                else
                {
                    err("account or password is error, length < 6!(账号或者密码错误，长度必须大于5!)");
                }
            }
        );

      
        // This add order mirrors EnumLoginPanel: PanelLogin is index 0 and PanelConnecting is
        // index 1.
        LoginPanelList.Add(PanelLogin);
        LoginPanelList.Add(PanelConnecting);

      
    }
    

    void ChangePanel(EnumLoginPanel panel)
    {
        for (int i = 0; i < LoginPanelList.Count; i++)
        {
            // Exactly one panel stays active: for PanelConnecting (1), index 1 is shown and index
            // 0 is hidden.
            LoginPanelList[i].gameObject.SetActive(i == (int)panel);
        }
       
    }

    void GameStart()
    {
        DataSubjectManager.Instance.Notify(DataSubjectManager.GetData<DataGame>(), 1);
    }

    public void Login()
    {
        info("connect to server...(连接到服务端...)");
        
        MBSingleton<KBEManager>.Instance.Login();
        
    }

    void Reconnect()
    {
        MBSingleton<HQSceneManager>.Instance.ChangeScene<BattleScene>();
    }
    
    public override void OnChangeScene()
    {
        base.OnChangeScene();
        // The second argument delays destruction by one second.
        GameObject.Destroy(gameObject,1);
    }

    public override void ShowDlg(bool bShow)
    {
        base.ShowDlg(bShow);
        if (bShow)
        {
            ChangePanel(EnumLoginPanel.PanelLogin);
        }
    }

    public void ShowConnectingState(bool bShow)
    {
        // IsLoginNow takes precedence, so the dialog is hidden even when bShow is true.
        if (CustomDefine.IsLoginNow)
        {
            ShowDlg(false);
        }
        else
        {
            // This calls the base ShowDlg, not this class's override, so the login panel is not
            // switched on just before the connecting panel replaces it.
            base.ShowDlg(bShow);
            if (bShow)
            {
                ChangePanel(EnumLoginPanel.PanelConnecting);
                // The text is read before the delayed call clears IsFirstLogin, so calls made five
                // or more seconds later show the reconnect message. Each call schedules another
                // delayed call.
                var str = CustomDefine.IsFirstLogin ? "Connecting..." : "Lost connection to server.\nReconnecting...";
                
                DOVirtual.DelayedCall(5, () =>
                {
                    CustomDefine.IsFirstLogin = false;
                });
                
                TextConnecting.Text = str;
            }
        }
    }
    /// <summary>
    /// err and info both write to the same status text.
    /// </summary>
    public void err(string s)
    {
        TxtConnectState.Text = s;
    }
    public void info(string s)
    {
        TxtConnectState.Text = s;
    }
    

    
}
