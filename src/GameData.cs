using System.IO;
using System.Text.Json;

/// <summary>
/// The player's lasting data: hats, best scores per mode and settings. One shared copy, loaded
/// from disk the first time it is asked for.
/// </summary>
public class GameData
{
    static GameData sharedGameData;

    public int numMagicHat = 3;
    public int bestScored;
    public int bestScoredRotate;
    public int bestScoredBomb;
    public int bestScoredHard;
    public int bestScoredDoubleCross;
    public bool isAdmobEnable = true;
    public bool isHex;
    public bool isSoundOff;
    public bool isMusicOff;
    public bool isVibrationOff;

    public static GameData GetSharedGamedata()
    {
        if (sharedGameData == null)
        {
            string path = SaveLoad.FilePath();
            if (File.Exists(path))
            {
                sharedGameData = JsonSerializer.Deserialize<GameData>(File.ReadAllText(path), SaveLoad.jsonOptions);
            }
            else
            {
                sharedGameData = new GameData();
            }
        }
        return sharedGameData;
    }
}
