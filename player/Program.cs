using System;
using System.IO;

/// <summary>
/// Starts the game as Unity's player would, then reads commands, one a line, from its input:
/// tap NAME [INDEX], drag SLOT COL ROW, drag SLOT hat, wait SECONDS, key escape, popup ACTION,
/// pause, resume, show, quit. Options: --data FOLDER (saved data, default ./data), --seed N,
/// --no-ad (the ad network has no rewarded ad loaded).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataFolder = "data";
        int seed = 1;
        bool noAd = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") dataFolder = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--no-ad") noAd = true;
        }
        Directory.CreateDirectory(dataFolder);
        Host host = new Host(Path.GetFullPath(dataFolder), seed, noAd);
        Console.Write(host.Show());
        string line;
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(host.Command(line));
        }
        host.Quit();
    }
}
