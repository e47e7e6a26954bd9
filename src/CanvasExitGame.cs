using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasExitGame : CanvasGame
{
    public static CanvasExitGame shareInstance = null;
    
    // Start is called before the first frame update
    public override void Start()
    {
        shareInstance = this;
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ButtonYes()
    {
        // The quit runs at the end of the frame, after the current frame has finished rendering.
        StartCoroutine(Quit());
        shareInstance = null;
    }

    public void ButtonNo()
    {
        HidePanelMain();
        shareInstance = null;
    }

    public static IEnumerator Quit()
    {
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }
}
