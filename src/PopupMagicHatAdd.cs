using UnityEngine;

/// <summary>
/// The earned-hat popup's show: when it ends, the game flies the popup to the hat.
/// </summary>
public class PopupMagicHatAdd : MonoBehaviour
{
    void Start()
    {
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "oncomplete", "DidShowPopup"));
    }

    void DidShowPopup()
    {
        GameController.instance.DidRunAnimationAddMagicHat();
    }
}
