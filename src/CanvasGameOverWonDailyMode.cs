/*
 * Daily-mode win popup where the player picks one of several gift buttons to reveal a random
 * number of magic hats. Picking dims the other buttons and bounces the chosen one. When the bounce
 * ends, ShowReward adds the hats to GameData, saves to the cloud, flies a hat icon out of the
 * button, and finally refreshes the total label. An interstitial may show after the slide-in, and
 * OK loads the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameOverWonDailyMode : CanvasGame
{
    public Text textMessage;

    public GameObject hatGift;

    public Text textNumHat;

    public Text textNumHatCurrent;

    public Button[] giftButtons;

    public Button buttonOK;

    Button selectedButton;

    int nHat;

    /// <summary>
    /// Hat count read at Start, shown until UpdateNumHatCurrent replaces it with the new total.
    /// </summary>
    int oldNumHat;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        oldNumHat = GameData.GetSharedGamedata().numMagicHat;

        textNumHatCurrent.text = " x " + oldNumHat;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void DidShowPanelMain()
    {
        base.DidShowPanelMain();
        
        GameData gameData = GameData.GetSharedGamedata();
        if (gameData.isAdmobEnable && Random.Range(1, 101) <= FirebaseRemoteConfig.intersEndPercent)
        {
            var admob = GlobalServices.shareInstance.admob;
            admob.ShowInterstitial();
        }
    }

    public void ButtonClickReward(int i)
    {
        // Only the first pick counts: selectedButton stays set, so later clicks return here.
        if (selectedButton != null)
            return;

        for (int j = 0; j < giftButtons.Length; j++)
        {
            if (j != i)
            {
                Button b = giftButtons[j];
                Color c = b.image.color;
                // Every button except the chosen one drops to alpha 100/255, about 0.39. i must be
                // a valid index into giftButtons.
                c.a = 100f / 255;
                b.image.color = c;
            }
        }

        selectedButton = giftButtons[i];

        // Both targets come from the original position. The button rises 25 units in 0.2 s, then
        // from 0.2 s drops to 50 below its start over 0.3 s. ShowReward fires when the drop ends.
        Vector3 lastPos = selectedButton.transform.position;
        lastPos.y += 25;
        Vector3 endPos = selectedButton.transform.position;
        endPos.y -= 50;

        iTween.MoveTo(selectedButton.gameObject, iTween.Hash("position", lastPos, "time", 0.2f, "easeType", iTween.EaseType.easeOutBack));
        iTween.MoveTo(selectedButton.gameObject, iTween.Hash("position", endPos, "delay", 0.2f, "time", 0.3f, "easeType", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "ShowReward"));
    }

    void ShowReward()
    {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);

        buttonOK.gameObject.SetActive(true);

        // The integer Random.Range excludes its top value, hence the +1: with min 1 and max 3, the
        // reward is 1, 2 or 3.
        nHat = Random.Range(FirebaseRemoteConfig.magicHatMinRewardDaily, FirebaseRemoteConfig.magicHatMaxRewardDaily + 1);

        GameData.GetSharedGamedata().numMagicHat += nHat;

        textNumHat.text = " x " + nHat;

        textMessage.text = "Congratulations! You earned " + nHat + " hat(s)";

        selectedButton.interactable = false;

        // Remembers the hat icon's placed position before moving it onto the button, so it can fly
        // back there.
        Vector3 lastPos = hatGift.transform.position;

        hatGift.SetActive(true);

        hatGift.transform.position = selectedButton.transform.position;

        // The icon grows from zero over 0.8 s. At 1.2 s it moves back while shrinking to zero over
        // 0.4 s, and the total label updates when that ends.
        iTween.ScaleFrom(hatGift, Vector3.zero, 0.8f);

        iTween.MoveTo(hatGift.gameObject, iTween.Hash("position", lastPos, "delay", 1.2f, "time", 0.4f, "easeType", iTween.EaseType.easeOutBack));

        iTween.ScaleTo(hatGift.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 1.2f, "time", 0.4f, "easeType", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "UpdateNumHatCurrent"));

        // Saved as soon as the hats are added, without waiting for the animations.
        GPG_CloudSaveSystem.Instance.SaveToCloud();
    }

    void UpdateNumHatCurrent()
    {
        textNumHatCurrent.text = " x " + GameData.GetSharedGamedata().numMagicHat;

        // The label pops from 1.2 times its size back to normal with an elastic ease over 1.5 s.
        iTween.ScaleFrom(textNumHatCurrent.gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "delay", 0f, "time", 1.5f, "easeType", iTween.EaseType.easeOutElastic));
    }

    public void ButtonOK()
    {
        SceneManager.LoadScene("MainMenuScene");
    }
}
