public class CanvasPause : CanvasGame
{
    public void ButtonResume()
    {
        HidePanelMain();
    }

    public override void DidHidePanelMain()
    {
        base.DidHidePanelMain();
        // GameController.PauseGame paused the game before opening this canvas.
        ResumeGame();
    }
}
