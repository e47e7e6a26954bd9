using System;
using System.IO;

/// <summary>
/// Starts the game as Unity's player would, then reads commands, one a line, from its input:
/// tap NAME [INDEX], drag SLOT COL ROW, drag SLOT hat, wait SECONDS, key escape, popup ACTION,
/// pause, resume, show, quit. Options: --data FOLDER (saved data, default ./data), --seed N.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataFolder = "data";
        int seed = 1;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") dataFolder = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        Directory.CreateDirectory(dataFolder);
        Host host = new Host(Path.GetFullPath(dataFolder), seed);
        Console.Write(host.Show());
        string line;
        while (!host.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(host.Command(line));
        }
        host.Quit();
    }
}
