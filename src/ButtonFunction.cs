/*
 * Start connects the assigned button to the overridable OnClick, whose base version plays the
 * click sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFunction : MonoBehaviour
{
    public Button button;

    protected virtual void Start()
    {
        button.onClick.AddListener(OnClick);
    }

    public virtual void OnClick()
    {
        AudioManager.PlaySound(AudioManager.Instance().buttonClicked);
    }
}
