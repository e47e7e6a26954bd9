/*
 * Store popup for magic hats and ad removal. It pauses the running game once its slide-in finishes
 * and resumes it after the slide-out. Each button either forwards to the shared in-app purchaser
 * or opens the tutorial prefab, then logs a Firebase Analytics event prefixed with
 * VersionConfig.PREFIX. The static instance points at whichever copy woke last.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class CanvasBuyMagicHat : CanvasGame
{
    public static CanvasBuyMagicHat instance;
    
    /// <summary>
    /// Shared no-op callback, so the OK button only closes the popup.
    /// </summary>
    static MNPopup.MNPopupAction ok = () => {};
    
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    public override void DidShowPanelMain()
    {
        base.DidShowPanelMain();
        PauseGame();
    }

    public override void DidHidePanelMain()
    {
        base.DidHidePanelMain();
        // The base call destroys the object, but Unity defers Destroy to the end of the frame, so
        // ResumeGame still runs.
        ResumeGame();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // New buttons

    public void ButtonBuyMagicHat()
    {
        GlobalServices.shareInstance.inAppPurchaser.Buy3MagicHats();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "magic_hat_menu_click_buy");
    }

    public void ButtonNoAds()
    {
        GameData gameData = GameData.GetSharedGamedata();
        
        // The purchase is offered only while ads are still enabled. Otherwise ads are already
        // gone, so only an informational popup appears and no event is logged.
        if (gameData.isAdmobEnable)
        {
            GlobalServices.shareInstance.inAppPurchaser.BuyRemoveAds();
            FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "magic_hat_menu_click_remove_ads");
        }
        else
        {
            MNPopup p = new MNPopup(Application.productName, "All ads removed!");
            p.AddAction("OK", ok);
            p.Show();
        }
    }

    public void ButtonBack()
    {
        HidePanelMain();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "magic_hat_menu_click_back");
    }

    public void ButtonQuestion()
    {
        Instantiate(GlobalServices.shareInstance.tutorialNewControllerHatPrefab);
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "magic_hat_menu_click_tutorial_new");
    }
}
