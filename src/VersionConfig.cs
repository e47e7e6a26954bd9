/// <summary>
/// Build settings of this version of the game.
/// </summary>
public class VersionConfig
{
    public static bool USING_COLOR_BACKGROUND = false;
    // Smallest board width; the leaderboard key arrays are indexed by width - DELTA_SIZE.
    public static int DELTA_SIZE = 10;
    // Number format for scores, set at start by GlobalServices.
    public static string FORMAT_NUMBER;
    // Prefix of the analytics event names.
    public static string PREFIX = "";
    public static string[] KEYS_LEADERBOARD_1010_CLASSIC = { "leaderboard_classic_10" };
    public static string[] KEYS_LEADERBOARD_1010_ROTATE = { "leaderboard_rotate_10" };
    public static string[] KEYS_LEADERBOARD_1010_HARD = { "leaderboard_hard_10" };
    public static string[] KEYS_LEADERBOARD_1010_BOMB = { "leaderboard_bomb_10" };
    public static string KEYS_LEADERBOARD_1010_DOUBLE_CROSS = "leaderboard_double_cross";
    public static bool WOOD_FALL = false;
    public static bool DAILY_MODE = true;
    public static bool CHANGE_SKIN = true;
    public static string SCENE_MAIN_MENU_NAME = "MainMenuScene";
    public static string SCENE_GAME_1010_NAME = "GameScene";
}
