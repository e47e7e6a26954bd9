/*
 * Singleton, set in Awake, that shows a rate-this-game popup with two actions and logs each choice
 * to Firebase Analytics.
 */
using Firebase.Analytics;
using UnityEngine;

public class RateManager : MonoBehaviour {
    
    public static RateManager instance;
    public string androidAppStoreUrl;
    public string iOSAppStoreUrl;
    public string email;

    void Awake() {
        instance = this;
    }

    #region Rate Functions
    /// <summary>
    /// Builds the Android store URI from the running app's identifier on every platform.
    /// </summary>
    public string GetCurrentPlatformStoreURL() {
        string url = string.Empty;
        url = "market://details?id=" + Application.identifier;
        return url;
    }

    public void RateGame() {
        MNPopup popup = new MNPopup(Application.productName, "If you enjoy this game, please support us with five stars and a helpful review!");
        popup.AddAction("Rate us", delegate() {
            Application.OpenURL(GetCurrentPlatformStoreURL());
            // Only the "Rate us" action stores 1 under KEY_DID_RATE_US.
            PlayerPrefs.SetInt(GlobalServices.KEY_DID_RATE_US, 1);
            FirebaseAnalytics.LogEvent("rate_game_rate_us");
        });
        
        popup.AddAction("Later", delegate() { 
            FirebaseAnalytics.LogEvent("rate_game_later");
        });

        popup.AddDismissListener(delegate() {
            Debug.Log("dismiss listener");
        });

        popup.Show();

        // Logged right after Show, whichever action the player later picks.
        FirebaseAnalytics.LogEvent("rate_game_pop_up");
    }
    #endregion
}
