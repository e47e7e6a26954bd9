using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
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

    public static string Play(string commands, string dataFolder = null, int seed = 1, string options = "")
    {
        dataFolder = dataFolder ?? NewDataFolder();
        string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + player + "\" --data \"" + dataFolder + "\" --seed " + seed + " " + options)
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
    // A data folder holding a saved game: cell(x, y) is the saved value (0 empty, 1 a tile of colour
    // group 0, 1 + 100 * n a tile with a bomb of n); the tray blocks are "###;#/#" (rows split by
    // '/'), block i of colour i; mode 0 Rotate, 1 Classic, 2 Bomb, 4 DoubleCross; gamedata.json if given.
    public static string SavedGame(Func<int, int, int> cell, string blocks, int mode = 1, int points = 0, int bombGenerateCount = 0, string gameData = null)
    {
        string folder = NewDataFolder();
        string board = string.Join(",", Enumerable.Range(0, 10).Select(x =>
            "[" + string.Join(",", Enumerable.Range(0, 10).Select(y => cell(x, y))) + "]"));
        string tray = string.Join(",", blocks.Split(';').Select((b, n) =>
        {
            string[] rows = b.Split('/');
            return "{\"matrix\":[" + string.Join(",", Enumerable.Range(0, rows[0].Length).Select(i =>
                "[" + string.Join(",", rows.Select(r => r[i] == '#' ? 1 : 0)) + "]")) + "],\"blockColor\":" + n + "}";
        }));
        File.WriteAllText(Path.Combine(folder, "progress.json"), "{\"gameProgress1010\":{\"matrix\":[" + board + "],\"bombGenerateCount\":"
            + bombGenerateCount + ",\"blockList\":[" + tray + "],\"pointsScored\":" + points + ",\"gameMode\":" + mode + "}}");
        if (gameData != null) File.WriteAllText(Path.Combine(folder, "gamedata.json"), gameData);
        return folder;
    }

    // [0]: the start screen and what came before the script's first show; then one per show.
    public static string[] Shows(string output) => ("\n" + output).Split("\n== ").Skip(1).ToArray();

    // PlayerPrefs in the stand-in's file format: "i"/"s", base64 key, value (strings base64 too).
    public static string Prefs(params object[] keysAndValues)
    {
        Func<string, string> b64 = s => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            object v = keysAndValues[i + 1];
            sb.Append(v is int ? "i\t" + b64((string)keysAndValues[i]) + "\t" + v : "s\t" + b64((string)keysAndValues[i]) + "\t" + b64((string)v)).Append('\n');
        }
        return sb.ToString();
    }
}
