/*
 * Plays each tutorial script through GameRun from a fresh prefs file and checks the captured text
 * output. The scripts nest: Shop replays all of Monster, and Car replays all of Shop, so screen
 * indices carry on across tutorials. Monster takes screens 1–4, Shop adds 5–7 and Car adds 8–12.
 */
using System.IO;
using Xunit;

// A new player's four tutorials, played from a fresh start as a user would.
public class TutorialTests
{
    private const string Welcome = "wait 3; screen; key; wait 2; screen";
    private const string Monster = "wait 3; key; wait 2; click ButtonJoin; wait 2; key; wait 7; screen; wait 2; screen; "
        + "click ButtonLeft; click TutorialMask; wait 9; click ButtonRight; click TutorialMask; wait 11; screen; key; wait 18; screen";
    private const string Shop = Monster + "; click ButtonGameOverToMain; wait 3; screen; click ButtonCar; click TutorialMask; wait 1; screen; "
        + "drag ImgSliderShop -300; wait 1; screen; key; wait 2; click ButtonShopToHome; wait 1";
    /// <summary>
    /// The server clock is stopped and game time set to 0 just before turning, so screens 11 and 12
    /// come from a match that has reached its time-over.
    /// </summary>
    private const string Car = Shop + "; click ButtonJoin; wait 2; key; wait 6; key; wait 4; click ButtonLeft; click TutorialMask; "
        + "wait 3; click ButtonLeft; click TutorialMask; wait 4; screen; wait 9; screen; click ButtonGameOverToMain; wait 2; click ButtonJoin; wait 8; screen; "
        + "wait 4; server stopclock; server call player setGameTime 0; wait 0.1; click ButtonLeft; wait 1; screen; wait 1; screen";

    /// <summary>
    /// Each piece after index 0 is the output following one "screen" command, up to the next one.
    /// For example, two screens give three pieces: [0] before the first screen, [1] between the
    /// screens and [2] after the second.
    /// </summary>
    private static string[] Screens(string output)
    {
        return output.Split("> screen");
    }

    [Fact]
    public void WelcomeShowsInTheMainMenuAndPointsAtJoin()
    {
        string[] screens = Screens(GameRun.Play(GameRun.NewPrefs(), Welcome));
        Assert.Contains("TutorialTip: Welcome! Monsters and cars fight for the city. Tap to continue", screens[1]);
        Assert.Contains("ButtonJoin [button]", screens[1]);
        Assert.Contains("TutorialMask [button]", screens[2]);
        Assert.Contains("TutorialTip: Tap JOIN to start your training", screens[2]);
    }

    [Fact]
    public void MonsterSmashesTheCityBreaksTheWallAndGetsTheReward()
    {
        // The raw output is kept because audio events are counted across the whole run, not per
        // screen.
        string output = GameRun.Play(GameRun.NewPrefs(), Monster);
        string[] screens = Screens(output);
        // The mask pauses the world: the monster stands still while it is shown.
        Assert.Contains("TutorialTip: Tap LEFT to turn left", screens[1]);
        Assert.Contains("monster_1_5 (-33.9, 0.0, -8.3)", screens[1]);
        Assert.Contains("monster_1_5 (-33.9, 0.0, -8.3)", screens[2]);
        // Five buildings down: full progress, the outer wall fell, the center piece still stands.
        Assert.Contains("TxtDmgProgress: 100%", screens[3]);
        Assert.Contains("Ram it until it breaks! Tap to continue", screens[3]);
        Assert.DoesNotContain("wall_", screens[3]);
        Assert.Contains("center_building_-999", screens[3]);
        Assert.DoesNotContain("center_building_-999", screens[4]);
        // Five buildings and the one standing wall piece explode; the fallen piece takes no more hits.
        Assert.Equal(6, output.Split("[audio] building_explode").Length - 1);
        Assert.Contains("TextAddGold: +30", screens[4]);
        Assert.Contains("ButtonGameOverToMain [button]", screens[4]);
    }

    [Fact]
    public void ShopAsksForADragToTheNextModel()
    {
        string[] screens = Screens(GameRun.Play(GameRun.NewPrefs(), Shop));
        Assert.Contains("TextGold: 530", screens[5]);
        Assert.Contains("TutorialTip: Tap CAR to open the garage", screens[5]);
        Assert.Contains("TutorialTip: Drag left to see the next car", screens[6]);
        Assert.Contains("TextTutorialDrag: << DRAG", screens[6]);
        Assert.Contains("TextModelName: Sports Car", screens[7]);
        Assert.Contains("Earn gold in battles to buy new cars and monsters. Tap to continue", screens[7]);
    }

    [Fact]
    public void CarHuntsTheMonsterThenJoiningMatchesForReal()
    {
        // The prefs path is kept so the file can be read after the run and its saved tutorial flag
        // checked.
        string prefs = GameRun.NewPrefs();
        string[] screens = Screens(GameRun.Play(prefs, Car));
        Assert.Contains("TutorialTip: Monster down! Great driving!", screens[8]);
        Assert.Contains("TextStopIt: STOP IT!", screens[8]);
        Assert.Contains("TextAddGold: +30", screens[9]);
        // The prefs file holds tab-separated name, type and value, so this checks that
        // NeedTutorise was saved as integer 0.
        Assert.Contains("NeedTutorise\ti\t0", File.ReadAllText(prefs));
        Assert.Contains("TextTrueTeam: Monster  Team", screens[10]);
        Assert.DoesNotContain("DialogTutorial", screens[10]);
        // The time-over of a real match reaches no tutorial manager left behind: the player still turns.
        UnityEngine.Vector3 moved = GameRun.Pos(screens[12], "monster_1_1") - GameRun.Pos(screens[11], "monster_1_1");
        Assert.True(moved.x < -1.5f && System.Math.Abs(moved.z) < 0.5f);
    }
}
