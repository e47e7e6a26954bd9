/*
 * Intro popup for daily mode. Its OK button sets up a square board VersionConfig.DELTA_SIZE cells
 * per side, turns hex mode off, switches the game mode to DailyMode and loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasGameOverDailyModeIntro : CanvasGame
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonOK()
    {
        Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
        GameData.GetSharedGamedata().isHex = false;
        GameController.gameMode = GameController.GameMode.DailyMode;
        SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);

        // Stores the start of the next local day, with the time of day dropped, as
        // DateTime.ToBinary text under DailyModeButton.keyTime. LoadScene takes effect after this
        // frame, so the save still runs.
        System.DateTime date = System.DateTime.Now.AddDays(1);
        System.DateTime dateOnly = new System.DateTime(date.Year, date.Month, date.Day);
        PlayerPrefs.SetString(DailyModeButton.keyTime, dateOnly.ToBinary().ToString());
    }
}
