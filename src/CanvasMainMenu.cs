using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasMainMenu : MonoBehaviour
{
    public static CanvasMainMenu instance;

    static MNPopup.MNPopupAction ok = () => {};

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        FirebaseAnalytics.SetCurrentScreen("Main Menu", "");
    }

    public static void ShowCanvasReceivedMagicHats()
    {
        Instantiate(Resources.Load<GameObject>("Prefab/CanvasAddMagicHat"));
    }

    public void ShowMessageDailyModeLocked()
    {
        MNPopup popup = new MNPopup(Application.productName, "Score 1100 points in a game to unlock the Daily Challenge!");
        popup.AddAction("OK", ok);
        popup.Show();
    }

    /// <summary>
    /// The mode buttons: starts a game of that mode (a GameController.GameMode value) the way the
    /// daily intro starts the daily one.
    /// </summary>
    public void ButtonPlay(int mode)
    {
        Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
        GameData.GetSharedGamedata().isHex = false;
        GameController.gameMode = (GameController.GameMode)mode;
        SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);
    }
}
