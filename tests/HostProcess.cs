using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the host as a user would: a child process in its own working folder, fed commands.
/// </summary>
public class HostProcess
{
    public readonly string folder = Directory.CreateTempSubdirectory("game").FullName;

    /// <summary>
    /// A folder whose saved preferences are these "key value" pairs.
    /// </summary>
    public HostProcess(params string[] prefs)
    {
        Save(prefs);
    }

    public void Save(params string[] prefs)
    {
        File.AppendAllLines(Path.Combine(folder, "PlayerPrefs.txt"), prefs.Select(p => p.Replace(' ', '\t')));
    }

    /// <summary>
    /// Plays one launch; gives what it printed, and each show's block in turn.
    /// </summary>
    public string[] Play(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8
        };
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output.Split("panels: ");
    }

    public string Pref(string key)
    {
        return File.ReadAllLines(Path.Combine(folder, "PlayerPrefs.txt")).Select(l => l.Split('\t')).Single(p => p[0] == key)[1];
    }

    /// <summary>
    /// The number after a name in a show block, such as "speed 90.0" or "NewDistanceText: 12".
    /// </summary>
    public static float Number(string block, string name)
    {
        Match match = Regex.Match(block, name + ":? (-?[0-9.]+)");
        Assert.True(match.Success, name + " in " + block);
        return float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
    }
}
