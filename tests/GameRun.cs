using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using System;

// Runs the example host as a user would: typed lines in, what the host prints out.
public static class GameRun
{
    public static string Play(string prefsFile, string script, params string[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        info.ArgumentList.Add("--prefs");
        info.ArgumentList.Add(prefsFile);
        foreach (string arg in args)
        {
            info.ArgumentList.Add(arg);
        }
        using (Process host = Process.Start(info))
        {
            host.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            // Unity logs an exception and goes on; a job that throws on the way is broken all the same.
            Xunit.Assert.DoesNotContain("Exception", output);
            return output;
        }
    }

    // The position a `screen` shows for the first object whose name starts with name.
    public static Vector3 Pos(string screen, string name)
    {
        Match m = Regex.Match(screen, "  " + name + @"\S* \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
        Xunit.Assert.True(m.Success, name + " not on screen");
        float[] v = new float[3];
        for (int i = 0; i < 3; i++)
        {
            v[i] = float.Parse(m.Groups[i + 1].Value, CultureInfo.InvariantCulture);
        }
        return new Vector3(v[0], v[1], v[2]);
    }

    public static string NewPrefs(string content = "")
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, content);
        // Gone when the test run ends; a test may read it after its host run.
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(file);
        return file;
    }
}
