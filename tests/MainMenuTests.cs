using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The main menu and its shop, driven through the host as a user would.
public class MainMenuTests
{
    const string NoTutorial = "NeedTutorise\ti\t0\n";

    // The output of each `screen` line, in order.
    static string[] Screens(string prefs, string script, params string[] args)
    {
        string[] parts = GameRun.Play(prefs, script, args).Split("> screen");
        return parts[1..];
    }

    [Fact]
    public void JoinChecksTheNameMatchesAndEntersBattle()
    {
        // The chosen monster (the first match is on the monster team) is not owned yet.
        string prefs = GameRun.NewPrefs(NoTutorial + "PlayerName\ts\tAnn\nPlayerMonsterModelId\ti\t30002\n");
        string[] s = Screens(prefs, "wait 3; screen; type InputFieldPlayerName; click ButtonJoin; screen; "
            + "type InputFieldPlayerName ABCDEFGHIJKLMNOPQRST; click ButtonJoin; screen; click ButtonCancelMatch; wait 6; screen; "
            + "click ButtonJoin; wait 2.9; screen; wait 1; screen; wait 1; screen; wait 1; screen; "
            + "click ButtonCancelMatch; click ButtonMonster; drag ImgSliderShop 200; click ButtonSelect; click ButtonShopToHome; "
            + "click ButtonJoin; wait 5.5; screen", "--match", "20");
        Assert.Contains("TextGold: 500", s[0]);
        Assert.Contains("InputFieldPlayerName [input]: Ann", s[0]);
        Assert.Contains("TextTip: playername is error", s[1]);
        Assert.Contains("TxtMatching: MATCHING...", s[2]);
        // Cancelled: back on the join panel with the name cut to 15 letters, and no match was asked for.
        Assert.Contains("InputFieldPlayerName [input]: ABCDEFGHIJKLMNO\n", s[3]);
        Assert.DoesNotContain("Match Fail", s[3]);
        Assert.Contains("PlayerName\ts\tABCDEFGHIJKLMNO", File.ReadAllText(prefs));
        // reqMatch goes 3 to 5 s after the click; the server refuses the model not owned.
        Assert.DoesNotContain("Match Fail", s[4]);
        Assert.Contains("TextTip: Match Fail! Select Unlocked Player!", s[5] + s[6] + s[7]);
        Assert.Contains("DialogBattle", s[8]);
        Assert.DoesNotContain("DialogMain", s[8]);
    }

    [Fact]
    public void ShopBrowsesModelsWithTheShopCamera()
    {
        string[] s = Screens(GameRun.NewPrefs(NoTutorial), "wait 3; click ButtonCar; wait 0.5; screen; "
            + "drag ImgSliderShop -200; wait 0.1; screen; drag ImgSliderShop -200; wait 0.1; screen; drag ImgSliderShop 200; wait 0.1; screen; "
            + "click ButtonShopToHome; wait 0.5; screen; click ButtonMonster; wait 0.5; screen");
        Assert.Contains("camera (235.0, 8.0, 14.5) rot (10, 90, 0)", s[0]);
        Assert.Contains("TextModelName: Police Car", s[0]);
        Assert.Contains("ImgHealth [image x3]: health", s[0]);
        Assert.Contains("TextModelName: Sports Car", s[1]);
        Assert.Contains("TextModelPrice: 300", s[1]);
        // The row moves so that the model shown stands at the row's base point.
        Assert.Contains("car_2 (255.0, 0.2, 14.5)", s[1]);
        Assert.Contains("TextModelName: Tank", s[2]);
        Assert.Contains("ImgHealth [image x4]: health", s[2]);
        Assert.Contains("TextModelName: Sports Car", s[3]);
        Assert.Contains("ButtonJoin [button]", s[4]);
        Assert.Contains("camera (190.0, 6.0, -12.0) rot (10, 0, 0)", s[4]);
        Assert.Contains("camera (110.0, 8.0, 14.5) rot (10, 90, 0)", s[5]);
        Assert.Contains("TextModelName: Dino", s[5]);
    }

    [Fact]
    public void SelectingAnOwnedModelStoresIt()
    {
        string prefs = GameRun.NewPrefs(NoTutorial);
        string[] s = Screens(prefs, "wait 3; click ButtonCar; drag ImgSliderShop -200; click ButtonBuy; wait 0.1; screen; "
            + "click ButtonSelect; wait 0.1; screen");
        Assert.Contains("TextButtonSelect: SELECT\n", s[0]);
        Assert.Contains("ButtonSelect [button] (disabled)", s[1]);
        Assert.Contains("TextButtonSelect: SELECTED", s[1]);
        // The menu spot now shows the selected car.
        Assert.Contains("car_2 (182.0, 0.0, 10.0)", s[1]);
        Assert.Contains("PlayerCarModelId\ti\t20002", File.ReadAllText(prefs));
    }

    [Fact]
    public void BuyingFollowsGoldAndPrice()
    {
        string output = GameRun.Play(GameRun.NewPrefs(NoTutorial), "wait 3; click ButtonCar; drag ImgSliderShop -200; screen; "
            + "click ButtonBuy; wait 0.1; screen; click ButtonBuy; drag ImgSliderShop -200; screen; "
            + "wait 2.5; click ButtonShopToHome; click ButtonMonster; drag ImgSliderShop -200; click ButtonBuy; wait 0.1; screen; "
            + "server set player Gold 900; wait 0.1; drag ImgSliderShop 0; screen");
        string[] s = output.Split("> screen")[1..];
        Assert.Contains("ButtonBuy [button]\n", s[0]);
        Assert.Contains("TextModelPrice: 300", s[0]);
        Assert.Contains("TextTip: Buy Success", s[1]);
        Assert.Contains("TextGold: 200", s[1]);
        // Owned now: no buy button any more.
        Assert.Contains("nothing named ButtonBuy to use", output);
        Assert.Contains("TextModelPrice: Rate us to get", s[2]);
        Assert.Contains("ButtonBuy [button] (disabled)", s[2]);
        // Too dear: the button is off and a click does nothing.
        Assert.Contains("TextModelPrice: 800", s[3]);
        Assert.Contains("ButtonBuy [button] (disabled)", s[3]);
        Assert.DoesNotContain("DialogTip", s[3]);
        Assert.Contains("TextGold: 900", s[4]);
        Assert.Contains("ButtonBuy [button]\n", s[4]);
        Assert.Single(Regex.Matches(output, "UMGameAgent.onEvent\\(activity, buy_"));
    }

    [Fact]
    public void SettingButtonOpensTheSettingDialog()
    {
        string[] s = Screens(GameRun.NewPrefs(NoTutorial), "wait 3; click ButtonSetting; wait 0.1; screen; click ButtonSettingClose; wait 0.1; screen");
        Assert.Contains("DialogSetting\n  TextSettingTitle: SETTINGS", s[0]);
        Assert.DoesNotContain("DialogSetting", s[1]);
    }
}
