using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the player as a person would: a fresh data folder (or a given one), a seed, typed commands;
/// returns all that it printed.
/// </summary>
public static class PlayerRun
{
    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Play(string commands, string dataFolder = null, int seed = 1)
    {
        dataFolder = dataFolder ?? NewDataFolder();
        string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + player + "\" --data \"" + dataFolder + "\" --seed " + seed)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            string errors = process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output + errors);
            return output;
        }
    }
}
