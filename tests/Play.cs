// Test helper: starts the game as the start does and feeds it typed lines, keeping what it prints.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game per test, in this process (Boot, Do) or as the built start in its own process (Run).
/// </summary>
static class Play
{
    static StringWriter log;

    /// <summary>
    /// Data folder of the game that Boot started.
    /// </summary>
    public static string Folder;

    /// <summary>
    /// Starts the game on a new data folder with the scripts' process-wide state as a new process
    /// has it: no stored user data, analytics counters or play flag from an earlier test.
    /// </summary>
    public static void Boot()
    {
        Folder = NewFolder();
        log = new StringWriter();
        Console.SetOut(log);
        Launcher.Boot(Folder);
        UserData.DeleteAll();
        FlurryHelper.Init();
        typeof(GameController).GetProperty("Play").GetSetMethod(true).Invoke(null, new object[] { false });
        Launcher.Boot(Folder);
        FlurryAgent.Instance.Events.Clear();
    }

    /// <summary>
    /// Runs the lines and returns what they printed.
    /// </summary>
    public static string Do(params string[] lines)
    {
        int start = log.GetStringBuilder().Length;
        foreach (string line in lines)
            Launcher.Line(line);
        return log.GetStringBuilder().ToString(start, log.GetStringBuilder().Length - start);
    }

    /// <summary>
    /// Runs the built start over folder with the lines on its standard input; returns its output.
    /// </summary>
    public static string Run(string folder, params string[] lines)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + host + "\" \"" + folder + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(string.Join("\n", lines) + "\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "shooter-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }
}
