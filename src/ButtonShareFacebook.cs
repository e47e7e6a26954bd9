using UnityEngine;

/// <summary>
/// The share button of the game-over screen; the screen only shows or hides it.
/// </summary>
public class ButtonShareFacebook : MonoBehaviour
{
}
