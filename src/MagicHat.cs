using UnityEngine;
using UnityEngine.UI;

public class MagicHat : MonoBehaviour
{
    public Image magicHatImage;

    public SpriteRenderer magicWandSR;

    public SpriteRenderer numHatBoxSR;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Disable()
    {
        // Half alpha on the hat image, wand and count box greys the whole control out as one;
        // nothing here restores full opacity.
        Color color = new Color(1, 1, 1, 0.5f);
        
        magicHatImage.color = color;
        
        magicWandSR.color = color;
        
        numHatBoxSR.color = color;
    }
}
