using UnityEngine;

/// <summary>
/// Skins: skin 0 is the day skin, skin 1 the night skin; the current one is kept in PlayerPrefs.
/// </summary>
public class ThemeModeController
{
    const string KEY_SKIN = "SkinIndex";

    static int skinIndex;

    // Tile colours per skin, picked by shape index.
    static readonly Color[][] palettes =
    {
        new Color[]
        {
            new Color(0.60f, 0.50f, 0.85f), new Color(0.99f, 0.78f, 0.24f), new Color(0.36f, 0.78f, 0.53f),
            new Color(0.90f, 0.42f, 0.36f), new Color(0.30f, 0.66f, 0.90f), new Color(0.97f, 0.58f, 0.27f),
            new Color(0.88f, 0.40f, 0.62f)
        },
        new Color[]
        {
            new Color(0.45f, 0.36f, 0.70f), new Color(0.80f, 0.62f, 0.16f), new Color(0.22f, 0.60f, 0.40f),
            new Color(0.72f, 0.30f, 0.26f), new Color(0.20f, 0.48f, 0.72f), new Color(0.78f, 0.44f, 0.18f),
            new Color(0.70f, 0.28f, 0.48f)
        }
    };

    public static void UpdateThemMode()
    {
        skinIndex = PlayerPrefs.GetInt(KEY_SKIN);
    }

    public static void GetTileObject(GameObject tile, int shapeIndex)
    {
        Color[] palette = palettes[skinIndex];
        // DoubleCross groups tiles by shapeIndex % 3, so its tiles show one colour per group.
        int colorIndex = GameController.gameMode == GameController.GameMode.DoubleCross ? shapeIndex % 3 : shapeIndex % palette.Length;
        tile.GetComponent<SpriteRenderer>().color = palette[colorIndex];
    }

    public static void ToNextSkin()
    {
        skinIndex = (skinIndex + 1) % palettes.Length;
        PlayerPrefs.SetInt(KEY_SKIN, skinIndex);
    }

    public static bool IsDayMode()
    {
        return skinIndex == 0;
    }
}
