/*
 * Starts the tutorial through TutorialManager on entry. It also keeps a pause flag that its two
 * private methods switch on and off.
 */
using DorvoTo;
using UnityEngine;
public class TutorialScene : BaseScene
{
    private bool bIsGamePause;

    public override EnumSceneType SceneType
    {
        get { return EnumSceneType.TUTORIAL; }
    }

    public override void OnEnterScene()
    {
        MBSingleton<TutorialManager>.Instance.BeginTutorise();
    }

    public override void OnLeaveScene()
    {
    }

    void onGamePause()
    {
        bIsGamePause = true;
    }

    void onGameResume()
    {
        bIsGamePause = false;
    }

}
