using UnityEngine;

/// <summary>
/// Runs the tutorial steps, each a whole tutorial game, while the game behind is hidden.
/// </summary>
public class TutorialNewController : MonoBehaviour
{
    public static TutorialNewController instance;

    public GameObject[] steps;

    GameController game;

    // The hidden game's state, which each step's GameController.Start overwrites.
    GameController.GameState gameState;

    GameObject currentStep;

    int currentIndex;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Remembered before the first step's GameController takes over GameController.instance.
        game = GameController.instance;
        gameState = GameController.gameState;
        game.HideAll();
        ShowStep(0);
    }

    void ShowStep(int index)
    {
        currentIndex = index;
        currentStep = Instantiate(steps[index]);
    }

    public void FinishCurrentTutorial()
    {
        Destroy(currentStep);
        if (currentIndex + 1 < steps.Length)
        {
            ShowStep(currentIndex + 1);
        }
        else
        {
            // Showing the game again makes it GameController.instance again (its OnEnable).
            game.ShowAll();
            GameController.gameState = gameState;
            Destroy(gameObject);
        }
    }

    public void BackToTutorial1()
    {
        Destroy(currentStep);
        ShowStep(0);
    }
}
