/*
 * Board cell sprite that can carry a bomb counter, a smile face overlay and up to three dots. A
 * bomb is a child prefab whose label shows the count. The tile subscribes to "DecreaseBombCount"
 * on NotificationCenter; each notice lowers the count, turns the label red with a warning at 3,
 * and at 0 sets game over and explodes the board. The smile face is created once and kept one
 * sorting order above the tile sprite. Dots come from a Resources prefab, only ever grow in
 * number, and pulse the tile when added.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tile : MonoBehaviour
{
    public Color color;

    public SmileFace smileFace;

    public GameObject smileFacePrefab;
    
    public int shapeIndex;

    public bool isSelected;

    public bool isHaveBomb;

    public int bombCount = 0;

    public bool isRemoved;

    Text textBomb;

    GameObject bombObject;

    public int myNumDots = 0;

    GameObject tileDots;

    /// <summary>
    /// Cached in Awake, so the sorting and smile-face methods rely on Awake having run.
    /// </summary>
    SpriteRenderer sp;

    private void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetHaveBomb()
    {
        SetHaveBomb(9, true);
    }

    public void SetHaveBomb(int bombCountVal, bool effect)
    {
        // A count of 0 means no bomb, so nothing is created or registered.
        if(bombCountVal == 0)
        {
            return;
        }
        isHaveBomb = true;
        bombCount = bombCountVal;
        // hide sprite
        this.GetComponent<SpriteRenderer>().enabled = false;
        //set bomb
        bombObject = Instantiate(GameController.instance.bombPrefab);
        GameObject bombExploded = bombObject.transform.Find("Bomb").gameObject;
        bombObject.transform.parent = this.transform;
        bombObject.transform.localScale = Vector3.one;
        bombObject.transform.localPosition = new Vector3(0, 0);
        // The bomb prefab must have children "Bomb", "Canvas" (with a Text as its first child) and
        // "BombWarning".
        textBomb = bombObject.transform.Find("Canvas").GetChild(0).GetComponent<Text>();
        textBomb.text = bombCount.ToString();
        //rotation
        if (effect)
        {
            AudioManager.PlaySound(AudioManager.Instance().bombOpen);
            // With the effect, the bomb spins to zero rotation over 2 s. Without it, the bomb is
            // turned -90 degrees on Y from its prefab rotation.
            iTween.RotateTo(bombObject, new Vector3(0, 0), 2f);
        }
        else
        {
            bombObject.transform.Rotate(new Vector3(0, -90, 0));
        }
        // Counts of 3 or less start already in warning. Higher counts get the warning when
        // DecreaseBombCount reaches 3.
        if (bombCount<=3)
        {
            textBomb.color = Color.red;
            GameObject bombWarning = bombObject.transform.Find("BombWarning").gameObject;
            bombWarning.SetActive(true);
        }
        // The matching RemoveObserver is in OnDestroy, which is guarded by isHaveBomb.
        NotificationCenter.DefaultCenter.AddObserver(this, "DecreaseBombCount");
    }

    public void AddSmileFace()
    {
        // Created only once per tile. Later calls reuse it and just restart its animation.
        if (smileFace == null)
        {
            GameObject smileFaceGO = Instantiate(smileFacePrefab);
            smileFace = smileFaceGO.GetComponent<SmileFace>();

            SpriteRenderer smileSP = smileFace.GetComponent<SpriteRenderer>();
            smileSP.sortingLayerName = sp.sortingLayerName;
            // One order above the tile so the face draws on top. UpdateSortingOrder and
            // UpdateSortingLayerName keep this offset.
            smileSP.sortingOrder = sp.sortingOrder + 1;

            smileFace.transform.SetParent(transform);
            smileFace.transform.localPosition = Vector3.zero;
        }

        smileFace.StartAnimate();
        smileFace.gameObject.SetActive(true);
    }

    public void RemoveSmileFace()
    {
        if (smileFace)
        {
            smileFace.StopAnimate();
            smileFace.gameObject.SetActive(false);
        }
    }

    public void UpdateSortingOrder(int order)
    {
        sp.sortingOrder = order;

        if (smileFace)
        {
            SpriteRenderer smileSP = smileFace.sp;
            smileSP.sortingOrder = sp.sortingOrder + 1;
        }
    }

    public void UpdateSortingLayerName(string layerName)
    {
        sp.sortingLayerName = layerName;

        if (smileFace)
        {
            SpriteRenderer smileSP = smileFace.sp;
            smileSP.sortingLayerName = sp.sortingLayerName;
        }
    }

    public void SetRemoved()
    {
        // Later bomb notices and dot pulses skip a removed tile. The smile face stops animating
        // but stays active.
        isRemoved = true;

        if (isRemoved && smileFace)
        {
            smileFace.StopAnimate();
        }
    }

    public void DecreaseBombCount()
    {
        if (isRemoved)
            return;
        // From 9 the count goes 8, 7 and so on. At 3 the label turns red and the warning shows; at
        // 0 the game ends. Below 0 only the label changes.
        bombCount--;
        textBomb.text = bombCount.ToString();
        if (bombCount == 3)
        {
            textBomb.color = Color.red;
            GameObject bombWarning = bombObject.transform.Find("BombWarning").gameObject;
            bombWarning.SetActive(true);
        }
        else if (bombCount == 0)
        {
            // Game over is set first, then the warning's Animator gets isExploded and the board on
            // the square controller runs Explose.
            GameController.gameState = GameController.GameState.GameOver;
            GameObject bombExplodedMsg = bombObject.transform.Find("BombWarning").gameObject;
            bombExplodedMsg.GetComponent<Animator>().SetBool("isExploded", true);
            GameController.instance.board.GetComponent<Board>().Explose();
        }
    }

    private void OnDestroy()
    {
        // Unregisters only tiles that got a bomb, and only while the notification center still
        // exists.
        if (isHaveBomb && NotificationCenter.DefaultCenter)
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "DecreaseBombCount");
        }
    }

    public void UpdateSkinDots()
    {
        if (tileDots == null)
        {
            return;
        }
        
        // The dots prefab must have at least three children, since GetChild past the count throws.
        const int MAX_NUM_DOTS = 3;
        
        for (int i = 0; i < MAX_NUM_DOTS; i ++)
        {
            GameObject dot = tileDots.transform.GetChild(i).gameObject;
            
            if (dot != null)
            {
                UpdateSkinDot(dot);
            }
        }
    }
    
    private void UpdateSkinDot(GameObject dot)
    {
        if (VersionConfig.CHANGE_SKIN)
        {
            // Dots are white in day mode and black otherwise, and are recoloured only when skin
            // changing is enabled.
            dot.GetComponent<SpriteRenderer>().color = ThemeModeController.IsDayMode() ? Color.white : Color.black;    
        }
    }

    public void AddDots(int numDots)
    {
        // Zero returns before any prefab is loaded, so dotless tiles get no dots object.
        if (numDots == 0)
            return;

        if (tileDots == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefab/TileDots");
            tileDots = Instantiate(prefab);
            tileDots.transform.SetParent(gameObject.transform);
            tileDots.transform.localPosition = Vector3.zero;
            tileDots.transform.localScale = Vector3.one;
        }

        // The count only rises: calling with 2 then 1 leaves two dots, while 1 then 3 activates
        // children 0 to 2 and recolours them. numDots must not exceed the prefab's child count.
        if (numDots > myNumDots)
        {
            myNumDots = numDots;
            for (int i = 0; i < numDots; i ++)
            {
                GameObject dot = tileDots.transform.GetChild(i).gameObject;
                UpdateSkinDot(dot);

                dot.SetActive(true);
            }

            if (!isRemoved)
            {
                // The tile pulses to 5 % above Board.tileScale for 0.1 s, then back: a tileScale
                // of 0.8 goes to 0.84, then 0.8.
                Vector3 normal = Vector3.one * Board.tileScale;
                iTween.ScaleTo(gameObject, iTween.Hash("scale", normal * 1.05f, "time", 0.1f));
                iTween.ScaleTo(gameObject, iTween.Hash("scale", normal, "delay", 0.1f, "time", 0.1f));    
            }  
        }
    }
}
