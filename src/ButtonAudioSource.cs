using UnityEngine;
using UnityEngine.UI;

public class ButtonAudioSource : MonoBehaviour
{

    public AudioSource audioSource;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Restarts the assigned source's clip on every call.
    /// </summary>
    public void PlayButtonClicked()
    {
        audioSource.Play();
    }
}
