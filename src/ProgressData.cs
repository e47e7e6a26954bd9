using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// The saved game in progress (one slot), loaded from disk the first time it is asked for.
/// </summary>
public class ProgressData
{
    static ProgressData sharedProgressData;

    public GameProgress1010 gameProgress1010;

    internal static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new Int2DArrayConverter() }
    };

    public static ProgressData GetSharedProgressData()
    {
        if (sharedProgressData == null)
        {
            string path = SaveLoadProgress.FilePath();
            if (File.Exists(path))
            {
                sharedProgressData = JsonSerializer.Deserialize<ProgressData>(File.ReadAllText(path), jsonOptions);
            }
            else
            {
                sharedProgressData = new ProgressData();
            }
        }
        return sharedProgressData;
    }

    /// <summary>
    /// The saved game, only when it was played in the current mode.
    /// </summary>
    public static GameProgress1010 GetGameProgress1010()
    {
        GameProgress1010 progress = GetSharedProgressData().gameProgress1010;
        if (progress != null && progress.gameMode == GameController.gameMode)
        {
            return progress;
        }
        return null;
    }

    public static void SaveGameProgress1010(GameProgress1010 progress)
    {
        // A daily game is a one-off against the clock: it is not kept, so it neither comes back
        // (won at once, its ice gone) nor replaces the saved game of another mode.
        if (progress != null && progress.gameMode == GameController.GameMode.DailyMode)
        {
            return;
        }
        GetSharedProgressData().gameProgress1010 = progress;
        SaveLoadProgress.SaveGame();
    }

    /// <summary>
    /// JSON has no two-dimensional arrays: int[,] is written as an array of arrays (first index outer).
    /// </summary>
    class Int2DArrayConverter : JsonConverter<int[,]>
    {
        public override int[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            int[][] jagged = JsonSerializer.Deserialize<int[][]>(ref reader, options);
            int width = jagged.Length;
            int height = width > 0 ? jagged[0].Length : 0;
            int[,] result = new int[width, height];
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    result[i, j] = jagged[i][j];
                }
            }
            return result;
        }

        public override void Write(Utf8JsonWriter writer, int[,] value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            for (int i = 0; i < value.GetLength(0); i++)
            {
                writer.WriteStartArray();
                for (int j = 0; j < value.GetLength(1); j++)
                {
                    writer.WriteNumberValue(value[i, j]);
                }
                writer.WriteEndArray();
            }
            writer.WriteEndArray();
        }
    }
}
