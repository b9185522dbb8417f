/*
 * A settings dialog whose close button hides it.
 */
using DorvoTo;
using UnityEngine;

public class DialogSetting : UGUIDialogBase
{
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        (GetCtrlByName("ButtonSettingClose") as UIButton).AddOnClickListener(() => { ShowDlg(false); });
    }
}
