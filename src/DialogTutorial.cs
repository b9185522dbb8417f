/*
 * Tutorial overlay. Init finds four named controls and starts with all of them hidden; tutorial
 * steps then show each part at given positions until ResetAll hides them again.
 */
using DorvoTo;
using UnityEngine;

/// <summary>
/// The tutorial overlay: a clickable mask, an arrow, a tip text and the drag hint, each shown by a
/// tutorial step.
/// </summary>
public class DialogTutorial : UGUIDialogBase
{
    private UIButton TutorialMask;
    private UIImage TutorialArrow;
    private UIText TutorialTip;
    private UIImage TutorialDrag;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        TutorialMask = GetCtrlByName("TutorialMask") as UIButton;
        TutorialArrow = GetCtrlByName("TutorialArrow") as UIImage;
        TutorialTip = GetCtrlByName("TutorialTip") as UIText;
        TutorialDrag = GetCtrlByName("TutorialDrag") as UIImage;

        // Clicking the mask is what finishes a mask step: it reports to TutorialManager rather
        // than closing anything here.
        TutorialMask.AddOnClickListener(() => { MBSingleton<TutorialManager>.Instance.OnCompleteClickMask(); });
        // Nothing shows until a step asks for it, since Init hides every part.
        ResetAll();
    }

    public void ResetAll()
    {
        TutorialMask.gameObject.SetActive(false);
        TutorialArrow.gameObject.SetActive(false);
        TutorialTip.gameObject.SetActive(false);
        TutorialDrag.gameObject.SetActive(false);
    }

    public void ShowMask(float x, float y, int width, int height)
    {
        TutorialMask.rectTransform().anchoredPosition = new Vector2(x, y);
        // Width and height go into sizeDelta, and the mask stays shown until ResetAll.
        TutorialMask.rectTransform().sizeDelta = new Vector2(width, height);
        TutorialMask.gameObject.SetActive(true);
    }

    public void ShowArrow(float x, float y, float rotZ)
    {
        TutorialArrow.rectTransform().anchoredPosition = new Vector2(x, y);
        // rotZ is in degrees around the screen axis, so it turns the arrow to point in another
        // direction.
        TutorialArrow.transform.localEulerAngles = new Vector3(0, 0, rotZ);
        TutorialArrow.gameObject.SetActive(true);
    }

    public void ShowTip(string tip, float x, float y)
    {
        TutorialTip.Text = tip;
        TutorialTip.rectTransform().anchoredPosition = new Vector2(x, y);
        TutorialTip.gameObject.SetActive(true);
    }

    public void ShowLeftDrag()
    {
        TutorialDrag.gameObject.SetActive(true);
    }
}
