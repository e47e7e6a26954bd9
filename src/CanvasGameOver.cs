/*
 * Game-over panel that reads the score and best score from the square or hex controller, chosen by
 * GameData.isHex. It replaces the base Start: it sets originalPos itself, randomly reveals either
 * a Facebook share button or a more-games block using a remote-config percentage, then slides the
 * main panel in through ShowPanel. When the slide-in ends it plays the game-over sound and may
 * show an interstitial. The restart and home buttons slide the panel out, then either restart the
 * controller or load the main menu.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CanvasGameOver : CanvasGame
{
    public Image mainImage;

    public GameObject panelMessage;

    public Sprite spriteBombExplodedMsg;

    public Text textMessage;
    
    public Text textFinalPoints;

    public Text textBest;

    public Sprite spriteBombExploded;

    public bool isBombExplode;

    public GameObject panelLeftHand;

    public GameObject panelRightHand;

    ParticleSystem par1;

    ParticleSystem par2;

    public ButtonShareFacebook buttonShareFb;

    public GameObject moreGamesContainer;

    public bool showAds = true;
    
    protected bool playGameOverSound = true;
    
    // Start is called before the first frame update
    public override void Start()
    {
        originalPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

        if (isBombExplode)
        {
            mainImage.sprite = spriteBombExploded;
        }

        // The hex instance is stored in a GameController variable, so the hex controller must be
        // usable as that type.
        GameController controller = GameData.GetSharedGamedata().isHex ? GameControllerHex.instance : GameController.instance;
        int finalpoint = controller.pointsScored;
        int best = controller.GetBestScore();

        textFinalPoints.text = finalpoint.ToString(VersionConfig.FORMAT_NUMBER);
        textBest.text = best.ToString(VersionConfig.FORMAT_NUMBER);

        // The integer Random.Range excludes its upper bound, so the draw is 1 to 100. With
        // shareFBEndPercent at 30, draws of 1 to 30 show the share button and the rest show more
        // games. A value of 0 never shows sharing, and 100 or more always does.
        if (Random.Range(1, 101) <= FirebaseRemoteConfig.shareFBEndPercent)
        {
            if (buttonShareFb)
            {
                buttonShareFb.gameObject.SetActive(true);
            }
        }
        else
        {
            if (moreGamesContainer)
            {
                moreGamesContainer.SetActive(true);
            }
        }

        ShowPanel();
    }

    /// <summary>
    /// After sharing, the share button is swapped for the more-games block.
    /// </summary>
    public void ButtonShareFacebookClicked()
    {
        if (buttonShareFb)
        {
            buttonShareFb.gameObject.SetActive(false);
        }
        
        if (moreGamesContainer)
        {
            moreGamesContainer.SetActive(true);
        }
    }
    
    /// <summary>
    /// Virtual so subclasses can change how the panel appears. This version names the analytics
    /// screen and opens at once.
    /// </summary>
    protected virtual void ShowPanel()
    {
        FirebaseAnalytics.SetCurrentScreen("Game Over", "");
        DidShowPanelMessage();
    }

    void Awake()
    {
    }

    /// <summary>
    /// Calls the active controller directly without hiding this panel.
    /// </summary>
    public void CheckTest()
    {
        if (GameData.GetSharedGamedata().isHex)
        {
            GameControllerHex.instance.CheckGameOVer();
        }
        else
        {
            GameController.instance.CheckGameOVer();
        }
    }

    public void RestartTest()
    {
        if (GameData.GetSharedGamedata().isHex)
        {
            GameControllerHex.instance.RestartGame();
        }
        else
        {
            GameController.instance.RestartGame();
        }
    }

    /// <summary>
    /// Hides the optional message panel and activates panelMain so the slide-in that follows is
    /// visible.
    /// </summary>
    private void DidShowPanelMessage()
    {
        if (panelMessage != null)
        {
            panelMessage.gameObject.SetActive(false);
        }

        panelMain.gameObject.SetActive(true);

        ShowPanelMain();
    }
    
    public override void DidShowPanelMain()
    {
        // CanvasGameOverContinue clears this flag right after base.Start. This check runs only
        // when the slide-in ends, so it already sees false.
        if (playGameOverSound)
        {
            AudioManager.PlaySound(AudioManager.Instance().gameOver);    
        }

        GameData gameData = GameData.GetSharedGamedata();
        
        // An interstitial needs all three: showAds set, ads not removed, and a 1 to 100 draw
        // within intersEndPercent.
        if (showAds && gameData.isAdmobEnable && Random.Range(1, 101) <= FirebaseRemoteConfig.intersEndPercent)
        {
            var admob = GlobalServices.shareInstance.admob;
            admob.ShowInterstitial();
        }
    }

    /// <summary>
    /// Marks the game as over, counts the score label up from 0 to the final score after 0.5 s
    /// through Utilities.CoroutineIncreasePoint, and writes the best score straight away.
    /// </summary>
    protected void UpdateUI()
    {
        GameController.gameState = GameController.GameState.GameOver;

        //show point losing
        int finalpoint = 0;
        int best = 0;
        if (GameData.GetSharedGamedata().isHex)
        {
            finalpoint = GameControllerHex.instance.pointsScored;
            best = GameControllerHex.instance.GetBestScore();
        }
        else
        {
            finalpoint = GameController.instance.pointsScored;
            best = GameController.instance.GetBestScore();
        }

        float delay = 0.5f;

        if (textFinalPoints != null)
        {
            AudioManager.PlaySound(AudioManager.Instance().gameOver);
            StartCoroutine(Utilities.CoroutineIncreasePoint(textFinalPoints, delay, 0, finalpoint));
        }

        if (textBest != null)
        {
            textBest.text = best.ToString(VersionConfig.FORMAT_NUMBER);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RestartGame()
    {
        // The slide-out starts first. The restart and rate-us prompt run in the same frame while
        // the panel animates away, and the base DidHidePanelMain then destroys it.
        HidePanelMain();

        if (GameData.GetSharedGamedata().isHex)
        {
            GameControllerHex.instance.RestartGame();
        }
        else
        {
            GameController.instance.RestartGame();
        }
        
        GlobalServices.shareInstance.ShowRateUs();
        
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "game_over_click_restart");
    }

    public void BackToHome()
    {
        HidePanelMain();

        // Loads the main menu scene named in VersionConfig.
        SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
        
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "game_over_click_home");
    }

    public override void HidePanelMain()
    {
        base.HidePanelMain();
    }
}
