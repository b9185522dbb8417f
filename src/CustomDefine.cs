/*
 * Static fields shared between scenes: the local avatar and its control, login, reconnect and
 * tutorial flags, owned models and score, and fixed game colours.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide state shared between scenes, and the game's colours.
/// </summary>
public static class CustomDefine
{
    /// <summary>
    /// Set by Avatar.__init__ only for the local player's entity.
    /// </summary>
    public static Avatar SelfAvatar;
    // The avatar the server re-entered into a running match; BattleScene takes it on enter.
    public static Avatar ReEnterAvatar;
    public static PlayerControl SelfPlayerControl;

    public static bool IsLoginNow;
    public static bool IsFirstLogin = true;
    /// <summary>
    /// Set by Avatar.onReconnect before its event fires.
    /// </summary>
    public static bool NeedReconnect;

    public static bool IsInTutorial;
    public static bool Com_Tutorial_Welcome;
    public static bool Com_Tutorial_Monster;
    public static bool Com_Tutorial_Shop;
    public static bool Com_Tutorial_Car;
    public static TutorialManager.TutorialEntityType CurTutorialEntityType;

    /// <summary>
    /// One mutable list shared by every reader.
    /// </summary>
    public static List<int> OwnedPlayerModelIdList = new List<int>();
    public static int SelfGameScore;

    public static readonly Color Car_Blue = new Color(0.2f, 0.6f, 1f, 1f);
    public static readonly Color Monster_Red = new Color(1f, 0.25f, 0.2f, 1f);
    public static readonly Color Hurt_Red = new Color(1f, 0.3f, 0.3f, 1f);
    public static readonly Color Game_Gray = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static readonly Color Game_Green = new Color(0.3f, 0.8f, 0.3f, 1f);
    public static readonly Color Game_White = Color.white;
    public static readonly Color Game_Yellow = new Color(1f, 0.85f, 0.2f, 1f);
}
