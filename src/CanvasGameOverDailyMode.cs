using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasGameOverDailyMode : CanvasGame
{
    public static bool isTimeUp = false;
    
    public Text textMessage;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        if (isTimeUp)
        {
            textMessage.text = "TIME UP!";
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void DidShowPanelMain()
    {
        // Overrides without calling base, so only the sound plays.
        AudioManager.PlaySound(AudioManager.Instance().gameOver);
    }

    public void ButtonOK()
    {
        SceneManager.LoadScene("MainMenuScene");
    }
}
