/*
 * Base for popup canvases. On Start it slides panelMain from an off-screen anchor to the screen
 * centre, and on hide it slides it to another anchor, both with 0.3 s DOTween back easing.
 * Subclasses hook DidShowPanelMain, which runs after the slide-in, and DidHidePanelMain, which by
 * default destroys the whole canvas after the slide-out. PauseGame and ResumeGame set the static
 * game state through whichever controller, square or hex, has a live instance.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasGame : MonoBehaviour
{
    public enum PopUpAnchor
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    public GameObject panelBgr;

    public GameObject panelMain;

    public PopUpAnchor showAnchor = PopUpAnchor.Top;

    public PopUpAnchor hideAnchor = PopUpAnchor.Top;

    /// <summary>
    /// Screen-space centre the panel moves to. It is set in Start, so a subclass that overrides
    /// Start without calling base must set it itself, as CanvasGameOver does.
    /// </summary>
    protected Vector3 originalPos;

    Vector3 hidePos;

    // Start is called before the first frame update
    public virtual void Start()
    {
        originalPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

        ShowPanelMain();
    }

    protected void PauseGame()
    {
        // The square controller is checked first. If neither instance exists, the state is left
        // unchanged.
        if (GameController.instance != null)
        {
            GameController.gameState = GameController.GameState.Pause;
        }
        
        else if (GameControllerHex.instance != null)
        {
            GameControllerHex.gameState = GameController.GameState.Pause;
        }
    }

    protected void ResumeGame()
    {
        if (GameController.instance != null)
        {
            GameController.gameState = GameController.GameState.Playing;
        }
        
        else if (GameControllerHex.instance != null)
        {
            GameControllerHex.gameState = GameController.GameState.Playing;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Starts from the screen centre and shifts it off-screen. Left and Right shift by a full
    /// screen width. Top and Bottom shift by half the screen plus half the panel height: on a
    /// 1920-high screen with an 800-high panel, Top gives y = 960 + 960 + 400 = 2320. None leaves
    /// the centre, so the move does nothing visible.
    /// </summary>
    private Vector3 GetAnchorPos(PopUpAnchor anchor)
    {
        Vector3 anchorPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

        if (anchor == PopUpAnchor.Right)
        {
            float delta = Screen.width;
            anchorPos += new Vector3(delta, 0, 0);
        }
        else if (anchor == PopUpAnchor.Left)
        {
            float delta = Screen.width;
            anchorPos -= new Vector3(delta, 0, 0);
        }
        else if (anchor == PopUpAnchor.Top)
        {
            float delta = Screen.height / 2f + panelMain.GetComponent<RectTransform>().rect.height / 2;
            anchorPos += new Vector3(0, delta, 0);
        }
        else if (anchor == PopUpAnchor.Bottom)
        {
            float delta = Screen.height / 2f + panelMain.GetComponent<RectTransform>().rect.height / 2;
            anchorPos -= new Vector3(0, delta, 0);
        }

        return anchorPos;
    }

    public virtual void ShowPanelMain()
    {
        panelMain.transform.position = GetAnchorPos(showAnchor);

        var seq = DOTween.Sequence();
        seq.Append(panelMain.transform.DOMove(originalPos, 0.3f).SetEase(Ease.OutBack));
        // Runs only after the 0.3 s move ends, so subclass hooks see the panel already in place.
        seq.AppendCallback(() => DidShowPanelMain());
        seq.Play();
        
        AudioManager.PlaySound(AudioManager.Instance().newBlocks);
    }

    public virtual void DidShowPanelMain()
    {
    }

    public virtual void HidePanelMain()
    {
        var seq = DOTween.Sequence();
        // The panel leaves towards hideAnchor, which can differ from the side it entered from.
        seq.Append(panelMain.transform.DOMove(GetAnchorPos(hideAnchor), 0.3f).SetEase(Ease.InBack));
        seq.AppendCallback(() => DidHidePanelMain());
        
        AudioManager.PlaySound(AudioManager.Instance().newBlocks);
    }

    public virtual void DidHidePanelMain()
    {
        // The default end of a hide removes the whole canvas, so each instance is shown only once.
        Destroy(gameObject);
    }
}
