using DorvoTo;

/// <summary>
/// The test battle scene's dialog; nothing beyond the base is called on it.
/// </summary>
public class DialogBattleTest : UGUIDialogBase
{
}
