using DG.Tweening;
using DorvoTo;
using UnityEngine;

/// <summary>
/// A short message with a close button. It hides itself after a couple of seconds.
/// </summary>
public class DialogTip : UGUIDialogBase
{
    private const float ShowTime = 2f;

    private UIText TextTip;
    private UIButton ButtonTipClose;
    private Tween _hideTween;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        TextTip = GetCtrlByName("TextTip") as UIText;
        ButtonTipClose = GetCtrlByName("ButtonTipClose") as UIButton;
        ButtonTipClose.AddOnClickListener(() => { ShowDlg(false); });
    }

    public void ShowError(string msg)
    {
        Show(msg, Color.red);
    }

    public void ShowInfo(string msg)
    {
        Show(msg, Color.white);
    }

    private void Show(string msg, Color color)
    {
        TextTip.Text = msg;
        TextTip.text.color = color;
        ShowDlg(true);
        // A new message restarts the hide timer.
        _hideTween.Kill();
        _hideTween = DOVirtual.DelayedCall(ShowTime, () =>
        {
            if (this != null)
            {
                ShowDlg(false);
            }
        });
    }

    void OnDestroy()
    {
        _hideTween.Kill();
    }
}
