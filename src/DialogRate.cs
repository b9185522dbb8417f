/*
 * Drives a rating dialog: Init finds panels and buttons by name and wires their clicks, and
 * ShowPanel opens the dialog on the first or second rating panel, depending on the rate state from
 * MagicSDKUtil. A star or the Rate button leads to DetectFirstBonous, which shows the bonus panel
 * on the first rating and the thanks panel after that. Closing through ShowDlg(false) also runs
 * the action stored by InitNextLogic. Init must run before ShowPanel, since both use the list and
 * buttons it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvoTo;
using UnityEngine.UI;
using System;

public class DialogRate : UGUIDialogBase
{
    public UIPanel PanelRate_1; 
    public UIPanel PanelRate_2;

    public UIPanel PanelBonous;
    public UIPanel PanelThanks;

    public UIButton ButtonThanks;
    public UIButton ButtonBonousClose;
    public UIButton ButtonRate;
    public UIButton ButtonIdea;
    public UIButton ButtonOK;

    private Action _nextAction;
    private List<UIButton> _starBtnList = new List<UIButton>();
    /// <summary>
    /// Holds the four panels in enum order, so ChangePanel can use an EnumDialogRate value as the
    /// index.
    /// </summary>
    private List<UIPanel> PanelRateList = new List<UIPanel>();
    private enum EnumDialogRate
    {
        PanelRate_1,
        PanelRate_2,
        PanelBonous,
        PanelThanks
    }
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        PanelRate_1 = GetCtrlByName("PanelRate_1") as UIPanel;
        PanelRate_2 = GetCtrlByName("PanelRate_2") as UIPanel;

        PanelBonous = GetCtrlByName("PanelBonous") as UIPanel;
        PanelThanks = GetCtrlByName("PanelThanks") as UIPanel;

        ButtonThanks = GetCtrlByName("ButtonThanks") as UIButton;
        ButtonBonousClose = GetCtrlByName("ButtonBonousClose") as UIButton;
        ButtonRate = GetCtrlByName("ButtonRate") as UIButton;
        ButtonIdea = GetCtrlByName("ButtonIdea") as UIButton;
        ButtonOK = GetCtrlByName("ButtonOK") as UIButton;

        PanelRateList.Add(PanelRate_1);
        PanelRateList.Add(PanelRate_2);
        PanelRateList.Add(PanelBonous);
        PanelRateList.Add(PanelThanks);

        ButtonThanks.AddOnClickListener(() =>
        {
            ShowDlg(false);
        });
        ButtonBonousClose.AddOnClickListener(() =>
        {
            ShowDlg(false);
        });

        ButtonRate.AddOnClickListener(() =>
        {
            MagicSDKUtil.RateUs(); 

            DetectFirstBonous();
        });
        ButtonThanks.AddOnClickListener(() =>
        {
            ShowDlg(false);
        });
        ButtonOK.AddOnClickListener(() =>
        {
            ShowDlg(false);
        });
        ButtonIdea.AddOnClickListener(SendEmail.SendEmailToUS);

        // Clicking the first rating panel itself closes the dialog.
        EventTriggerListener.Get(PanelRate_1.gameObject).onClick = delegate(GameObject o) { ShowDlg(false); };
        for (int i = 0; i < 5; i++)
        {
            // Copy of the loop counter, so each star's handler keeps its own index instead of the
            // final value 5.
            int tmpIndex = i;
            UIButton tmpBtn = GetCtrlByName("Star" + tmpIndex) as UIButton;
            _starBtnList.Add(tmpBtn);
            tmpBtn.AddOnClickListener(() =>
            {
                OnClickStarBtn(tmpIndex);
            });
        }
    }

    public void ShowPanel(bool isInGame)
    {
        ShowDlg(true);
        // The state is fetched again on every show and saved; 1 and 2 pick a panel, and any other
        // value only logs an error and leaves the previous panel active.
        PlayerPreference.Instance.Rate_State = MagicSDKUtil.GetCurrentRateState();
        switch (PlayerPreference.Instance.Rate_State)
        {
            case 1:
                ChangePanel(EnumDialogRate.PanelRate_1);
                break;
            case 2:      
                ChangePanel(EnumDialogRate.PanelRate_2);
                break;
            default:
                Debug.LogError("传入的Rate_State有误" + PlayerPreference.Instance.Rate_State);
                break;
        }
        // Moving the dialog to the end of its siblings makes it draw above them.
        this.transform.SetAsLastSibling();
    }

    void ChangePanel(EnumDialogRate panel)
    {
        for (int i = 0; i < PanelRateList.Count; i++)
        {
            // Example: PanelBonous casts to 2, so only PanelRateList[2] stays active and the other
            // three are hidden.
            PanelRateList[i].gameObject.SetActive((int)panel == i);
        }
    }

    public void InitNextLogic(Action nextAction)
    {
       
        // Overwrites any earlier action without running it.
        _nextAction = nextAction;
    }

    // The caller's next logic runs once, when the dialog is closed.
    public override void ShowDlg(bool bShow)
    {
        base.ShowDlg(bShow);
        if (!bShow && _nextAction != null)
        {
            // The field is cleared before the call, so a close triggered from inside nextAction,
            // or any later close, does not run it again.
            Action nextAction = _nextAction;
            _nextAction = null;
            nextAction();
        }
    }

    private void OnClickStarBtn(int curIndex)
    {
        // Indices are zero-based, so clicking the third star (index 2) disables stars 0 to 2; all
        // five are re-enabled after handling.
        for (int i = 0; i <= curIndex && i < _starBtnList.Count; i++)
        {
            _starBtnList[i].Interactable = false;
        }
         
        if (curIndex == 3 || curIndex == 4)//大于等于4星
        {
             
            MagicSDKUtil.RateUs();
            MagicSingleton<MagicSdk>.Instance.onEvent("upper_4_rate");
        }
        else
        {
           
            MagicSingleton<MagicSdk>.Instance.onEvent("lower_4_rate");
        }


        DetectFirstBonous();

        for (int i = 0; i < _starBtnList.Count; i++)
        {
            _starBtnList[i].Interactable = true;
        }
    }

    private void DetectFirstBonous()
    {
        // The flag is cleared once the bonus panel is shown, so every later rating gets the thanks
        // panel.
        if (PlayerPreference.Instance.IsFirstRateBonous)
        {
            ChangePanel(EnumDialogRate.PanelBonous);
            PlayerPreference.Instance.IsFirstRateBonous = false;
            CustomDefine.SelfAvatar.finishRating();
        }
        else
        {
            ChangePanel(EnumDialogRate.PanelThanks);
        }
    }
}
