// The example host: it does the Unity player's part for the game. It starts the server stand-in at the
// configured address, puts the start class on the first scene's object, steps frames and turns typed lines
// into input. Usage: Host [--ip IP] [--port N] [--prefs FILE] [--online TEXT] [--match SECONDS]
using System;
using KBEngine;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string ip = "127.0.0.1";
        int port = 20013;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--ip": ip = args[i + 1]; break;
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--prefs": PlayerPrefs.FilePath = args[i + 1]; break;
                case "--online": Android.SDKAgent.OnlineParams["in_app_opts"] = args[i + 1]; break;
                case "--match": GameServer.MatchSeconds = int.Parse(args[i + 1]); break;
            }
        }

        GameServer server = new GameServer(ip, port);
        GameMain main = new GameObject("GameMain").AddComponent<GameMain>();
        main.ServerIp = ip;
        main.ServerPort = port;
        Player.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            bool done = true;
            switch (words[0])
            {
                case "click": done = Player.Click(words[1]); break;
                case "type": done = Player.Type(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                case "drag": done = Player.Drag(words[1], float.Parse(words[2])); break;
                case "key": Player.Key(); break;
                case "pause": Player.Pause(true); break;
                case "resume": Player.Pause(false); break;
                case "wait": Player.Step(float.Parse(words[1])); continue;
                case "screen": Console.Write(Player.Screen()); continue;
                case "server": Console.WriteLine(server.Command(line.Substring(6).Trim())); continue;
                case "quit": Player.Quit(); return;
                default: Console.WriteLine("unknown command: " + words[0]); continue;
            }
            if (!done)
            {
                Console.WriteLine("nothing named " + words[1] + " to use");
            }
            Player.Frame();
        }
        Player.Quit();
    }
}
