/*
 * Plays whole matches through GameRun.Play with a command script and a prefs file, then checks the
 * printed output. Run starts the host with a match number, Screens builds repeated
 * wait-then-screen steps, and ScreensOf cuts the output into the screen dumps so a test can index
 * them in order. Every script begins with Join, and the car tests first finish a monster match
 * through SecondMatch. Positions are read back with GameRun.Pos and checked within margins set by
 * the script's timing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// A match played through the host as a user would.
public class BattleTests
{
    /// <summary>
    /// Waits 3 s, types the name Bob and joins a match.
    /// </summary>
    const string Join = "wait 3; type InputFieldPlayerName Bob; click ButtonJoin";
    // The first match over (monster, lost), back home, then the second match of the account (car).
    static string SecondMatch(int match)
    {
        // The wait is the match number plus 13 s, the same margin the result test uses (15 gives
        // 28). With match 50 it waits 63 s before leaving the result panel and joining again.
        return Join + "; wait " + (match + 13) + "; click PanelResult; click ButtonBack; wait 2; click ButtonJoin";
    }

    static string Run(string script, int match, string prefs = null)
    {
        // Without prefs, a new prefs file is made holding only the NeedTutorise entry. The match
        // number goes to the host after --match.
        return GameRun.Play(prefs ?? GameRun.NewPrefs("NeedTutorise\ti\t0\n"), script, "--match", match.ToString());
    }

    static string Screens(int count, float step)
    {
        // Repeats one wait-then-screen step count times. For example, Screens(2, 1) gives "wait 1;
        // screen; wait 1; screen". The invariant culture keeps 0.5 written with a dot in any
        // locale.
        return string.Join("; ", Enumerable.Repeat("wait " + step.ToString(CultureInfo.InvariantCulture) + "; screen", count));
    }

    static List<string> ScreensOf(string output)
    {
        // Each dump follows a "> screen" echo and runs up to the next echoed line starting with ">
        // ". The text before the first echo is dropped, so index 0 is the first screen.
        return output.Split("> screen\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToList();
    }

    [Fact]
    public void EnteringShowsMapTeamTipCountdownThenThePlayerMovesFollowed()
    {
        // Screen 0 comes at 4.5 s, screen 1 after skipping a tip, screens 2 and 3 a second apart,
        // and the last one 4 s later.
        List<string> s = ScreensOf(Run(Join + "; wait 4.5; screen; click ButtonNextTip; screen; " + Screens(2, 1) + "; wait 4; screen", 30));
        string entered = s[0];
        Assert.Contains("TextCountDownTips: 3", entered);
        Assert.Contains("TextTrueTeam: Monster  Team", entered);
        Assert.Contains("ImgTip [image]: tip_monster_1", entered);
        Assert.Contains("PlayerNameText: Bob", entered);
        Assert.Contains("TextDescriptionTip: Destroy the whole city", s[1]);
        Assert.Contains("TextCountDownTips: 2", s[2]);
        Assert.Contains("TextCountDownTips: 1", s[3]);
        // Every map building is there, each with its own id.
        List<string> buildings = Regex.Matches(entered, @"  (building_\d+_-?\d+) ").Select(m => m.Groups[1].Value).ToList();
        // The pattern takes world lines such as "  building_3_-12 (", so screen text is not
        // counted. Distinct makes two buildings with the same id fail the count of 20.
        Assert.Equal(20, buildings.Distinct().Count());
        // Assert.Equal uses Vector3.Equals, which compares components exactly rather than with the
        // tolerance of ==.
        Assert.Equal(new UnityEngine.Vector3(-20, 0, -18), GameRun.Pos(entered, "monster_1_"));
        string later = s.Last();
        Assert.Contains("GamingRankName: Bob", later);
        UnityEngine.Vector3 player = GameRun.Pos(later, "monster_1_"), cam = GameRun.Pos(later, "camera");
        Assert.True(player.z > -14, "the player did not move");
        // The camera must sit at the player's x and 10 units toward -z, within 0.2 of combined
        // error. For example, a player at z -12 needs the camera at z -22.
        Assert.True(System.Math.Abs(cam.x - player.x) + System.Math.Abs(cam.z + 10 - player.z) < 0.2f, "the camera does not follow");
    }

    [Fact]
    public void TurnStaysInBoundsAndBoostCoolsDown()
    {
        // After the boost click, screens are taken at 0.2, 1.2, 3.2 and 4.2 s. Then one comes 1 s
        // after turning left, and two more 4 s and 5.5 s after that.
        string output = Run(Join + "; wait 9; click ButtonAccelerate; wait 0.2; screen; wait 1; screen; wait 2; screen; wait 1; screen; "
                            + "click ButtonLeft; wait 1; screen; wait 4; screen; wait 5.5; screen", 40);
        List<string> s = ScreensOf(output);
        Assert.Contains("[audio] monster_accelerate", output);
        Assert.Contains("chixu [image]: chixu", s[0]);
        // Boosted for the model's 3 s (2.5 + 1.5 units/s), then the old speed.
        Assert.InRange(GameRun.Pos(s[1], "monster_1_").z - GameRun.Pos(s[0], "monster_1_").z, 3.8f, 4.2f);
        // This second runs from 3.2 s to 4.2 s, past the 3 s boost, so the player covers about the
        // base 2.5 units.
        Assert.InRange(GameRun.Pos(s[3], "monster_1_").z - GameRun.Pos(s[2], "monster_1_").z, 2.3f, 2.7f);
        // At 3.2 s the boost button is still disabled and the cool-down text shows.
        Assert.Contains("ButtonAccelerate [button] (disabled)", s[2]);
        Assert.Contains("TextCool: 10", s[2]);
        UnityEngine.Vector3 turned = GameRun.Pos(s[4], "monster_1_"), bound = GameRun.Pos(s[5], "monster_1_");
        Assert.True(turned.x < -20.5f && turned.z > -14, "did not turn to -x");
        // Four seconds later z is unchanged and x sits between -29 and -28, so the player was held
        // at the -x bound rather than passing it.
        Assert.Equal(turned.z, bound.z);
        Assert.InRange(bound.x, -29f, -28f);
        // The trailing newline rules out " (disabled)". At 14.7 s after the boost, the button is
        // usable again and the cool-down text is gone.
        Assert.Contains("ButtonAccelerate [button]\n", s[6]);
        Assert.DoesNotContain("TextCool", s[6]);
    }

    [Fact]
    public void DrivingIntoBuildingsSmashesThemAndRaisesWarnings()
    {
        // The car drives north, west, south and east through ten buildings.
        string route = "wait 11.75; click ButtonLeft; wait 13.2; click ButtonLeft; wait 8.1; click ButtonLeft; " + Screens(14, 1);
        // The route gives 14 screens (indices 0 to 13), and the server call is followed by 8 more
        // (14 to 21).
        string output = Run(SecondMatch(50) + "; " + route + "; server call player BuildingDestroyByServer 1 3 80; " + Screens(8, 1), 50);
        List<string> s = ScreensOf(output);
        string first = s[0];
        Assert.Contains("baoza(Clone)", first);
        Assert.Contains("fragments_", first);
        // The 40% warning may show on any screen, so all dumps are searched joined together.
        Assert.Contains("TextWarningTip: City Damage Reached 40%", string.Join("", s));
        Assert.Contains(s, x => x.Contains("TextWarningTip: Stop Destroying Buildings!"));
        // s[13] is the last screen of the route, taken before the server call.
        string done = s[13];
        Assert.Contains("SliderDestroyProgress [slider]: 0.5\n", done);
        Assert.Contains("TxtDmgProgress: 50%", done);
        // The score must be at least 10: a digit from 1 to 9 followed by at least one more digit.
        Assert.Matches(@"GamingRankName: Bob\n  GamingRankScore: [1-9]\d+\n", done);
        // Counting from the last "click ButtonJoin" echo leaves out the first match, so exactly
        // ten explosions are expected, one per building on the route.
        Assert.Equal(10, Regex.Matches(output.Substring(output.LastIndexOf("click ButtonJoin")), @"\[audio\] building_explode").Count);
        // The 60% and 80% warnings are looked for on every screen, including those after the
        // server call.
        foreach (string p in new[] { "60", "80" })
            Assert.Contains(s, x => x.Contains("TextWarningTip: City Damage Reached " + p + "%"));
        Assert.Contains(s, x => x.Contains("TxtDmgProgress: 80%"));
    }

    [Fact]
    public void ResultRanksGrowthPanelAndBackToMain()
    {
        // The prefs path is kept so the file can be read after the run.
        string prefs = GameRun.NewPrefs("NeedTutorise\ti\t0\n");
        // The screens show, in order: the lost monster match at 28 s, its ranks, the main dialog,
        // the won car match, the growth panel, and the main dialog again.
        string output = Run(Join + "; wait 28; screen; click PanelResult; screen; click ButtonBack; wait 2; screen; click ButtonJoin; wait 28; screen; "
                            + "click PanelResult; click ButtonToGrowthPanel; wait 1; screen; click ButtonGameOverToMain; wait 1; screen", 15, prefs);
        List<string> s = ScreensOf(output);
        Assert.Contains("TextLose: DEFEAT", s[0]);
        Assert.Contains("TextGameOver: CAR TEAM WIN", s[0]);
        Assert.Contains("ImgCarWin3 [image]: car_1", s[0]);
        Assert.Matches(@"TextMonsterTeam: MONSTER TEAM\n  ResultRankName: Bob\n  ResultRankScore: \d+\n  ResultRankName: Robot 1", s[1]);
        // Eight lines of ResultRank text must follow the car team heading.
        Assert.Matches(@"TextCarTeam: CAR TEAM\n(  ResultRank\w+: [^\n]+\n){8}", s[1]);
        Assert.Contains("DialogMain", s[2]);
        Assert.Contains("TextWin: VICTORY", s[3]);
        Assert.Contains("TextPlayerName: Bob", s[4]);
        Assert.Contains("ImageCarModel [image]: car_1", s[4]);
        // The added gold must read "+5" followed by a digit, such as +52.
        Assert.Matches(@"TextAddGold: \+5\d", s[4]);
        Assert.Contains("ButtonJoin [button]", s[5]);
        // The run must leave a PlayTimeTrack entry of 1 in the prefs file.
        Assert.Contains("PlayTimeTrack\ti\t1", File.ReadAllText(prefs));
    }

    [Fact]
    public void EverySoundPlayedIsInTheAudioTable()
    {
        // A boost, two server onDisable calls and a forced move of object 1, then 12 s more, must
        // between them play every listed sound. Each sound is matched with its newline so that a
        // longer name does not count.
        string output = Run(Join + "; wait 9; click ButtonAccelerate; server call player onDisable 2; server call player onDisable 3; "
                            + "server call 1 forceMov -20 0 0; wait 12", 15);
        foreach (string sound in new[] { "building_explode", "monster_accelerate", "monster_die", "car_explode", "monster_hit", "lose" })
            Assert.Contains("[audio] " + sound + "\n", output);
        // No line tagged [error] may appear anywhere in the run.
        Assert.DoesNotContain("[error]", output);
    }

    [Fact]
    public void TheCenterBuildingsHudShowsItsHpBars()
    {
        // Screens are taken at 10 s, then 0.2 s after the server sets object 7's Hp to 1, and
        // again after it sets it to 2.
        List<string> s = ScreensOf(Run(Join + "; wait 10; screen; server set 7 Hp 1; wait 0.2; screen; server set 7 Hp 2; wait 0.2; screen", 30));
        // Only the center building has HP in the table (3); the map buildings' HUDs show none.
        Assert.Matches(@"Hud\n(  [^\n]*\n)*  ImgLife0 \[image x3\]: life\n", s[0]);
        // The pattern above lets other control lines sit between Hud and the bars. Three like life
        // images collapse into one x3 line, and no HUD may show a row of ten.
        Assert.DoesNotContain("[image x10]", s[0]);
        // The server's HP changes reach the bars.
        Assert.Contains("  ImgLife0 [image]: life\n", s[1]);
        // One bar prints without a count and two print as x2, because the dump only adds a count
        // above one.
        Assert.Contains("  ImgLife0 [image x2]: life\n", s[2]);
    }
}
