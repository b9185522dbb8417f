/*
 * Drives matches through the host, where typed server lines call client methods, set properties,
 * drop the connection or make entities leave. Texts and positions are then read from the screens
 * that follow. Output is split on "> screen", so s[1] is the first screen. Movement is judged from
 * the difference in an object's position between two screens. The last tests run in this process,
 * on the Messenger and on the KBEManager enter and leave queue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DorvoTo;
using KBEngine;
using UnityEngine;
using Xunit;

// What the server makes happen in a battle, and reconnect, made to happen by typed server lines.
[Collection("InProcessGame")]
public class ServerEventTests
{
    /// <summary>
    /// Saved prefs with NeedTutorise set to 0, used by every host and in-process run in this class.
    /// </summary>
    const string Prefs = "NeedTutorise\ti\t0\n";

    static int Buildings(string screen)
    {
        // Counts lines naming building_<number>_<number> right after the two-space indent; the
        // second number may be negative, and center_building lines do not match.
        return Regex.Matches(screen, @"^  building_\d+_-?\d+ ", RegexOptions.Multiline).Count;
    }

    [Fact]
    public void BattleEventsFromTheServerShowInTheMatch()
    {
        // Kill message, score, rank, wall message, a disable and the robot data are all sent
        // before the first screen, so s[1] must show each of them.
        string[] s = GameRun.Play(GameRun.NewPrefs(Prefs),
            "wait 3; click ButtonJoin; wait 12; server call player showKillerMsg \"Robot 2\" 0 Player 1; server set player Score 77; "
            + "server call player refreshRankInfo 1,3,2,4,5,6; server call player BroadCastProtectWallDestroyMsg; server call player onDisable 7; "
            + "server call player SyncRobotData 2 500 -300 90; wait 0.2; screen; server call player forceRotate 0 90 0; server call player showDestroyMsg Rex; wait 1; screen; wait 1; screen; "
            + "server call player onDirection; wait 1; screen; server call player forceMov -25 0 -16; wait 0.12; screen; wait 2; screen; "
            + "server call player onDisable 1; wait 0.2; screen; server call player onReborn 1; wait 0.3; screen; wait 1; screen; "
            + "wait 10; click PanelResult; click ButtonBack; wait 3; click ButtonJoin; wait 12; server call player onDisable 1; server leave 13; wait 0.2; screen; "
            + "server stopclock; wait 8", "--match", "20").Split("> screen");

        Assert.Contains("TextKiller: Robot 2\n  TextKillVerb: killed\n  TextVictim: Player", s[1]);
        Assert.Contains("TextSelfScore: SCORE:77", s[1]);
        Assert.Contains("GamingRankName: Player\n  GamingRankScore: 77\n  GamingRankName: Robot 2\n", s[1]);
        Assert.Contains("TextWarningTip: Core Building In Danger", s[1]);
        Assert.Contains("loubaoza(Clone) (0.0, 0.0, 0.0)", s[1]);
        Assert.True(GameRun.Pos(s[1], "monster_2_2").x > 4);
        Assert.Contains("IconImg [image]: cylinder_empire_Icon", s[2]);
        Assert.Contains("TextDestroy: Rex", s[2]);
        Assert.Contains("[audio] building_destroyed", s[1]);
        // forceRotate 0 90 0 turns the player toward +x: over the next second it moves more than 2
        // along x and less than 0.1 along z.
        Vector3 turned = GameRun.Pos(s[3], "monster_1_1") - GameRun.Pos(s[2], "monster_1_1");
        Assert.True(turned.x > 2 && Mathf.Abs(turned.z) < 0.1f);
        // After onDirection the next second's move is more than 0.5 along z and less than 1 along
        // x.
        Vector3 random = GameRun.Pos(s[4], "monster_1_1") - GameRun.Pos(s[3], "monster_1_1");
        Assert.True(Mathf.Abs(random.x) < 1 && Mathf.Abs(random.z) > 0.5f);
        // forceMov lifts the player: 0.12 s later it is above y 0, and two seconds later it is
        // back at exactly 0.
        Assert.True(GameRun.Pos(s[5], "monster_1_1").y > 0);
        Assert.Equal(0, GameRun.Pos(s[6], "monster_1_1").y);
        Assert.Contains("effect_chengtu(Clone)", s[6]);
        // After onDisable 1 the player's object is gone, guaishoubaoza(Clone) shows and the
        // countdown reads 10.
        Assert.Contains("guaishoubaoza(Clone)", s[7]);
        Assert.Contains("TextCountDown: 10", s[7]);
        Assert.DoesNotContain("monster_1_1", s[7]);
        Assert.Contains("PlayerNameText: Player", s[8]);
        Vector3 reborn = GameRun.Pos(s[9], "monster_1_1"), camera = GameRun.Pos(s[9], "camera");
        // The reborn player drives on the way it faced before it died.
        Vector3 before = GameRun.Pos(s[4], "monster_1_1") - GameRun.Pos(s[3], "monster_1_1");
        // before is the move from s[3] to s[4] and after the move from s[8] to s[9]; a dot product
        // of their unit vectors above 0.9 keeps them within about 26 degrees.
        Vector3 after = reborn - GameRun.Pos(s[8], "monster_1_1");
        Assert.True(after.magnitude > 1 && Vector3.Dot(before.normalized, after.normalized) > 0.9f);
        // The camera follows the reborn player: their x positions agree to one decimal place.
        Assert.Equal(reborn.x, camera.x, 1);
        Assert.Contains("TextCountDown: 5", s[10]);
        Assert.Contains("IconImg [image]: monster_1", s[10]);
        Assert.Contains("IconImg [image]: monster_2", s[10]);
        // The second match's center building leaves the space.
        Assert.Contains("> server leave 13\nleft", s[9]);
        Assert.DoesNotContain("center_building", s[10]);
        // Only output from stopclock on is searched, so the disconnect error and the new
        // connection have to come during the final 8 s wait.
        string end = s[10].Substring(s[10].IndexOf("> server stopclock"));
        Assert.Contains("[error] disconnect from battle scene", end);
        Assert.Contains("hq=======connect success now", end);
    }

    [Fact]
    public void ReconnectGoesStraightBackIntoTheMatchWithItsMap()
    {
        // The player turns left, and then the screens taken before the drop and 1 s and 4 s after
        // it compare the match the client rebuilt with the one it had.
        string[] s = GameRun.Play(GameRun.NewPrefs(Prefs),
            "wait 3; click ButtonJoin; wait 12; click ButtonLeft; wait 1; screen; server drop; wait 1; screen; wait 3; screen; "
            + "click ButtonRight; wait 1; screen; wait 13; screen", "--match", "20").Split("> screen");

        Assert.Contains("reconnect_success", s[1]);
        Assert.Contains("PlayerNameText: Player", s[2]);
        Assert.Contains("TextTargetTip: DESTROY THE CITYS!", s[2]);
        Assert.DoesNotContain("TextTrueTeam", s[2]);
        // The same count of buildings must be on screen after the drop as before it, so the map is
        // rebuilt in full.
        Assert.Equal(Buildings(s[1]), Buildings(s[2]));
        Assert.Contains("center_building_7", s[3]);
        Assert.Contains("car_1_6", s[3]);
        // It re-entered facing -x, as it left: a right turn from there heads along +z (x only held at the -28 bound).
        Vector3 turned = GameRun.Pos(s[4], "monster_1_1") - GameRun.Pos(s[3], "monster_1_1");
        Assert.True(turned.z > 1.5f && turned.x < 1f);
        // The left dialog's watchdog does not throw the client out again: the match ends with its result.
        Assert.Contains("TextGameOver: CAR TEAM WIN", s[5]);
        Assert.DoesNotContain("disconnect from battle scene", string.Join("", s));
    }

    // In process: the team tip panel's 3 s tip loop ends when the game begins (the panel is hidden then).
    [Fact]
    public void TipLoopStopsWhenTheGameBegins()
    {
        // A fresh app: no login done yet (another in-process test may have logged in).
        CustomDefine.IsLoginNow = false;
        PlayerPrefs.FilePath = GameRun.NewPrefs(Prefs);
        GameServer server = new GameServer("127.0.0.1", 20033);
        new GameObject("GameMain").AddComponent<GameMain>().ServerPort = 20033;
        // Three seconds are allowed for the login, then ten after the join for the match to start
        // and the battle dialog to show its tip.
        Player.Step(3);
        Player.Click("ButtonJoin");
        Player.Step(10);
        UIText tip = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattle>().TextDescriptionTip;
        // The tip is read once, then again four seconds later; that is past the 3 s loop, so the
        // text would differ if the loop still ran.
        string shown = tip.Text;
        Player.Step(4);
        string later = tip.Text;
        // The next in-process test finds no match going on and logs in anew.
        server.Command("stopclock");
        MBSingleton<HQSceneManager>.Instance.ChangeScene<MainScene>();
        Player.Step(1);
        CustomDefine.IsLoginNow = false;
        // The assert comes after the cleanup, so even if it fails the shared game is already back
        // in the main scene.
        Assert.Equal(shown, later);
    }

    [Fact]
    public void MessengerRejectsOtherSignaturesAndForgetsRemovedListeners()
    {
        // A new Messenger rather than the shared instance, so no other test's listeners are
        // counted.
        Messenger m = new Messenger();
        int got = 0;
        Messenger.Callback<int> add = v => got += v;
        m.AddEventListener("e", add);
        // Once e has an int listener, adding a string listener, removing a callback that takes no
        // argument and broadcasting a string all throw.
        Assert.Throws<ListenerException>(() => m.AddEventListener<string>("e", x => { }));
        Assert.Throws<ListenerException>(() => m.RemoveEventListener("e", () => { }));
        Assert.Throws<BroadcastException>(() => m.BroadCastEventMsg("e", "x"));
        m.BroadCastEventMsg("e", 2);
        Assert.Equal(2, got);
        m.RemoveEventListener("e", add);
        // With its only listener removed, e takes a broadcast of any type, and then a listener of
        // another type, without throwing.
        m.BroadCastEventMsg("e", "nobody listens now");
        m.AddEventListener<string>("e", x => { });
    }

    [Fact]
    public void EnterLeaveQueueDropsRepeatedEntersAndLeavesUndoneByAnEnter()
    {
        List<string> seen = new List<string>();
        Messenger.Callback<Entity> onEnter = e => seen.Add("enter " + e.id);
        Messenger.Callback<Entity> onLeave = e => seen.Add("leave " + e.id);
        // The enter and leave listeners go on the shared Messenger.Instance, since that is where
        // the KBEManager queue delivers its events.
        Messenger.Instance.AddEventListener("onEnterWorld", onEnter);
        Messenger.Instance.AddEventListener("onLeaveWorld", onLeave);
        KBEManager kbe = MBSingleton<KBEManager>.Instance;
        Entity a = new Entity { id = 901 }, b = new Entity { id = 902 };

        kbe.BeginUpdateEntities();
        kbe.onLeaveWorld(a);
        kbe.onEnterWorld(a);
        kbe.onEnterWorld(b);
        kbe.onEnterWorld(a);
        kbe.onLeaveWorld(b);
        // The calls made after BeginUpdateEntities are queued, and the 0.15 s step lets a tick
        // deliver them: a's leave and its repeated enter drop out, leaving a single enter, while b
        // keeps both.
        Player.Step(0.15f);
        kbe.StopUpdateEntities();
        Messenger.Instance.RemoveEventListener("onEnterWorld", onEnter);
        Messenger.Instance.RemoveEventListener("onLeaveWorld", onLeave);

        // a left and came back within the tick: it stays in the world; b came and left: enter, then leave.
        Assert.Equal(new[] { "enter 901", "enter 902", "leave 902" }, seen);
    }
}
