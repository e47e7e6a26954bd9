using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.UI;
using Firebase.Analytics;

public class GlobalServices : MonoBehaviour
{

    public static string KEY_DID_RATE_US = "DidRateUs";
    public static string KEY_NUM_GAMES = "NumGames";
    //shareInstance can be accessible from all the screenes in the game, its not destroyed when loaded new screens
    public static bool didShowRateUs;
    public GameObject canvasLeaves;
    public GameObject canvasExitGamePrefab;
    public GameObject canvasTutorialPrefab;
    public static bool needLoadFromCloud;
    public GameObject canvasRankingNotification;

    public TutorialNewController tutorialNewControllerPrefab;
    public TutorialNewController tutorialNewControllerHatPrefab;

    public Purchaser inAppPurchaser;
    public GoogleMobileAdsDemoScript admob;
    public RateManager rateManager;

    public static string UpdateNotificationID = "UpdateWithNewGameData";

    public static GlobalServices shareInstance;

    #region UnityMethods
    // Use this for initialization
    void Start()
    {
        GameObject objrefcanvasLeaves = Resources.Load<GameObject>("Prefab/CanvasLeaves");
        if (objrefcanvasLeaves)
        {
            GameObject objcanvasLeaves = Instantiate(objrefcanvasLeaves);
            DontDestroyOnLoad(objcanvasLeaves);
        }

        //exit message box
        canvasExitGamePrefab = Resources.Load<GameObject>("Prefab/CanvasExitGame1");
        shareInstance = this;
        Init();
    }

