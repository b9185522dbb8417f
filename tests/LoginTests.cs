using System;
using System.IO;
using System.Linq;
using DorvoTo;
using KBEngine;
using UnityEngine;
using Xunit;

// Tests that run the game in this process share the engine stand-in: they run one at a time.
[CollectionDefinition("InProcessGame", DisableParallelization = true)]
public class InProcessGame
{
}

// Start and login, the login panel, kick and drop.
[Collection("InProcessGame")]
public class LoginTests
{
    const string NoTutorial = "NeedTutorise\ti\t0\n";

    [Fact]
    public void StartShowsConnectingThenTheGuestLogsIntoMainScene()
    {
        string output = GameRun.Play(GameRun.NewPrefs(), "wait 0.03; screen; wait 3; screen");
        string[] screens = output.Split("> screen\n").Skip(1).ToArray();
        Assert.Contains("DialogLogin\n  TextConnecting: Connecting...", screens[0]);
        Assert.Contains("login is successfully", output);
        Assert.Contains("DialogMain", screens[1]);
        Assert.DoesNotContain("DialogLogin", screens[1]);
    }

    [Fact]
    public void KickAndDropGoBackToLoginAndLogInAgain()
    {
        // The kick's message and the closed connection come a frame apart: the login starts a frame later.
        string output = GameRun.Play(GameRun.NewPrefs(NoTutorial), "wait 1; server kick; wait 0.03; wait 0.03; wait 0.03; screen; wait 1; screen; "
            + "wait 6; server drop; wait 0.03; wait 0.03; screen; wait 1; screen");
        string[] screens = output.Split("> screen\n").Skip(1).ToArray();
        Assert.Contains("kicked now", output);
        Assert.Contains("DialogLogin\n  TextConnecting: Connecting...", screens[0]);
        Assert.Contains("DialogMain", screens[1]);
        Assert.Contains("DialogLogin\n  TextConnecting: Lost connection to server.", screens[2]);
        Assert.Contains("Reconnecting...", screens[2]);
        Assert.Contains("DialogMain", screens[3]);
    }

    // The server forgets its accounts between runs and nothing in the game opens the login panel,
    // so a refused saved password and the panel's rules are run here, in process.
    [Fact]
    public void RefusedPasswordIsRetriedAndThePanelSavesAGoodPair()
    {
        PlayerPrefs.FilePath = GameRun.NewPrefs(NoTutorial + "AccountName\ts\tbob\nAccountPassword\ts\tsecret1\n");
        GameServer server = new GameServer("127.0.0.1", 20031);
        new GameObject("GameMain").AddComponent<GameMain>().ServerPort = 20031;
        Player.Step(3);
        Assert.Contains("DialogMain", Player.Screen());

        PlayerPreference.Instance.AccountPassword = "other12";
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        server.Command("drop");
        Player.Step(5);
        Console.SetOut(old);
        Assert.DoesNotContain("login is successfully", log.ToString());
        Assert.True(log.ToString().Split("connect successfully, please wait").Length - 1 >= 3);
        Assert.Contains("DialogLogin\n  TextConnecting: Lost connection to server.", Player.Screen());

        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogLogin>().ShowDlg(true);
        Player.Type("InputFieldLoginPwd", "12345");
        Player.Click("ButtonLogin");
        Assert.Contains("TxtConnectState: account or password is error", Player.Screen());
        Player.Type("InputFieldLoginPwd", "secret1");
        Player.Click("ButtonLogin");
        Assert.Equal("secret1", PlayerPreference.Instance.AccountPassword);
        Player.Step(1);
        Assert.Contains("DialogMain", Player.Screen());
    }
}
