/*
 * Shows a popup announcing a magic hat reward, with the count read from the static
 * numHatsRewarded, which must be set before the canvas starts. Start fills the message and plays
 * the hat sound. ShowTextNumHat replays the sound and writes "+N" into a second label, and
 * DestroyMe removes the whole canvas object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAddMagicHat : CanvasGame
{
    /// <summary>
    /// Shared by every instance and read at two separate times, so a change between Start and
    /// ShowTextNumHat shows only in the second label.
    /// </summary>
    public static int numHatsRewarded;

    public Text textMessage;

    public Text textNumHat;
    
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        int numHats = numHatsRewarded;
        
        if (textMessage)
        {
            textMessage.text = "You received " + numHats + " Magic Hats!";    
        }

        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
    }

    public void ShowTextNumHat()
    {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
        
        textNumHat.text = "+" + numHatsRewarded;
    }

    public void DestroyMe()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
