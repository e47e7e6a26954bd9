using UnityEngine;

public class SoundMusicToogle : MonoBehaviour
{
    /// <summary>
    /// Set when the player left to share the game; the return to the app rewards it.
    /// </summary>
    public static bool didShareSocial;
}
