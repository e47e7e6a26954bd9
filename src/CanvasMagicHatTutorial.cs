/*
 * Two-page tutorial popup that shows the player's hat count. The first Next press swaps the first
 * text block for the second; any later press slides the panel out, which destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMagicHatTutorial : CanvasGame
{
    public Text textPage;

    public Text textContent1;

    public Text textContent2;

    public Text textNumHat;

    int page = 1;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        if (textNumHat != null)
        {
            textNumHat.text = "x" + GameData.GetSharedGamedata().numMagicHat;    
        }
    }

    public void ButtonNextPage()
    {
        // The page only counts up: 2 shows the second text, and 3 or more closes the popup.
        page++;

        if (page == 2)
        {
            textContent1.gameObject.SetActive(false);

            textContent2.gameObject.SetActive(true);

            textPage.text = "2/2";
        }
        else
        {
            HidePanelMain();
        }
    }
}
