using UnityEngine;
using UnityEngine.UI;

public class ScoreLabel : MonoBehaviour
{
    public Text text;

    int number;

    public void SetNumber(int number, bool animate)
    {
        // Counts up from the number shown before, so each placement adds on the screen.
        if (animate)
        {
            StartCoroutine(Utilities.CoroutineIncreasePoint(text, 0.5f, this.number, number));
        }
        else
        {
            text.text = number.ToString(VersionConfig.FORMAT_NUMBER);
        }
        this.number = number;
    }
}
