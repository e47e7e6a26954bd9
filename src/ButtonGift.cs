/*
 * Drives a free-gift button whose next available time is saved in PlayerPrefs as a DateTime binary
 * string. A poll that runs once a second compares that time with the clock. It switches the button
 * between a ready state and a countdown, and during the countdown a loaded rewarded ad can still
 * be watched for hats. ReceiveGift acts on whichever state the poll last set up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Firebase.Analytics;

public class ButtonGift : MonoBehaviour
{
    public Button button;
    public Image imageGift;
    public Text textCountdown;
    public Image imageWatchVideo;
    public Image imageHaveGiftNoti;
    public Sprite spriteButtonGiftNormal;
    public Sprite spriteButtonGiftNormalHover;
    public Sprite spriteButtonGiftDisable;
    DateTime timeToPlayDailyAgain;

    public static string keyTime = "gift_time_next";

    static Action<bool> rv;

    // Use this for initialization
    void Start()
    {
        // If a time is stored, the poll resumes. On the first run the current time is saved, but
        // no poll starts until the app returns from pause.
        if (PlayerPrefs.HasKey(keyTime))
        {
            long temp = Convert.ToInt64(PlayerPrefs.GetString(keyTime));
            timeToPlayDailyAgain = DateTime.FromBinary(temp);

            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);
        }
        else
        {
            timeToPlayDailyAgain = DateTime.Now;
            PlayerPrefs.SetString(keyTime, timeToPlayDailyAgain.ToBinary().ToString());
        }
    }

    public void ReceiveGift()
    {
        // The watch-video icon is active only during a countdown with a loaded ad, so its state
        // picks the ad path over the free gift.
        if (imageWatchVideo.gameObject.activeSelf)
        {
            imageWatchVideo.gameObject.SetActive(false);
            GoogleMobileAdsDemoScript.instance.ShowRewardAds(delegate (bool success)
            {
                if (success)
                {
                    // Adding 1 makes magicHatMaxReward reachable, because the int overload of
                    // Random.Range excludes its maximum.
                    GlobalServices.shareInstance.AddRewardedMagicHats(UnityEngine.Random.Range(FirebaseRemoteConfig.magicHatMinReward, FirebaseRemoteConfig.magicHatMaxReward + 1));
                }

            });
        }
        else
        {
            // Claiming the gift moves the next time freeGiftTime hours ahead, saves it, and
            // restarts the poll that the ready state had cancelled.
            timeToPlayDailyAgain = DateTime.Now;
            timeToPlayDailyAgain = timeToPlayDailyAgain.AddHours(FirebaseRemoteConfig.freeGiftTime);
            PlayerPrefs.SetString(keyTime, timeToPlayDailyAgain.ToBinary().ToString());
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);

            GlobalServices.shareInstance.AddRewardedMagicHats(FirebaseRemoteConfig.freeGiftValue);
            FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "home_click_free_gift");
        }

    }

    void UpdateDailyModeCountDown()
    {
        DateTime timeNow = DateTime.Now;
        TimeSpan timeCountdown = timeToPlayDailyAgain - timeNow;
        // The gift is ready when the remaining time is negative or at least freeGiftTime hours,
        // for example after the device clock moves back. In that case the poll cancels itself.
        if ((timeCountdown.TotalHours) >= FirebaseRemoteConfig.freeGiftTime || timeCountdown.TotalHours < 0)
        {
            button.interactable = true;
            imageGift.gameObject.SetActive(true);
            textCountdown.gameObject.SetActive(false);
            if (IsInvoking("UpdateDailyModeCountDown"))
            {
                CancelInvoke("UpdateDailyModeCountDown");
            }
            imageHaveGiftNoti.gameObject.SetActive(true);
            imageWatchVideo.gameObject.SetActive(false);

            // Sprites and the transition are swapped only when the state changes, not on every
            // tick.
            if (button.transition != Button.Transition.SpriteSwap)
            {
                button.image.sprite = spriteButtonGiftNormal;
                button.transition = Button.Transition.SpriteSwap;
                SpriteState spriteState = button.spriteState;
                spriteState.pressedSprite = spriteButtonGiftNormalHover;
                button.spriteState = spriteState;
            }
        }
        else
        {
            imageGift.gameObject.SetActive(false);
            textCountdown.gameObject.SetActive(true);
            // For example, 1 h 2 min 3 s left shows as 01:02:03.
            textCountdown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeCountdown.Hours,
                                                    timeCountdown.Minutes,
                                                    timeCountdown.Seconds);
            if (GoogleMobileAdsDemoScript.instance.IsRewardAdsLoaded())
            {
                button.interactable = true;
                imageHaveGiftNoti.gameObject.SetActive(false);
                imageWatchVideo.gameObject.SetActive(true);
            }
            else
            {
                button.interactable = false;
                imageHaveGiftNoti.gameObject.SetActive(false);
                imageWatchVideo.gameObject.SetActive(false);
            }


            if (button.transition != Button.Transition.ColorTint)
            {
                button.image.sprite = spriteButtonGiftDisable;
                button.transition = Button.Transition.ColorTint;
                ColorBlock colorBlock = button.colors;
                // The normal colour is copied into the disabled colour, so a non-interactable
                // countdown button does not look greyed out.
                colorBlock.disabledColor = colorBlock.normalColor;
                button.colors = colorBlock;
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus && !IsInvoking("UpdateDailyModeCountDown"))
        {
            // When the app resumes, this restarts a poll that had stopped itself, so the ready
            // state is checked again.
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
