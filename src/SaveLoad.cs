using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Writes the shared GameData as JSON to gamedata.json in Application.persistentDataPath.
/// </summary>
public class SaveLoad
{
    internal static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

    internal static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, "gamedata.json");
    }

    public static void SaveGame()
    {
        File.WriteAllText(FilePath(), JsonSerializer.Serialize(GameData.GetSharedGamedata(), jsonOptions));
    }
}
