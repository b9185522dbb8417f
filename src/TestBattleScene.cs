/*
 * A test scene: on entry it opens the DialogBattleTest dialog with scene-bound, not-destroyed load
 * options and creates an empty GameObject, and it logs when left.
 */
using UnityEngine;
using DorvoTo;

public class TestBattleScene : BaseScene
{
	override public EnumSceneType SceneType
    {
        get
        {
            return EnumSceneType.TEST_BATTLE_SCENE;
        }
    }

    override public void OnEnterScene()
	{
        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattleTest>(true, LoadOptions.BelongToScene | LoadOptions.NotDestory);

        new GameObject();
	}

	override public void OnLeaveScene()
	{
		Debug.Log ("LeaveSceneOk");
	}
}
