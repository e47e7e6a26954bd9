/*
 * Shows the daily-mode button as locked or counting down to the next allowed play, using an unlock
 * flag and a next-play time in PlayerPrefs. After unlock, a poll runs once a second to toggle the
 * button, halo and countdown text, and it stops itself once play is allowed. UnlockDailyMode sets
 * the flag only once and slides a notice in and back out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyModeButton : MonoBehaviour
{
    public Button button;

    public Text textDailyCountDown;
    public GameObject halo;
    public static string keyTime = "dailly_mode_time_next";
    DateTime timeToPlayDailyAgain;

    public static string keyUnlocked = "daily_mode_unlocked";
    public Sprite spriteLocked;



    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey(keyUnlocked))
        {
            if (PlayerPrefs.HasKey(keyTime))
            {
                long temp = Convert.ToInt64(PlayerPrefs.GetString(keyTime));
                timeToPlayDailyAgain = DateTime.FromBinary(temp);
            }
            else
            {
                DateTime today = DateTime.Now;
                // Midnight today has already passed, so the first poll finds that play is allowed.
                timeToPlayDailyAgain = new DateTime(today.Year, today.Month, today.Day);
                PlayerPrefs.SetString(keyTime, timeToPlayDailyAgain.ToBinary().ToString());
            }
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);
        }
        else
        {
            // While locked no poll runs, and ButtonDailyMode shows the locked message instead of
            // opening the intro.
            GetComponent<Image>().sprite = spriteLocked;
            halo.gameObject.SetActive(false);
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Restarts the poll if it had stopped; while still locked the poll returns at once.
        if (!pauseStatus && !IsInvoking("UpdateDailyModeCountDown"))
        {
            InvokeRepeating("UpdateDailyModeCountDown", 0, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void UnlockDailyMode()
    {
        // Once the flag exists this call does nothing, so the notice appears only on the first
        // unlock.
        if (!PlayerPrefs.HasKey(keyUnlocked))
        {

            PlayerPrefs.SetInt(keyUnlocked, 1);

            GameObject go = Resources.Load("Prefab/MessageDailyModeUnlocked") as GameObject;
            GameObject messageUnlocked = Instantiate(go);
            var bounds = Utilities.OrthographicBounds();

            RectTransform rect = messageUnlocked.GetComponent<RectTransform>();
            // The notice starts above y 0 by half the view height plus half its own height, and it
            // slides to half the view height minus half its height. For example, with a view 10
            // high and a notice 2 high, it goes from y 6 to y 4.
            Vector3 pos = new Vector3(0, ((bounds.size.y + rect.rect.size.y) / 2));

            messageUnlocked.transform.position = pos;

            Vector3 hiddenPos = new Vector3(0, ((bounds.size.y - rect.rect.size.y) / 2));
            // slide down
            iTween.MoveTo(messageUnlocked, iTween.Hash("position", hiddenPos, "time", 0.5f));

            // then slide up
            iTween.MoveTo(messageUnlocked, iTween.Hash("position", pos, "delay", 3.0f, "time", 0.5f, "oncompletetarget", GlobalServices.shareInstance.gameObject, "oncomplete", "DestroyGameObject", "oncompleteparams", messageUnlocked));
        }
    }

    void DestroyObject(GameObject gameObject)
    {
        Destroy(gameObject);
    }

    public void ButtonDailyMode()
    {
        if (!PlayerPrefs.HasKey(keyUnlocked))
        {
            //show message
            CanvasMainMenu.instance.ShowMessageDailyModeLocked();
        }
        else
        {
            GameObject objrefCanvasGameOverDailyModeIntro = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyModeIntro");
            Instantiate(objrefCanvasGameOverDailyModeIntro);
        }
    }

    void UpdateDailyModeCountDown()
    {
        if (!PlayerPrefs.HasKey(keyUnlocked))
        {
            return;
        }

        DateTime timeNow = DateTime.Now;
        TimeSpan timeCountdown = timeToPlayDailyAgain - timeNow;

        // Play is allowed when the stored time has passed or is more than 24 hours ahead.
        // Otherwise the button is disabled and the time left is shown, for example 05:04:03.
        if ((timeCountdown.TotalHours) > 24 || timeCountdown.TotalHours < 0)
        {
            button.interactable = true;
            halo.SetActive(true);
            textDailyCountDown.gameObject.SetActive(false);
            if (IsInvoking("UpdateDailyModeCountDown"))
            {
                CancelInvoke("UpdateDailyModeCountDown");
            }
        }
        else
        {
            button.interactable = false;
            halo.SetActive(false);
            textDailyCountDown.gameObject.SetActive(true);
            textDailyCountDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeCountdown.Hours,
                                                    timeCountdown.Minutes,
                                                    timeCountdown.Seconds);
        }
    }
}
