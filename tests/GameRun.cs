using System.Diagnostics;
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

    public static string NewPrefs(string content = "")
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, content);
        return file;
    }
}
