using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Writes the shared ProgressData as JSON to progress.json in Application.persistentDataPath.
/// </summary>
public class SaveLoadProgress
{
    internal static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, "progress.json");
    }

    public static void SaveGame()
    {
        File.WriteAllText(FilePath(), JsonSerializer.Serialize(ProgressData.GetSharedProgressData(), ProgressData.jsonOptions));
    }
}
