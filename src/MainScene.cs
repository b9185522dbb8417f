/*
 * Sets up the main menu on entry: it moves the camera to its menu view, builds the player model
 * through ShopManager and shows the main dialog.
 */
using DorvoTo;
public class MainScene : BaseScene {

    public override EnumSceneType SceneType
    {
        get { return EnumSceneType.MAIN; }
    }


    public override void OnEnterScene()
    {
        MBSingleton<MainCameraFollow>.Instance.SetCameraToMainMenu();
        MBSingleton<ShopManager>.Instance.InitPlayerModel();
        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogMain>().ShowDlg(true);
    }

    public override void OnLeaveScene()
    {

    }
}