    public void Init()
    {
        VersionConfig.FORMAT_NUMBER = string.Empty;
        GameData.GetSharedGamedata();

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        NotificationCenter.DefaultCenter.PostNotification(shareInstance, GlobalServices.UpdateNotificationID);

        //show sign-in indicator.
        GameObject objrefSignIn = Resources.Load<GameObject>("Prefab/CanvasSignIn");
        GameObject canvasSignIn = Instantiate(objrefSignIn);

        //Sign in / Sign up
        Social.localUser.Authenticate(delegate (bool success)
        {
            CanvasDebug.LogMessage("Signin callback");
            CanvasDebug.LogMessage("Signin callback");
            if (success)
            {
                CanvasDebug.LogMessage("Login Sucess");

                Debug.Log("Ads enable " + GameData.GetSharedGamedata().isAdmobEnable);
                if (needLoadFromCloud)
                {
                    CanvasDebug.LogMessage("LoadFromCloud");

                    //Load from cloud
                    GPG_CloudSaveSystem.Instance.LoadFromCloud();
                    needLoadFromCloud = false;
                }
                else
                {
                    NotificationCenter.DefaultCenter.PostNotification(shareInstance, GlobalServices.UpdateNotificationID);
                }
            }
            else
            {
                CanvasDebug.LogMessage("Login failed");
                //Update UI without new data
                NotificationCenter.DefaultCenter.PostNotification(shareInstance, GlobalServices.UpdateNotificationID);
            }

            Destroy(canvasSignIn);
        });

        ProgressData.GetSharedProgressData();
        SaveLoadProgress.SaveGame();

        ThemeModeController.UpdateThemMode();
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void onSoomlaStoreInitialized()
    {

    }
    

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            MNPopup alert = new MNPopup(Application.productName, "Are you sure you want to exit?");
            alert.AddAction("No", delegate ()
            {

            });
            alert.AddAction("Yes", delegate ()
            {
                StartCoroutine(Quit());
            });
            alert.Show();
        }
    }

    public static IEnumerator Quit()
    {
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (SoundMusicToogle.didShareSocial)
            {
                AddRewardedMagicHats(FirebaseRemoteConfig.shareSocialReward);
                SoundMusicToogle.didShareSocial = false;
            }
            else if (CanvasMainMenu.instance != null && GoogleMobileAdsDemoScript.instance.didViewRewardAd)
            {
                if (GoogleMobileAdsDemoScript.instance.didReceiveReward)
                {
                    AddRewardedMagicHats(UnityEngine.Random.Range(FirebaseRemoteConfig.magicHatMinReward, FirebaseRemoteConfig.magicHatMaxReward + 1));
                }
                GoogleMobileAdsDemoScript.instance.didViewRewardAd = false;
                GoogleMobileAdsDemoScript.instance.didReceiveReward = false;
            }
            else if (GameController.instance != null && GoogleMobileAdsDemoScript.instance.didViewRewardAd)
            {
                
                if (GameController.gameState != GameController.GameState.GameOver)
                {
                    if (GoogleMobileAdsDemoScript.instance.didReceiveReward)
                    {
                        GameController.instance.Invoke("AutoUseOneMagicHat", 0.5f);
                    }
                    else 
                    {
                        GameController.instance.GameOver(false, true);
                    }
                    
                }
                else
                {
                    if (GoogleMobileAdsDemoScript.instance.didReceiveReward)
                    {
                        AddRewardedMagicHats(UnityEngine.Random.Range(FirebaseRemoteConfig.magicHatMinReward, FirebaseRemoteConfig.magicHatMaxReward + 1));
                        GameController.instance.UpdateNumMagicHatText();                        
                    }
                }
                GoogleMobileAdsDemoScript.instance.didViewRewardAd = false;
                GoogleMobileAdsDemoScript.instance.didReceiveReward = false;
            }

            else if (GameControllerHex.instance != null && GoogleMobileAdsDemoScript.instance.didViewRewardAd)
            {
                if (GoogleMobileAdsDemoScript.instance.didReceiveReward)
                {
                    GameControllerHex.instance.Invoke("AutoUseOneMagicHat", 0.5f);
                }
                else
                {
                    GameControllerHex.instance.GameOver(false, true);
                }                
                GoogleMobileAdsDemoScript.instance.didViewRewardAd = false;
                GoogleMobileAdsDemoScript.instance.didReceiveReward = false;
            }
            else if (GameData.GetSharedGamedata().isAdmobEnable)
            {
                int idx = UnityEngine.Random.Range(1, 101);
                if (idx <= FirebaseRemoteConfig.intersSplashAdsPercent && shareInstance != null)
                {
                    GoogleMobileAdsDemoScript admob = shareInstance.admob;
                    admob.ShowInterstitial();
                }
            }

        }
        else 
        {
            SaveLoad.SaveGame();
        }
    }

    public void AddRewardedMagicHats(int numHat)
    {
        GameData gameData = GameData.GetSharedGamedata();
        gameData.numMagicHat += numHat;
        // save cloud
        GPG_CloudSaveSystem.Instance.SaveToCloud();

        CanvasAddMagicHat.numHatsRewarded = numHat;
        CanvasMainMenu.ShowCanvasReceivedMagicHats();
        if (GameController.instance != null)
        {
            GameController.instance.UpdateNumMagicHatText();
        }
        else if (GameControllerHex.instance != null)
        {
            GameControllerHex.instance.UpdateNumMagicHatText();
        }
    }
    #endregion

    void OnApplicationQuit()
    {
        SaveLoad.SaveGame();
    }

    public int GetScoresLayer(bool isHex, GameController.GameMode gameMode, int scores)
    {
        int maxScore = GetMaxScore(isHex, gameMode);
        int scoreLayer = (int)Mathf.Floor((scores * 10) / maxScore);
        if (scoreLayer > 10)
        {
            scoreLayer = 10;
        }
        return scoreLayer;
    }

    public int GetMaxScore(bool isHex, GameController.GameMode gameMode)
    {
        if (!isHex)
        {
            switch (gameMode)
            {
                case GameController.GameMode.Bomb:
                    return 12000;
                case GameController.GameMode.CanRotate:
                    return 300000;
                case GameController.GameMode.Hard:
                    return 5000;
                case GameController.GameMode.DoubleCross:
                    return 300000;
            }
            return 80000;
        }
        else
        {
            switch (gameMode)
            {
                case GameController.GameMode.Bomb:
                    return 6000;
                case GameController.GameMode.CanRotate:
                    return 150000;

            }
            return 20000;
        }
    }

    private static string KEY_DAILY_MODE_UNLOCKED = "dailyModeUnlocked";

    public static bool DailyModeUnlocked()
    {
        return true;
    }

    public static void UnlockDailyMode()
    {
        PlayerPrefs.SetInt(KEY_DAILY_MODE_UNLOCKED, 1);
    }

    public void DestroyGameObject(GameObject gameObject)
    {
        Destroy(gameObject);
    }

    #region add game event into Firebase
    public void LogPlayOneGame(bool isHex, GameController.GameMode gameMode)
    {
        LogGameEvent("play_game", isHex, gameMode);
    }

    public void LogFinishOneGame(bool isHex, GameController.GameMode gameMode)
    {
        LogGameEvent("finished_game", isHex, gameMode);
    }

    string GetGameModeName(GameController.GameMode gameMode)
    {
        if (gameMode == GameController.GameMode.Hard)
        {
            return "hard";
        }
        else if (gameMode == GameController.GameMode.CanRotate)
        {
            return "rotate";
        }
        else if (gameMode == GameController.GameMode.Bomb)
        {
            return "bomb";
        }
        else if (gameMode == GameController.GameMode.DoubleCross)
        {
            return "double_cross";
        }
        else if (gameMode == GameController.GameMode.DailyMode)
        {
            return "daily_mode";
        }
        return "classic";
    }

    public void LogGameEvent(string content, bool isHex, GameController.GameMode gameMode)
    {
        LogOnePlayEvent(content);

    }

    public void LogOnePlayEvent(string content)
    {
        int playGameTimes = 0;
        string key = "key_" + content;
        if (PlayerPrefs.HasKey(key))
        {
            playGameTimes = PlayerPrefs.GetInt(key);
        }
        playGameTimes++;
        PlayerPrefs.SetInt(key, playGameTimes);

        if (playGameTimes >= 100)
        {
            if (playGameTimes % 100 == 0 && playGameTimes <= 500)
            {
                FirebaseAnalytics.LogEvent(content + "_" + playGameTimes + "_times");
            }
        }
        else
        {
            if (playGameTimes == 20 || playGameTimes == 50)
            {
                FirebaseAnalytics.LogEvent(content + "_" + playGameTimes + "_times");
            }
        }
    }
    #endregion

    #region Show Rate Us
    public bool ShowRateUs()
    {
        if (GetNumGames() < 5)
        {
            return false;
        }

        if (!PlayerPrefs.HasKey(KEY_DID_RATE_US) && !didShowRateUs)
        {
            int idx = UnityEngine.Random.Range(1, 101);

            if (idx <= FirebaseRemoteConfig.ratePercent)
            {
                didShowRateUs = true;
                rateManager.RateGame();
                return true;
            }
        }
        return false;
    }
    #endregion

    public static int GetNumGames()
    {
        int numGames = PlayerPrefs.GetInt(KEY_NUM_GAMES);
        return numGames;
    }

    public static void AddNumGames(int num)
    {
        int numGames = PlayerPrefs.GetInt(KEY_NUM_GAMES) + num;
        PlayerPrefs.SetInt(KEY_NUM_GAMES, numGames);
    }
}
