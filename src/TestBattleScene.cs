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
        // Opens the battle test dialog as part of this scene.
        var dialog = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattleTest>(true, LoadOptions.BelongToScene | LoadOptions.NotDestory);

        GameObject game = new GameObject();
	}

	override public void OnLeaveScene()
	{
		Debug.Log ("LeaveSceneOk");
	}
}
