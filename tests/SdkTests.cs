/*
 * Checks the SDK calls, the rate board, the banner rule and the test battle scene. Some tests run
 * the host from a typed script, passing online parameters with --online and a match time with
 * --match. The others call game code in this process; they first point PlayerPrefs at a fresh
 * temporary file, so no earlier test's saved values carry over. The collection attribute keeps
 * them from running alongside the other tests that share the in-process engine.
 */
using System;
using System.IO;
using DorvoTo;
using UnityEngine;
using Xunit;

// The rate dialog, the SDK, the test battle scene.
[Collection("InProcessGame")]
public class SdkTests
{
    // Joins (first match: monster team), lets the server report a monster win, and opens the growth panel.
    const string WinToGrowth = "wait 2; click ButtonJoin; wait 8; server stopclock; "
        + "server call player onGameOver 1 50 1,2 3,4,5,6; server call player notifyGameOver 1; wait 3; "
        + "click PanelResult; wait 1; click ButtonToGrowthPanel; wait 1";

    [Fact]
    public void SdkInitPauseResumeEventsAndInterstitialEverySecondPlay()
    {
        // PlayTimeTrack starts at 1; with ad_interstitial=2 from --online, the test expects this
        // start to show the home interstitial.
        string prefs = GameRun.NewPrefs("NeedTutorise\ti\t0\nPlayTimeTrack\ti\t1\n");
        string output = GameRun.Play(prefs, "wait 1; pause; resume; click ButtonCar; wait 1; drag ImgSliderShop -300; "
            + "wait 2; click ButtonBuy; wait 1; click ButtonTipClose; click ButtonShopToHome; " + WinToGrowth,
            "--match", "10", "--online", "{ad_interstitial=2}");
        Assert.Contains("[sdk] SDKAgent.onCreate(activity)", output);
        Assert.Contains("[sdk] SDKAgent.showInterstitial(activity, home, null, 0)", output);
        // The pause line must be followed at once by the game's own log line and then the SDK
        // pause call, so the three are matched as one string.
        Assert.Contains("> pause\n[log] XXX OnPause\n[log] [sdk] SDKAgent.onPause(activity)", output);
        Assert.Contains("[sdk] SDKAgent.onResume(activity)", output);
        Assert.Contains("[sdk] UMGameAgent.onEvent(activity, buy_car, 20002)", output);
        Assert.Contains("[sdk] UMGameAgent.onEvent(activity, win_monster)", output);
        // Only output from the growth-panel click on is searched, so the main interstitial has to
        // come from that click.
        Assert.Contains("[sdk] SDKAgent.showInterstitial(main)", output.Substring(output.IndexOf("> click ButtonToGrowthPanel")));
    }

    [Fact]
    public void FirstWinOpensRateBoardFeedbackMailAndFirstRatingBonus()
    {
        string prefs = GameRun.NewPrefs("NeedTutorise\ti\t0\n");
        // The online parameters set both rate_pop and rate_pop_type to 1; with them the first win
        // brings up the rate board.
        string output = GameRun.Play(prefs, WinToGrowth + "; screen; click ButtonIdea; click ButtonRate; wait 1; screen; "
            + "click ButtonBonousClose; wait 1; screen", "--match", "10", "--online", "{rate_pop=1}{rate_pop_type=1}");
        // Index 0 holds everything before the first screen, so screens[1] is the first screen.
        string[] screens = output.Split("> screen");
        Assert.Contains("TextRate1Title: Enjoying the game? Rate us!", screens[1]);
        Assert.Contains("[log] OpenURL: mailto:support@studio.example?subject=Smash.io%20%28", output);
        Assert.Contains("&body=Please%20write%20down%20your%20idea", output);
        Assert.Contains("[log] OpenURL: https://play.google.com/store/apps/details?id=", output);
        // The first rating adds 100 to the starting 500 gold, which gives 600.
        Assert.Contains("TextBonous: Thanks for rating! +100 gold", screens[2]);
        Assert.Contains("TextGold: 600", screens[2]);
        Assert.DoesNotContain("DialogRate", screens[3]);
    }

    // Nothing in the game calls DialogRate.InitNextLogic: a caller's next step runs once the board is closed.
    [Fact]
    public void RateBoardRunsTheCallersNextLogicWhenClosed()
    {
        PlayerPrefs.FilePath = GameRun.NewPrefs();
        // The online options go straight into the SDK's table under in_app_opts, in the same
        // braced form the host runs pass with --online.
        Android.SDKAgent.OnlineParams["in_app_opts"] = "{rate_pop_type=1}";
        DialogRate rate = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogRate>();
        int runs = 0;
        rate.InitNextLogic(() => runs++);
        rate.ShowPanel(true);
        // Player.Click must report success, and the callback given to InitNextLogic must have run
        // exactly once when the panel is closed.
        Assert.True(Player.Click("PanelRate_1"));
        Assert.Equal(1, runs);
    }

    // Nothing in the game changes to TestBattleScene; a caller reaches it through the scene manager.
    [Fact]
    public void EnteringTestBattleSceneOpensItsDialog()
    {
        PlayerPrefs.FilePath = GameRun.NewPrefs("NeedTutorise\ti\t0\n");
        new GameObject("GameMain").AddComponent<GameMain>().ServerPort = 20099;
        // One step lets GameMain start before the scene manager is asked to change scenes; the
        // next step lets the new scene show its dialog.
        Player.Step(1);
        MBSingleton<HQSceneManager>.Instance.ChangeScene<TestBattleScene>();
        Player.Step(1);
        Assert.Contains("DialogBattleTest\n  TextBattleTestTitle: BATTLE TEST", Player.Screen());
    }

    // MagicSDKUtil.ShowBanner is called by nothing in the game: its ad_banner rule, called directly.
    [Fact]
    public void BannerFollowsAdBanner()
    {
        PlayerPrefs.FilePath = GameRun.NewPrefs();
        // Each call sets the online options and the first-rate-bonus flag, captures console output
        // around ShowBanner, and reports which banner call was logged.
        Func<string, bool, string> banner = (online, bonus) =>
        {
            Android.SDKAgent.OnlineParams["in_app_opts"] = online;
            PlayerPreference.Instance.IsFirstRateBonous = bonus;
            TextWriter old = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            MagicSDKUtil.ShowBanner();
            Console.SetOut(old);
            string s = log.ToString();
            // hideBanner is checked first, so output holding both calls counts as hide.
            return s.Contains("SDKAgent.hideBanner") ? "hide" : s.Contains("SDKAgent.showBanner") ? "show" : "none";
        };
        // Taken together: ad_banner 0 hides, 1 and 7 show, 2 shows only with IsFirstRateBonous
        // set, and with no ad_banner key no banner call is made.
        Assert.Equal("hide", banner("{ad_banner=0}", true));
        Assert.Equal("show", banner("{ad_banner=1}", false));
        Assert.Equal("show", banner("{ad_banner=2}", true));
        Assert.Equal("none", banner("{ad_banner=2}", false));
        Assert.Equal("show", banner("{ad_banner=7}", false));
        Assert.Equal("none", banner("{rate_pop=1}", true));
    }
}
