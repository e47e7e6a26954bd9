using UnityEngine;
using UnityEngine.UI;

public class CanvasMainGame : MonoBehaviour
{
    public static CanvasMainGame instance;

    public Image progressBar;

    // Points gained toward the next hat, 0 to 999.
    int points;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        instance = this;
    }

    public void InitProgressBarValue(int points)
    {
        this.points = points % 1000;
        progressBar.fillAmount = this.points / 1000f;
    }

    public void UpdateValueProgressBar(int added)
    {
        // A hat comes every 1000 points, so the bar starts again from empty when it passes full.
        points = (points + added) % 1000;
        progressBar.fillAmount = points / 1000f;
    }
}
