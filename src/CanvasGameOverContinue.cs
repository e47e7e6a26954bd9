/*
 * Continue offer shown before the final game over: the player can decline, spend a magic hat, or
 * watch a rewarded video. It reuses the game-over panel, but pauses the game once shown and
 * resumes it when hidden. Declining, or a failed video, calls the controller's GameOver(false,
 * !useHat). The continue paths invoke AutoUseOneMagicHat on the controller after 0.5 s.
 */
using UnityEngine;

public class CanvasGameOverContinue : CanvasGameOver
{
    public bool useHat;

    private bool selectNo;
    
    // Start is called before the first frame update
    public override void Start()
    {
        // Set before base.Start so that only the hat variant can show an interstitial.
        showAds = useHat;
        
        base.Start();
        
        // Set after base.Start, which only starts the slide-in, so the sound check at the end of
        // the slide-in sees false.
        playGameOverSound = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void DidShowPanelMain()
    {
        base.DidShowPanelMain();
        
        PauseGame();
    }

    public override void DidHidePanelMain()
    {
        // The base destroys the object, which Unity defers to the end of the frame, so ResumeGame
        // and the selectNo check still run.
        base.DidHidePanelMain();

        ResumeGame();
        
        // Only ButtonNo sets this. The hat and video paths leave it false, so hiding the panel
        // does not end the game.
        if (selectNo)
        {
            if (GameData.GetSharedGamedata().isHex)
            {
                GameControllerHex.instance.GameOver(false, !useHat);
            }
            else
            {
                GameController.instance.GameOver(false, !useHat);
            }    
        }
    }

    public void ButtonNo()
    {
        selectNo = true;
        
        HidePanelMain();
    }

    public void ButtonUseMagicHat()
    {
        HidePanelMain();

        if (GameData.GetSharedGamedata().isHex)
        {
            // Invoked by method name after 0.5 s, which lets the 0.3 s slide-out finish first. The
            // string must match a method on the controller.
            GameControllerHex.instance.Invoke("AutoUseOneMagicHat", 0.5f);
        }
        else
        {
            GameController.instance.Invoke("AutoUseOneMagicHat", 0.5f);
        }
    }

    public void ButtonWatchVideo()
    {
        HidePanelMain();
        
        var admob = GlobalServices.shareInstance.admob;
        // The panel is already hiding, so the result goes straight to the controller. Success
        // continues with a hat; failure ends the game.
        admob.ShowRewardAds((success) =>
        {
            if (success)
            {
                if (GameData.GetSharedGamedata().isHex)
                {
                    GameControllerHex.instance.Invoke("AutoUseOneMagicHat", 0.5f);
                }
                else
                {
                    GameController.instance.Invoke("AutoUseOneMagicHat", 0.5f);
                }
            }
            else
            {
                if (GameData.GetSharedGamedata().isHex)
                {
                    GameControllerHex.instance.GameOver(false, !useHat);
                }
                else
                {
                    GameController.instance.GameOver(false, !useHat);
                }
            }
        });
    }
}
