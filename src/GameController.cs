/*
 * Runs one play session of a block-placing board game. Start fills the board, the block tray and
 * the score from saved progress, from a fixed tutorial set-up or fresh, and Update turns a single
 * touch into dragging a block onto the board or into the magic hat. A valid board drop goes
 * through SelectDragBlock, which scores, awards hats per thousand points, saves progress and calls
 * CheckGameOver, whose no-moves path offers a hat, an ad or the game-over panel. The static
 * instance, gameMode and gameState are shared with other scripts, and Update ignores input while
 * gameState is Pause or GameOver. Daily mode adds a 90 second countdown and wins when no ice tiles
 * remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Scene-level coordinator that other components reach through the static instance; most popups and
/// effects gate its input by changing the static gameState or the effect flags.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Either the shared saved data or, in the tutorial, a new object holding one hat, so hat use
    /// during the tutorial changes a separate object.
    /// </summary>
    GameData gameData;
    Bounds cameraBounds;
    float admobHeight;

    /// <summary>
    /// Assigned in both Awake and OnEnable, so it points at whichever controller was enabled most
    /// recently.
    /// </summary>
    public static GameController instance;

    public GameObject topPanel;
    public GameObject board;
    public GameObject boardUI;
    public GameObject blockList;
    public GameObject blockPrefab;
    public GameObject magicHat;
    public GameObject hatBounds;
    public GameObject hatPosition;
    public GameObject magicWandParent;
    public GameObject particleMagicHatApply;
    public GameObject particleMagicHatAdd;
    public Animator animationMagicHatHalo;
    public Animator animatorMagicHatUsed;
    public GameObject tutorialHand;

    public GameObject scoreboard;
    public Button[] buttonRotates;

    /// <summary>
    /// Popup made by RunAnimationAddMagicHat and the number of hats it carries; both are read when
    /// DidRunAnimationAddMagicHat lands the popup on the hat icon.
    /// </summary>
    GameObject panelNumHatAdd;
    int numHatAdd;
    public Text textNumMagicHat;
    public Text textPointsAdd;
    public Text textPointsScored;
    /// <summary>
    /// Active only for scores of one million or more, when the plain Text takes over from the
    /// ScoreLabel.
    /// </summary>
    GameObject textPointsScoredParent;
    public ScoreLabel scoreLabel;

    public Text textBestScore;
    GameObject textBestScoreParent;
    public ScoreLabel bestScoreLabel;

    public Canvas mainCanvas;
    public Canvas bombCanvas;
    /// <summary>
    /// Running score; saved in progress and compared with the per-mode best score in GameOver.
    /// </summary>
    public int pointsScored;
    /// <summary>
    /// Score before the latest drop; used as the start of the count-up animation and to compute the
    /// progress-bar increase.
    /// </summary>
    int lastPointsScored = 0;
    float pointsAnimDuration;
    /// <summary>
    /// Whole thousands already rewarded with hats; Start restores it as pointsScored / 1000, so a
    /// resumed game at 2350 points starts at 2 and does not pay those thousands again.
    /// </summary>
    int currentNumHatAdded;

    /// <summary>
    /// Static so it can be chosen before this scene starts; Start copies it onto the Board.
    /// </summary>
    public static GameMode gameMode = GameMode.Classic;
    /// <summary>
    /// Object hit by the current touch, not only blocks; while it is non-null PauseGame does
    /// nothing.
    /// </summary>
    public GameObject gameObjectToDrag;
    bool draggingMode;

    /// <summary>
    /// Upward lift added to the dragged block so it shows above the finger; TouchBegan recomputes
    /// it from the block's height.
    /// </summary>
    Vector3 deltaVector = new Vector3(0f, 1f, 0f);
    /// <summary>
    /// Touch point minus block position at touch start, subtracted on every move so the block keeps
    /// its grip point.
    /// </summary>
    Vector3 offset;
    Vector3 v3Target;
    Vector3 touchWorldPos;
    Vector3 dragObjectOriginal;
    Vector3 localScaleOriginal;
    Vector3 localPosOriginal;
    Vector3 dragToPoint;
    /// <summary>
    /// Scale captured before the hint animation starts and handed back to StopRunHintAnimation.
    /// </summary>
    Vector3 blockHintScale = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Idle seconds without dragging; at 10 the hint animates once, and isShowHint then stops
    /// further hints until DisableBlockHint resets both.
    /// </summary>
    float hintTime = 0f;
    GameObject blockHint;
    bool isShowHint = false;

    RaycastHit hit;
    Board boardMono;

    /// <summary>
    /// Index into the per-size leaderboard key arrays, computed in Start from the board width.
    /// </summary>
    public static int bestScoreIndex;

    public UnityEngine.UI.Button buttonChangeSkin;
    public GameObject canvasTutorialDoubleCrossPrefab;
    public GameObject canvasButtonDoubleCrossTutorial;
    public GameObject canvasPausePrefab;
    public GameObject canvasMagicHatShopPrefab;
    public GameObject canvasMagicHatTutorialPrefab;
    public GameObject canvasGameOverPrefab;
    public GameObject canvasGameOverUseHatPrefab;
    public GameObject canvasGameOverWatchVideoPrefab;
    public GameObject messageDailyModeRulePrefab;
    public GameObject messageDailyModeBeginPrefab;
    public GameObject messageDailyModeAllClearedPrefab;
    public GameObject messageDailyModeTimeUpPrefab;
    public GameObject messageDailyModeNoMovesPrefab;
    GameObject canvasGameOver;
    public GameObject bombPrefab;

    public GameObject canvasTime;
    public Text textTime;

    /// <summary>
    /// The int value of the mode is part of the tutorial PlayerPrefs key built in Start, so
    /// renumbering changes which stored flags are read.
    /// </summary>
    public enum GameMode
    {
        None = -1,
        CanRotate = 0,
        Classic = 1,
        Bomb = 2,
        Hard = 3,
        DoubleCross = 4,
        DailyMode = 5
    }

    public enum GameState
    {
        Playing,
        Pause,
        GameOver
    }

    public static GameState gameState;

    /// <summary>
    /// Publishes this controller before any Start runs, so other scripts can reach it from their
    /// own Start.
    /// </summary>
    void Awake()
    {
        instance = this;
        Debug.Log(instance.name);
    }

    void OnEnable()
    {
        instance = this;
    }

    /// <summary>
    /// Order matters: missing prefabs and text parents are resolved first, then game data and score
    /// texts, then the Board gets the mode before being filled, and only then are saved progress
    /// and the game-over check applied.
    /// </summary>
    void Start()
    {
        // With a colour background the background object and board UI are hidden and the theme is
        // applied instead.
        if (VersionConfig.USING_COLOR_BACKGROUND)
        {
            GameObject background = GameObject.Find("background");
            if (background)
            {
                background.SetActive(false);
            }
            ThemeModeController.UpdateThemMode();
            boardUI.SetActive(false);
        }

        // Each prefab left empty in the inspector is loaded from Resources under the given path.
        if (canvasPausePrefab == null)
        {
            canvasPausePrefab = Resources.Load<GameObject>("Prefab/CanvasPause");
        }
        if (canvasMagicHatShopPrefab == null)
        {
            canvasMagicHatShopPrefab = Resources.Load<GameObject>("Prefab/CanvasBuyMagicHat");
        }
        if (canvasGameOverPrefab == null)
        {
            canvasGameOverPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOver");
        }
        if (canvasGameOverUseHatPrefab == null)
        {
            canvasGameOverUseHatPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverUseHat");
        }
        if (canvasGameOverWatchVideoPrefab == null)
        {
            canvasGameOverWatchVideoPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverWatchVideo");
        }
        if (canvasMagicHatTutorialPrefab == null)
        {
            canvasMagicHatTutorialPrefab = Resources.Load<GameObject>("Prefab/CanvasMagicHatTutorial");
        }

        // Cached here because UpdateBestScoreText and UpdatePointsScoredText toggle these parents
        // and would fail before this point.
        textBestScoreParent = textBestScore.transform.parent.gameObject;
        textPointsScoredParent = textPointsScored.transform.parent.gameObject;

        // Message prefabs are loaded only in daily mode; GameOver and CheckGameOver use them only
        // in that mode.
        if (gameMode == GameMode.DailyMode)
        {
            messageDailyModeRulePrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeRule");
            messageDailyModeBeginPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeBegin");
            messageDailyModeAllClearedPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeAllCleared");
            messageDailyModeTimeUpPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeTimeUp");
            messageDailyModeNoMovesPrefab = Resources.Load<GameObject>("Prefab/MessageDailyModeNoMoves");
        }
        else if (gameMode == GameMode.DoubleCross)
        {
            if (buttonChangeSkin != null)
            {
                buttonChangeSkin.gameObject.SetActive(false);
            }
            magicHat.SetActive(false);

            canvasButtonDoubleCrossTutorial.SetActive(true);
            magicHat = null;
        }

        bestScoreIndex = Board.matrixWidth - VersionConfig.DELTA_SIZE;
        // The tutorial starts with one hat so its second step can teach using it.
        if (isTutorial)
        {
            gameData = new GameData();
            gameData.numMagicHat = 1;
        }
        else
        {
            gameData = GameData.GetSharedGamedata();
        }
        gameState = GameState.Playing;

        UpdateBestScoreText();
        UpdateNumMagicHatText();

        boardMono = board.GetComponent<Board>();
        boardMono.gameMode = gameMode;

        if (isTutorial)
        {
            InitTutorial();
        }
        else
        {
            // A saved game restores the board matrix, bomb counter, tray and score, then
            // CheckGameOver runs at once so a restored board with no moves ends straight away.
            GameProgress1010 gameProgressNormal = ProgressData.GetGameProgress1010();
            if (gameProgressNormal != null)
            {
                boardMono.InitBoard(gameProgressNormal.matrix);
                boardMono.bombGenerateCount = gameProgressNormal.bombGenerateCount;
                blockList.GetComponent<BlockList>().RandomBlocks(gameProgressNormal.blockList);

                pointsScored = gameProgressNormal.pointsScored;
                currentNumHatAdded = pointsScored / 1000;
                UpdatePointsScoredText(false);

                CheckGameOver();
            }
            else
            {
                // No saved progress: a fresh board and tray, and the game counter is increased.
                boardMono.InitBoard(null);
                blockList.GetComponent<BlockList>().RandomBlocks(null);
                GlobalServices.AddNumGames(1);
            }

            if (CanvasMainGame.instance != null) CanvasMainGame.instance.InitProgressBarValue(pointsScored);

            // Daily mode stays paused through two intro messages. The rule message starts at 0 and
            // ShowMessageDailyMode returns 2.0, so the begin message runs from 2.0 to 4.0 and its
            // callback StartGameDailyMode resumes play; ices are spawned from 2.5.
            if (GameController.gameMode == GameController.GameMode.DailyMode)
            {
                gameState = GameState.Pause;
                scoreboard.SetActive(false);
                canvasTime.SetActive(true);
                GameObject message1 = Object.Instantiate(messageDailyModeRulePrefab);
                float delayTime1 = ShowMessageDailyMode(message1, 0f, null);
                {
                    GameObject message2 = Object.Instantiate(messageDailyModeBeginPrefab);
                    ShowMessageDailyMode(message2, delayTime1, "StartGameDailyMode");
                }
                boardMono.RandomIces(delayTime1 + 0.5f);
            }
            // Per-mode, per-shape flag; for double cross with isHex false the key reads
            // ShowTutorial4False. A value of 1 shows the tutorial once, and the flag is reset to 0
            // even for Classic and Daily, which show nothing.
            string tutorialKey = "ShowTutorial" + (int)GameController.gameMode + gameData.isHex;
            if (PlayerPrefs.GetInt(tutorialKey) == 1)
            {
                if (gameMode == GameMode.DoubleCross)
                {
                    ButtonTurorialDoubleCross();
                }
                else if (gameMode != GameMode.Classic && gameMode != GameMode.DailyMode)
                {
                    Instantiate(GlobalServices.shareInstance.canvasTutorialPrefab);
                }
                PlayerPrefs.SetInt(tutorialKey, 0);
            }
            GlobalServices.shareInstance.ShowRateUs();
            Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen("Game", string.Empty);

            GlobalServices.shareInstance.LogPlayOneGame(gameData.isHex, gameMode);
        }
    }

    /// <summary>
    /// Step 0 teaches drag and drop and step 1 teaches the magic hat; TouchBegan, TouchEnded and
    /// UsingMagicHat all branch on the step.
    /// </summary>
    public bool isTutorial;
    public int stepTutorial;
    public GameObject tutorialSquareBoard;
    Sequence currentHandSequence;
    GameObject tutorialBlock;

    /// <summary>
    /// Builds a fixed tray instead of random blocks. In step 0 the three-cell corner shape in slot
    /// 1 is the only block touch accepts, and the hand points from slot 1 to cell [5, 4]; in step 1
    /// only the middle slot holds a block (the others get empty shapes) and the hand points at the
    /// hat.
    /// </summary>
    void InitTutorial()
    {
        if (stepTutorial == 0) // tutorial drag and drop
        {
            boardMono.InitBoard(null);
            BlockData[] blocks = new BlockData[3];
            blocks[0] = new BlockData(new int[,] {
                { 1, 1, 1 }
            }, 0);
            blocks[1] = new BlockData(new int[,] {
                { 0, 0, 1 },
                { 0, 0, 1 },
                { 1, 1, 1 }
            }, 3);
            blocks[2] = new BlockData(new int[,] {
                { 1, 1 },
                { 1, 0 },
            }, 1);

            BlockList blockListComp = blockList.GetComponent<BlockList>();
            blockListComp.RandomBlocks(blocks);
            tutorialBlock = (GameObject)blockListComp.listBlocks[1];
            {
                ShowTutorialHand(blockListComp.blockContainers[1].transform.position, boardMono.matrix[5, 4].transform.position);
            }
        }
        else if (stepTutorial == 1)
        {
            boardMono.InitBoard(null);
            BlockData[] blocks = new BlockData[3];
            blocks[0] = new BlockData(new int[0, 0], 0);
            blocks[1] = new BlockData(new int[,] {
                { 1, 1 },
                { 1, 1}
            }, 3);
            blocks[2] = new BlockData(new int[0, 0], 0);

            BlockList blockListComp = blockList.GetComponent<BlockList>();

            blockListComp.RandomBlocks(blocks);
            {
                ShowTutorialHand(blockListComp.blockContainers[1].transform.position, magicHat.transform.position);
            }
        }
    }

    /// <summary>
    /// Skip, Next and OK all finish the current tutorial step through TutorialNewController; Back
    /// returns to the first tutorial.
    /// </summary>
    public void SkipTutorial()
    {
        TutorialNewController.instance.FinishCurrentTutorial();
    }

    public void NextTutorial()
    {
        TutorialNewController.instance.FinishCurrentTutorial();
    }

    public void BackTutorial()
    {
        TutorialNewController.instance.BackToTutorial1();
    }

    public void OKTutorial()
    {
        TutorialNewController.instance.FinishCurrentTutorial();
    }

    /// <summary>
    /// Deactivating this object also stops Update, so no input is read until ShowAll turns it back
    /// on.
    /// </summary>
    public void HideAll()
    {
        CanvasBuyMagicHat.instance.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        topPanel.SetActive(false);
        board.SetActive(false);
        blockList.SetActive(false);
    }

    public void ShowAll()
    {
        CanvasBuyMagicHat.instance.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        topPanel.SetActive(true);
        board.SetActive(true);
        blockList.SetActive(true);
    }

    /// <summary>
    /// Called by name as the iTween completion of the daily begin message; it ends the intro pause
    /// and removes the message.
    /// </summary>
    void StartGameDailyMode(GameObject messageObject)
    {
        gameState = GameState.Playing;
        Object.Destroy(messageObject);
    }

    /// <summary>
    /// Slides a message from fully off-screen left to the world origin in 0.5 s after delayTime,
    /// holds it 1 s, slides it off-screen right in 0.5 s, then calls the named callback with the
    /// message. The offset is half of screen width plus message width on each side. Returns the
    /// moment the exit slide ends, delayTime + 2.0, so calls can be chained.
    /// </summary>
    float ShowMessageDailyMode(GameObject messageObject, float delayTime, string callback)
    {
        // Without a callback the message simply destroys itself after leaving.
        string stringCallback = callback == null ? "DestroyMessage" : callback;

        Bounds bounds = Utilities.OrthographicBounds();
        RectTransform rt = messageObject.GetComponent<RectTransform>();
        Vector3 startPos = messageObject.transform.position;
        Vector3 endPos = startPos;

        endPos.x += (bounds.size.x + rt.rect.size.x) / 2f;
        startPos.x -= (bounds.size.x + rt.rect.size.x) / 2f;
        messageObject.transform.position = startPos;

        iTween.MoveTo(messageObject, iTween.Hash(
            "position", Vector3.zero,
            "time", 0.5f,
            "delay", delayTime,
            "easeType", iTween.EaseType.easeOutBack));
        iTween.MoveTo(messageObject, iTween.Hash(
            "position", endPos,
            "time", 0.5f,
            "delay", delayTime + 0.5f + 1f,
            "easeType", iTween.EaseType.easeInBack,
            "oncompletetarget", this.gameObject,
            "oncomplete", stringCallback,
            "oncompleteparams", messageObject));

        return delayTime + 0.5f + 1f + 0.5f;
    }

    /// <summary>
    /// Waits delayTime, drops a message from above the screen to the origin in 0.5 s, and on
    /// landing calls the won or game-over delay method by name; the sound plays as the slide
    /// begins.
    /// </summary>
    IEnumerator ShowMessageGameOver(GameObject messagePrefab, bool isWin, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        GameObject messageObject = Object.Instantiate(messagePrefab);
        string callbackFunc = isWin ? "ShowPanelDailyModeWonDelay" : "ShowPanelDailyModeGameOverDelay";
        Bounds bounds = Utilities.OrthographicBounds();
        RectTransform rt = messageObject.GetComponent<RectTransform>();
        Vector3 pos = messageObject.transform.position;
        pos.y += (bounds.size.y + rt.rect.size.y) / 2f;
        messageObject.transform.position = pos;

        iTween.MoveTo(messageObject, iTween.Hash(
            "position", Vector3.zero,
            "time", 0.5f,
            "oncompletetarget", this.gameObject,
            "oncomplete", callbackFunc,
            "oncompleteparams", messageObject));

        // sound
        if (isWin)
            AudioManager.PlaySound(AudioManager.Instance().iceClearedAll);
        else
            AudioManager.PlaySound(AudioManager.Instance().outOfMove);
    }

    void DestroyMessage(GameObject messageObject)
    {
        Object.Destroy(messageObject);
    }

    /// <summary>
    /// Called on landing; the message stays on screen and the won panel appears one second later.
    /// </summary>
    void ShowPanelDailyModeWonDelay(GameObject messageObject)
    {
        Invoke("ShowPanelDailyModeWon", 1f);
    }

    void ShowPanelDailyModeWon()
    {
        GameObject panelPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyModeWon");
        Object.Instantiate(panelPrefab);
    }

    /// <summary>
    /// Same as the won path but opens the daily game-over panel one second after landing.
    /// </summary>
    void ShowPanelDailyModeGameOverDelay(GameObject messageObject)
    {
        Invoke("ShowPanelDailyModeGameOver", 1f);
    }

    void ShowPanelDailyModeGameOver()
    {
        GameObject panelPrefab = Resources.Load<GameObject>("Prefab/CanvasGameOverDailyMode");
        Object.Instantiate(panelPrefab);
    }

    void Layout()
    {
    }

    /// <summary>
    /// Saves a progress snapshot built by GetGameProgressBlockListOnly.
    /// </summary>
    public void SaveBlockList()
    {
        GameProgress1010 game = GameProgress1010.GetGameProgressBlockListOnly(this);
        ProgressData.SaveGameProgress1010(game);
    }

    /// <summary>
    /// With hats left this only shows the hand guiding the biggest block to the hat; no hat is
    /// spent until a block is dropped on it.
    /// </summary>
    public void ButtonMagicHat()
    {
        if (gameData.numMagicHat > 0)
        {
            ShowHandMagicHatTutorial();
        }
        else
        {
            ShowCanvasBuyMagicHat();
        }
    }

    public void ShowHandMagicHatTutorial()
    {
        BlockList blockListComp = blockList.GetComponent<BlockList>();
        GameObject biggestBlockObj = blockListComp.GetBiggestBlockObj();
        ShowTutorialHand(biggestBlockObj.transform.position, magicHat.transform.position);
    }

    /// <summary>
    /// Returns while the hand is already showing, so repeated calls do not restart it. Each loop is
    /// 0.5 s wait, 0.5 s fade in, 1 s move, 0.5 s wait, 0.5 s fade out and 0.5 s wait, 3.5 s in
    /// total, repeating until the sequence is killed.
    /// </summary>
    public void ShowTutorialHand(Vector3 from, Vector3 to)
    {
        if (tutorialHand.activeSelf) return;

        if (currentHandSequence != null) currentHandSequence.Kill();

        tutorialHand.SetActive(true);
        tutorialHand.transform.position = from;
        SpriteRenderer sp = tutorialHand.transform.GetChild(0).GetComponent<SpriteRenderer>();
        sp.color = new Color(1f, 1f, 1f, 0f);

        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(0.5f).Append(sp.DOFade(1f, 0.5f)).Append(tutorialHand.transform.DOMove(to, 1f)).
            AppendInterval(0.5f).Append(sp.DOFade(0f, 0.5f)).
            AppendInterval(0.5f).SetLoops(-1);
        mySequence.Play();

        currentHandSequence = mySequence;
    }

    public void ShowCanvasBuyMagicHat()
    {
        Object.Instantiate(canvasMagicHatShopPrefab);
        Firebase.Analytics.FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "square_click_magic_hats_menu");
    }

    public void BuyMagicHat()
    {
        gameData.numMagicHat += 3;
        UpdateNumMagicHatText();
    }

    /// <summary>
    /// Clears both effect flags first so Update is not left blocked by an effect that was running.
    /// Saved progress is removed, and currentTopLeftIndex goes back to (-1,-1,-1) so the next drag
    /// recomputes highlights.
    /// </summary>
    public void RestartGame()
    {
        isRunningEffect = false;
        isRunningAddMagicHatEffect = false;
        ProgressData.SaveGameProgress1010(null);
        currentNumHatAdded = 0;
        pointsScored = 0;
        currentTopLeftIndex = Vector3.one * -1;
        UpdateNumMagicHatText();
        UpdatePointsScoredText(false);
        UpdateBestScoreText();
        if (CanvasMainGame.instance != null) CanvasMainGame.instance.InitProgressBarValue(pointsScored);
        this.bombCanvas.gameObject.SetActive(true);
        boardMono.Reset();
        blockList.GetComponent<BlockList>().Reset();
        gameState = GameState.Playing;
        GlobalServices.AddNumGames(1);
        GlobalServices.shareInstance.LogPlayOneGame(gameData.isHex, gameMode);
    }

    /// <summary>
    /// Ignored while a touch holds an object, so pausing cannot interrupt a drag.
    /// </summary>
    public void PauseGame()
    {
        if (gameObjectToDrag != null)
            return;

        gameState = GameState.Pause;
        Object.Instantiate(canvasPausePrefab);
        Firebase.Analytics.FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "square_click_pause");
    }

    public void UpdateNumMagicHatText()
    {
        textNumMagicHat.text = gameData.numMagicHat.ToString();
    }

    /// <summary>
    /// Below one million the ScoreLabel shows the score; from one million the plain Text is shown
    /// instead. Only animated updates outside the tutorial feed the progress bar, by the change
    /// since the last drop: 120 to 150 adds 30.
    /// </summary>
    void UpdatePointsScoredText(bool animation)
    {
        if (pointsScored < 1000000)
        {
            if (textPointsScoredParent.activeSelf)
                textPointsScoredParent.SetActive(false);
            scoreLabel.SetNumber(pointsScored, animation);
        }
        else
        {
            if (!textPointsScoredParent.activeSelf)
                textPointsScoredParent.SetActive(true);
            UpdatePointsScoredTextNormal(animation);
        }

        if (isTutorial || !animation) return;
        if (CanvasMainGame.instance != null)
        {
            CanvasMainGame.instance.UpdateValueProgressBar(pointsScored - lastPointsScored);
        }
    }

    /// <summary>
    /// Animated mode counts from lastPointsScored up to pointsScored over pointsAnimDuration.
    /// </summary>
    void UpdatePointsScoredTextNormal(bool animation)
    {
        if (animation)
        {
            StartCoroutine(Utilities.CoroutineIncreasePoint(textPointsScored, pointsAnimDuration, lastPointsScored, pointsScored));
        }
        else
        {
            textPointsScored.text = pointsScored.ToString(VersionConfig.FORMAT_NUMBER);
        }
    }


    /// <summary>
    /// Same one-million switch between ScoreLabel and plain Text as the current score, without
    /// animation.
    /// </summary>
    void UpdateBestScoreText()
    {
        int bestScore = GetBestScore();
        if (bestScore < 1000000)
        {
            textBestScoreParent.SetActive(false);
            bestScoreLabel.SetNumber(bestScore, false);
        }
        else
        {
            textBestScoreParent.SetActive(true);
            textBestScore.text = bestScore.ToString(VersionConfig.FORMAT_NUMBER);
        }
    }

    /// <summary>
    /// Classic and daily mode both read the general best score; the other modes have their own
    /// fields.
    /// </summary>
    public int GetBestScore()
    {
        if (gameMode == GameMode.Hard)
        {
            return gameData.bestScoredHard;
        }
        else if (gameMode == GameMode.CanRotate)
        {
            return gameData.bestScoredRotate;
        }
        else if (gameMode == GameMode.Bomb)
        {
            return gameData.bestScoredBomb;
        }
        else if (gameMode == GameMode.DoubleCross)
        {
            return gameData.bestScoredDoubleCross;
        }
        else
        {
            return gameData.bestScored;
        }
    }

    /// <summary>
    /// Continue offers in order of preference: a hat if any is owned, otherwise a rewarded video if
    /// one is loaded, otherwise the game ends.
    /// </summary>
    public void NoMovesAndAskToContinue()
    {
        if (gameData.numMagicHat > 0)
        {
            Object.Instantiate(canvasGameOverUseHatPrefab);
        }
        else if (GoogleMobileAdsDemoScript.instance.IsRewardAdsLoaded())
        {
            Object.Instantiate(canvasGameOverWatchVideoPrefab);
        }
        else
        {
            GameOver(false);
        }
    }

    /// <summary>
    /// In daily mode bombExploded means time ran out, as Update passes true at zero; only a message
    /// is shown and saved progress is left as is. Other modes clear saved progress, raise the
    /// per-mode best score, report to the mode's leaderboard, open the game-over canvas and save to
    /// the cloud.
    /// </summary>
    public void GameOver(bool bombExploded, bool showAds = true)
    {
        gameState = GameState.GameOver;
        if (gameMode == GameMode.DailyMode)
        {
            CanvasGameOverDailyMode.isTimeUp = bombExploded;
            GameObject messagePrefab = bombExploded ? messageDailyModeTimeUpPrefab : messageDailyModeNoMovesPrefab;
            StartCoroutine(ShowMessageGameOver(messagePrefab, false, 0f));
        }
        else
        {
            ProgressData.SaveGameProgress1010(null);        // delete saved progress when game over
            string leaderboardKey = "";
            if (gameMode == GameMode.CanRotate)
            {
                if (pointsScored > gameData.bestScoredRotate)
                {
                    gameData.bestScoredRotate = pointsScored;
                }
                // Leaderboards are chosen per board size through bestScoreIndex, except double
                // cross, which uses one key.
                leaderboardKey = VersionConfig.KEYS_LEADERBOARD_1010_ROTATE[bestScoreIndex];
            }
            else if (gameMode == GameMode.Hard)
            {
                if (pointsScored > gameData.bestScoredHard)
                {
                    gameData.bestScoredHard = pointsScored;
                }
                leaderboardKey = VersionConfig.KEYS_LEADERBOARD_1010_HARD[bestScoreIndex];
            }
            else if (gameMode == GameMode.Bomb)
            {
                if (pointsScored > gameData.bestScoredBomb)
                {
                    gameData.bestScoredBomb = pointsScored;
                }
                leaderboardKey = VersionConfig.KEYS_LEADERBOARD_1010_BOMB[bestScoreIndex];
            }
            else if (gameMode == GameMode.DoubleCross)
            {
                if (pointsScored > gameData.bestScoredDoubleCross)
                {
                    gameData.bestScoredDoubleCross = pointsScored;
                }
                leaderboardKey = VersionConfig.KEYS_LEADERBOARD_1010_DOUBLE_CROSS;
            }
            else
            {
                if (pointsScored > gameData.bestScored)
                {
                    gameData.bestScored = pointsScored;
                }
                leaderboardKey = VersionConfig.KEYS_LEADERBOARD_1010_CLASSIC[bestScoreIndex];
            }

            // Scores are reported only for a signed-in player; failures are not retried.
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(pointsScored, leaderboardKey, (bool success) =>
                {
                    if (success)
                    {
                        Debug.Log("Success");
                    }
                });
            }

            canvasGameOver = Object.Instantiate(canvasGameOverPrefab);
            CanvasGameOver canvasGameOverComponent = canvasGameOver.GetComponent<CanvasGameOver>();
            // The bomb-exploded flag is only passed on in Bomb mode; other modes always show the
            // ordinary ending.
            canvasGameOverComponent.isBombExplode = gameMode == GameMode.Bomb && bombExploded;
            canvasGameOverComponent.showAds = showAds;

            GlobalServices.shareInstance.LogFinishOneGame(gameData.isHex, gameMode);

            GPG_CloudSaveSystem.Instance.SaveToCloud();

            // One event is logged for every layer from 0 to numLayer inclusive, so numLayer 2 logs
            // top_0, top_1 and top_2.
            int numLayer = GlobalServices.shareInstance.GetScoresLayer(gameData.isHex, gameMode, pointsScored);

            for (int i = 0; i <= numLayer; i++)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "game_over_at_top_" + i);
            }
        }
    }

    public void ChangeToNextSkin()
    {
        ThemeModeController.ToNextSkin();
        UpdateSkin();
    }

    public void UpdateSkin()
    {
        boardMono.UpdateSkin();
        blockList.GetComponent<BlockList>().UpdateSkin();
    }

    /// <summary>
    /// Set by other code while an effect plays; while it is true Update skips hints and touch
    /// handling.
    /// </summary>
    public bool isRunningEffect;
    /// <summary>
    /// True while a hat or bonus popup is showing; it blocks input and queues further hat popups.
    /// </summary>
    bool isRunningAddMagicHatEffect;

    /// <summary>
    /// The daily countdown runs before the effect checks, so time keeps passing during animations;
    /// only Pause and GameOver stop it.
    /// </summary>
    void Update()
    {
        if (gameState == GameState.GameOver || gameState == GameState.Pause)
            return;

        if (gameMode == GameMode.DailyMode)
        {
            // Display uses the rounded remaining time: 75.4 s rounds to 75 and shows 01:15.
            timeCountdown -= Time.deltaTime;
            int intCountDown = Mathf.RoundToInt(timeCountdown);
            if (timeCountdown > 0)
            {
                textTime.text = (intCountDown / 60).ToString().PadLeft(2, '0') + ":" + (intCountDown % 60).ToString().PadLeft(2, '0');
                // tenCountdown starts at 10 and drops each time the rounded time reaches it, so
                // the tick plays once per second from 10 downwards.
                if (Mathf.RoundToInt(timeCountdown) == tenCountdown)
                {
                    tenCountdown--;
                    AudioManager.PlaySound(AudioManager.Instance().clockCountDown);
                }
            }
            else
            {
                GameOver(true);
                return;
            }
        }

        if (isRunningEffect)
            return;

        if (isRunningAddMagicHatEffect)
            return;

        // hint
        if (!draggingMode && !isShowHint)
        {
            hintTime += Time.deltaTime;
            if (hintTime >= 10f)
            {
                if (!blockHint)
                {
                    blockHint = boardMono.CheckGameOver();
                }
                if (blockHint)
                {
                    blockHintScale = blockHint.transform.localScale;
                    blockHint.GetComponent<Block>().RunHintAnimation(blockHintScale);
                }
                isShowHint = true;
            }
        }
        // Any frame with two or more touches is ignored entirely, which keeps a drag from jumping
        // between fingers.
        if (Input.touches.Length > 1)
        {
            return;
        }

        foreach (Touch t in Input.touches)
        {
            // The shared v3touch carries the screen position to the handlers, which take no
            // parameters.
            v3touch = t.position;
            switch (t.phase)
            {
                case TouchPhase.Began:
                    TouchBegan();
                    break;
                case TouchPhase.Moved:
                    TouchMoved();
                    break;
                case TouchPhase.Ended:
                    TouchEnded();
                    break;
                default:
                    break;
            }
        }
    }

    Vector3 v3touch;
    /// <summary>
    /// Block-local indices of cells that would complete lines at the current drag position, kept so
    /// the smiles can be removed from the dragged block later.
    /// </summary>
    int[] rowsBlock, colsBlock;
    /// <summary>
    /// canFill is the validity of the drag's current cell, consumed by TouchEnded; insideMagicHat
    /// makes the hat enter and leave tweens fire once per crossing.
    /// </summary>
    bool canFill, insideMagicHat;
    /// <summary>
    /// Holds cols.Length, the number of columns the current position would complete, which the
    /// tutorial checks on drop.
    /// </summary>
    int numRows;

    /// <summary>
    /// Uses a 3D physics raycast, so only objects with 3D colliders can be picked. In tutorial step
    /// 0 any other object is remembered but not lifted, and TouchEnded then clears it.
    /// </summary>
    void TouchBegan()
    {
        Ray ray = Camera.main.ScreenPointToRay(v3touch);
        if (Physics.Raycast(ray, out hit))
        {
            gameObjectToDrag = hit.collider.gameObject;

            if (isTutorial && stepTutorial == 0)
            {
                if (gameObjectToDrag != tutorialBlock) return;
            }

            if (gameObjectToDrag.GetComponent<Block>())
            {
                iTween.Stop(gameObjectToDrag);
                DisableBlockHint();

                localScaleOriginal = gameObjectToDrag.transform.localScale;
                localPosOriginal = gameObjectToDrag.GetComponent<Block>().posInBlockList;

                dragObjectOriginal = gameObjectToDrag.transform.position;

                gameObjectToDrag.GetComponent<Block>().SetChildDragState();
                touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3((v3touch.x), (v3touch.y)));

                offset = touchWorldPos - dragObjectOriginal;
                draggingMode = true;

                // The lift is three quarters of the block height with a minimum of 1: height 3
                // gives 2.25, height 1 gives 1.
                deltaVector = new Vector3(0f, Mathf.Max(gameObjectToDrag.GetComponent<Block>().blockHeight * 0.75f, 1));
                dragToPoint = gameObjectToDrag.transform.position + deltaVector;

                // Blocks are dragged at 0.9 scale; TouchEnded restores localScaleOriginal or
                // scales to 1 on a valid drop.
                gameObjectToDrag.transform.localScale = Vector3.one * 0.9f;
                gameObjectToDrag.transform.position = dragToPoint;

                if (isTutorial)
                    if (tutorialHand) tutorialHand.SetActive(false);
            }
        }
    }

    /// <summary>
    /// (-1,-1,-1) means no cell evaluated yet, forcing the first move of a drag to compute
    /// highlights.
    /// </summary>
    Vector3 currentTopLeftIndex = Vector3.one * -1;

    /// <summary>
    /// Moves the block with the finger and, only when its top-left board cell changes, re-checks
    /// validity and redraws the line highlights; this keeps the board checks out of frames where
    /// the cell stays the same.
    /// </summary>
    void TouchMoved()
    {

        if (gameObjectToDrag)
        {
            if (isTutorial && stepTutorial == 0)
            {
                if (gameObjectToDrag != tutorialBlock) return;
            }

            Block _block = gameObjectToDrag.GetComponent<Block>();
            if (_block != null && draggingMode)
            {
                touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3((v3touch.x), (v3touch.y)));
                v3Target = touchWorldPos - offset;
                gameObjectToDrag.transform.position = new Vector3(v3Target.x, v3Target.y) + deltaVector;

                // block dang drag, board vẽ highlight tiles theo vị trí drag
                _block.topLeftIndex = boardMono.GetTopLeftIndexOfBlock(gameObjectToDrag);
                if (currentTopLeftIndex.x != _block.topLeftIndex.x || currentTopLeftIndex.y != _block.topLeftIndex.y)
                {
                    canFill = boardMono.CheckBlockIsValid(gameObjectToDrag, true);
                    if (canFill)
                    {
                        int[] _rowsBlock, _colsBlock;
                        int[] rows = boardMono.CheckBlockFillAnyRows2(gameObjectToDrag, out _rowsBlock);
                        int[] cols = boardMono.CheckBlockFillAnyColumns2(gameObjectToDrag, out _colsBlock);
                        numRows = cols.Length;
                        // Old smiles are removed before new ones are added, so only the lines for
                        // the current cell stay marked.
                        HideAllCanClearHighlights();
                        if (rows.Length > 0 || cols.Length > 0)
                        {
                            AudioManager.PlaySound(AudioManager.Instance().wow);
                            boardMono.AddSmileFacesToRowsAndCols(rows, cols);
                            _block.AddSmileFacesToRowsAndCols(_rowsBlock, _colsBlock);
                            rowsBlock = _rowsBlock;
                            colsBlock = _colsBlock;
                        }
                    }
                    else
                    {
                        HideAllCanClearHighlights();
                    }
                }
                currentTopLeftIndex = _block.topLeftIndex;

                // The hat test uses the block's pivot against the hat's 2D bounds; entering
                // shrinks the block to 0.5 and tilts the wand 25 degrees, leaving restores 0.9
                // scale and the wand.
                if (magicHat)
                {
                    if (hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position))
                    {
                        if (!insideMagicHat)
                        {
                            Debug.Log("Scale down");
                            insideMagicHat = true;
                            iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.5f, 0.2f);
                            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);

                            animatorMagicHatUsed.gameObject.SetActive(true);
                            animatorMagicHatUsed.Play("ShowCircles", -1, 0f);
                        }
                    }
                    else
                    {
                        if (insideMagicHat)
                        {
                            Debug.Log("Scale up");
                            iTween.ScaleTo(gameObjectToDrag, Vector3.one * 0.9f, 1f);
                            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
                            insideMagicHat = false;

                            animatorMagicHatUsed.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves a drag: over the hat it spends a hat or opens the shop, on a valid cell it places
    /// the block, otherwise it returns the block to its tray slot. Every block path then resets the
    /// per-drag state, so the next touch starts clean.
    /// </summary>
    void TouchEnded()
    {
        if (gameObjectToDrag)
        {
            if (isTutorial && stepTutorial == 0)
            {
                if (gameObjectToDrag != tutorialBlock)
                {
                    gameObjectToDrag = null;
                    return;
                }
            }

            Block blockComponent = gameObjectToDrag.GetComponent<Block>();
            if (blockComponent != null)
            {
                if (magicHat && hatBounds.GetComponent<BoxCollider2D>().bounds.Contains(gameObjectToDrag.transform.position))
                {
                    if (gameData.numMagicHat > 0)
                    {
                        UsingMagicHat(gameObjectToDrag);
                    }
                    else
                    {
                        // With no hats the block is sent back to its tray position and the shop
                        // opens instead.
                        gameObjectToDrag.transform.localScale = localScaleOriginal;
                        iTween.MoveTo(gameObjectToDrag, localPosOriginal, 0.2f);
                        ShowCanvasBuyMagicHat();
                    }
                }
                else
                {
                    if (isTutorial)
                    {
                        // The tutorial narrows the validity check. Step 0 accepts a legal drop
                        // only where it clears exactly three columns, and step 1 where it clears
                        // at least one.
                        if (stepTutorial == 0)
                        {
                            canFill = canFill && numRows == 3;
                        }
                        if (stepTutorial == 1)
                        {
                            canFill = canFill && numRows > 0;
                        }
                    }

                    // drop block to board
                    if (canFill)
                    {
                        // Scale goes back to 1 for the board, the Board places the block, and
                        // SelectDragBlock does scoring and bookkeeping.
                        iTween.ScaleTo(gameObjectToDrag, Vector3.one, 0.3f);
                        boardMono.PlaceSelectedBlockInPosition(gameObjectToDrag);
                        selectedBlock = gameObjectToDrag;
                        SelectDragBlock();
                    }
                    else
                    {
                        AudioManager.PlaySound(AudioManager.Instance().returned);
                        iTween.Stop(gameObjectToDrag);
                        blockComponent.SetChildNormalState();
                        gameObjectToDrag.transform.localScale = localScaleOriginal;
                        gameObjectToDrag.transform.position = localPosOriginal;
                        boardMono.ClearHighlightedTiles();
                        HideAllCanClearHighlights();
                        // The game-over check is repeated after a failed drop, which also
                        // refreshes blockHint.
                        CheckGameOver();

                        if (isTutorial)
                            if (tutorialHand) tutorialHand.SetActive(true);
                    }
                }
                canFill = false;
                insideMagicHat = false;
                gameObjectToDrag = null;
                currentTopLeftIndex = Vector3.one * -1;
                if (magicWandParent)
                {
                    iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
                }
                animatorMagicHatUsed.gameObject.SetActive(false);
                draggingMode = false;
            }
            else
            {
                gameObjectToDrag = null;
            }
        }
    }

    /// <summary>
    /// Flies the biggest tray block to the hat over one second, then calls UsingMagicHat by name
    /// with that block; the wand tilts meanwhile.
    /// </summary>
    public void AutoUseOneMagicHat()
    {
        BlockList blockListComp = blockList.GetComponent<BlockList>();
        GameObject biggestBlockObj = blockListComp.GetBiggestBlockObj();
        iTween.MoveTo(biggestBlockObj,
            iTween.Hash(
                "position", magicHat.transform.position,
                "time", 1f,
                "oncomplete", "UsingMagicHat",
                "oncompletetarget", this.gameObject,
                "oncompleteparams", biggestBlockObj));
        iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 25f), 0.5f);
    }

    /// <summary>
    /// Spends one hat, clamped at zero, and has the tray swap the block for a small one. Outside
    /// the tutorial progress is saved locally and to the cloud right away; in tutorial step 1 the
    /// hat is disabled and the hand now points from slot 1 to cell [4, 2].
    /// </summary>
    void UsingMagicHat(GameObject blockObj)
    {
        AudioManager.PlaySound(AudioManager.Instance().useMagicHat);
        gameData.numMagicHat--;
        if (gameData.numMagicHat < 0) gameData.numMagicHat = 0;

        UpdateNumMagicHatText();
        particleMagicHatApply.GetComponent<ParticleSystem>().Play();

        blockList.GetComponent<BlockList>().ReplaceBlockWithSmallBlock(blockObj);
        if (tutorialHand)
        {
            tutorialHand.SetActive(false);
            if (currentHandSequence != null)
                currentHandSequence.Kill();
        }

        if (!isTutorial)
        {
            GameProgress1010 game = GameProgress1010.GetGameProgress(this);
            ProgressData.SaveGameProgress1010(game);
            GPG_CloudSaveSystem.Instance.SaveToCloud();
        }

        if (magicWandParent)
        {
            iTween.RotateTo(magicWandParent, new Vector3(0f, 0f, 0f), 0.5f);
        }

        if (isTutorial)
        {
            if (stepTutorial == 1)
            {
                tutorialSquareBoard.SetActive(true);
                magicHat.GetComponent<MagicHat>().Disable();
                var bl = blockList.GetComponent<BlockList>();
                ShowTutorialHand(bl.blockContainers[1].transform.position, boardMono.matrix[4, 2].transform.position);
            }
        }
    }

    GameObject selectedBlock;

    /// <summary>
    /// Board.SetSelectedBlock returns the points for the drop and, through numBlockClear, how much
    /// it cleared. The tutorial only finishes its step and returns, so it scores and saves nothing.
    /// </summary>
    void SelectDragBlock()
    {
        int numBlockClear = 0;
        int pointsAdd = boardMono.SetSelectedBlock(selectedBlock, out numBlockClear);
        lastPointsScored = pointsScored;

        float animationDelay = 0f;
        int extraScored = 0;

        if (numBlockClear > 0)
        {
            // Highlights are hidden 0.3 s before Board.waitTime so they vanish ahead of the clear.
            Invoke("HideAllCanClearHighlights", Board.waitTime - 0.3f);
            // Daily mode no bonus when board is cleared.
            // Double cross don't have magic hat
            if (gameMode != GameMode.DailyMode && gameMode != GameMode.DoubleCross)
            {
                // Chi cho nhan bonus magic hat khi hoan thanh tutorial
                if (!isTutorial)
                {
                    if (boardMono.CheckIsAllCleared())
                    {
                        StartCoroutine(RunAnimationAddMagicHat(1, 0.5f));
                    }
                }
            }
        }
        // With WOOD_FALL set, a drop that clears something skips the plain drop sound.
        if (!VersionConfig.WOOD_FALL || numBlockClear <= 0)
        {
            AudioManager.PlaySound(AudioManager.Instance().drop);
        }

        // trong tutorial, khi đặt block xuống bàn cờ thì chuyển sang bước tiếp theo
        if (isTutorial)
        {
            tutorialSquareBoard.SetActive(false);
            TutorialNewController.instance.FinishCurrentTutorial();
            return;
        }
        else
        {
            if (gameMode != GameMode.DailyMode)
            {
                // normal score point
                pointsScored += pointsAdd;

                // update score points text to screen
                textPointsAdd.text = "+" + pointsAdd;
                textPointsAdd.gameObject.SetActive(true);
                // The +N label starts at the block's screen position, rises 100 pixels in 0.3 s,
                // drops back in 0.4 s and is hidden by HideTextPoint.
                textPointsAdd.transform.position = Camera.main.WorldToScreenPoint(selectedBlock.transform.position);
                iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, 100f, 0f),
                    "time", 0.3f,
                    "easeType", iTween.EaseType.easeOutExpo));
                iTween.MoveBy(textPointsAdd.gameObject, iTween.Hash("amount", new Vector3(0f, -100f, 0f),
                    "delay", 0.3f,
                    "time", 0.4f,
                    "easeType", iTween.EaseType.easeOutBack,
                    "onComplete", "HideTextPoint",
                    "onCompleteTarget", this.gameObject));

                // extra score point
                pointsScored += extraScored;

                pointsAnimDuration = .5f;
                UpdatePointsScoredText(true);
            }
            if (magicHat)
            {
                // One hat per new thousand: going from 1980 to 3010 with currentNumHatAdded at 1
                // gives round1000 = 3, so two hats arrive after 0.5 s. Double cross never reaches
                // this, as its magicHat is null.
                int round1000 = pointsScored / 1000;
                if (round1000 > 0 && round1000 > currentNumHatAdded)
                {
                    int numHat = round1000 - currentNumHatAdded;
                    currentNumHatAdded = round1000;
                    StartCoroutine(RunAnimationAddMagicHat(numHat, animationDelay + 0.5f));
                }
            }

            if (VersionConfig.DAILY_MODE)
            {
                if (gameMode != GameMode.DoubleCross)
                {
                    // Reaching 1100 points in any mode except double cross unlocks daily mode when
                    // that mode is enabled.
                    if (pointsScored >= 1100)
                    {
                        DailyModeButton.UnlockDailyMode();
                    }
                }
            }

            // remove selected block from blockList
            BlockList blockListComp = blockList.GetComponent<BlockList>();

            // The placed block leaves the tray before the progress snapshot and the move check, so
            // both are taken with it gone.
            blockListComp.RemoveBlock(selectedBlock);

            CheckDoubleCrossDots();

            GameProgress1010 game = GameProgress1010.GetGameProgress(this);
            ProgressData.SaveGameProgress1010(game);

            CheckGameOver();
        }
        Invoke("HideAllCanClearHighlights", Board.waitTime - 0.3f);
    }

    /// <summary>
    /// Acts only while Playing, so an ending already in progress is not triggered twice. Daily mode
    /// wins when no object tagged TileIce remains; otherwise the board's check returns a block that
    /// still fits, kept as the hint, or null when there is no move.
    /// </summary>
    void CheckGameOver()
    {
        if (gameState == GameState.Playing)
        {
            // daily mode, check if all ices are destroyed;
            if (gameMode == GameMode.DailyMode)
            {
                GameObject[] ices = GameObject.FindGameObjectsWithTag("TileIce");
                if (ices.Length == 0)
                {
                    gameState = GameState.GameOver;
                    StartCoroutine(ShowMessageGameOver(messageDailyModeAllClearedPrefab, true, 1f));
                    return;
                }
            }
            blockHint = boardMono.CheckGameOver();
            if (!blockHint)
            {
                AudioManager.PlaySound(AudioManager.Instance().outOfMove);
                StartCoroutine(GameOverEffect());
            }
        }
    }

    /// <summary>
    /// GameOver state during the 1.2 s fade blocks input; it is set back to Playing before the
    /// continue offer so that choosing to continue can resume, and the board fades back in 0.5 s
    /// later. Double cross skips the continue offers.
    /// </summary>
    IEnumerator GameOverEffect()
    {
        gameState = GameState.GameOver;
        boardMono.FadeOutAllBoard();
        yield return new WaitForSeconds(1.2f);
        gameState = GameState.Playing;

        if (gameMode != GameMode.DoubleCross)
        {
            NoMovesAndAskToContinue();
        }
        else
        {
            GameOver(false);
        }

        yield return new WaitForSeconds(0.5f);
        boardMono.FadeInAllBoard();
        yield return null;
    }

    /// <summary>
    /// Also run through Invoke by name after a drop; it clears the board and block smiles and
    /// forgets the stored indices.
    /// </summary>
    void HideAllCanClearHighlights()
    {
        boardMono.HideAllCanClearHighlights();
        boardMono.RemoveSmileFacesInRowsAndCols();
        if (gameObjectToDrag)
        {
            gameObjectToDrag.GetComponent<Block>().RemoveSmileFacesInRowsAndCols(rowsBlock, colsBlock);
        }
        colsBlock = rowsBlock = null;
    }

    /// <summary>
    /// For the tags Tile0 to Tile2, a group of ten or more tiles gives each of its tiles one dot
    /// per full ten: 23 tiles add 2 dots to each, 9 tiles add none.
    /// </summary>
    void CheckDoubleCrossDots()
    {
        if (gameMode == GameMode.DoubleCross)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tile" + i);
                if (tiles.Length >= 10)
                {
                    int add = tiles.Length / 10;
                    foreach (GameObject tile in tiles)
                    {
                        tile.GetComponent<Tile>().AddDots(add);
                    }
                }
                Debug.Log("=== Group " + i + ": " + tiles.Length);
            }
        }
    }

    void HideTextPoint()
    {
        textPointsAdd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any touch on a block resets the idle timer; a running hint is stopped and its saved scale
    /// restored.
    /// </summary>
    public void DisableBlockHint()
    {
        hintTime = 0f;
        if (blockHint && isShowHint)
        {
            blockHint.GetComponent<Block>().StopRunHintAnimation(blockHintScale);
            isShowHint = false;
        }
    }

    /// <summary>
    /// Waits delayTime, then shows the hat popup; nothing here adds hats, the count is applied in
    /// DidRunAnimationAddMagicHat.
    /// </summary>
    IEnumerator RunAnimationAddMagicHat(int numHat, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // One popup at a time: a second one (a cleared board and a new thousand on one drop)
        // waits until the first has landed.
        while (isRunningAddMagicHatEffect)
            yield return null;
        isRunningAddMagicHatEffect = true;
        numHatAdd = numHat;

        AudioManager.PlaySound(AudioManager.Instance().collapseLevel3_2[0]);

        GameObject panelNumHatAddPrefab = Resources.Load<GameObject>("Prefab/PopupMagicHatAdd");
        panelNumHatAdd = Object.Instantiate(panelNumHatAddPrefab);
    }

    /// <summary>
    /// The popup flies to the hat icon in 0.7 s while shrinking to 0.1 from 0.3 s to 0.7 s;
    /// clearing the flag on landing releases both input and any queued popup.
    /// </summary>
    public void DidRunAnimationAddMagicHat()
    {
        AudioManager.PlaySound(AudioManager.Instance().newMagicHat);
        panelNumHatAdd.transform.DOMove(magicHat.transform.position, 0.7f).OnComplete(() =>
        {
            Object.Destroy(panelNumHatAdd);
            // The hats are added only when the popup reaches the hat icon, so the count updates
            // when the animation lands.
            gameData.numMagicHat += numHatAdd;
            UpdateNumMagicHatText();
            particleMagicHatAdd.GetComponent<ParticleSystem>().Play();
            animationMagicHatHalo.Play("ShowHalo", -1, 0f);
            isRunningAddMagicHatEffect = false;
        });
        panelNumHatAdd.transform.DOScale(Vector3.one * 0.1f, 0.4f).SetDelay(0.3f);
    }

    GameObject panelBoardCleared;

    /// <summary>
    /// Sets the effect flag before waiting, so input is blocked from the call on. The panel pops in
    /// over 1 s and shrinks away after a 1.6 s delay over 0.5 s, then DidRunAnimationAddBonusPoints
    /// clears the flag.
    /// </summary>
    IEnumerator RunAnimationAddBonusPoints(float delayTime)
    {
        isRunningAddMagicHatEffect = true;
        yield return new WaitForSeconds(delayTime);

        GameObject panelBoardClearedPrefab = Resources.Load<GameObject>("Prefab/PopupBoardClearedBonus");
        panelBoardCleared = Object.Instantiate(panelBoardClearedPrefab);

        iTween.ScaleFrom(panelBoardCleared.gameObject,
            iTween.Hash(
                "scale", Vector3.zero,
                "time", 1f,
                "easeType", iTween.EaseType.easeOutElastic));
        iTween.ScaleTo(panelBoardCleared.gameObject,
            iTween.Hash(
                "scale", Vector3.zero,
                "delay", 1.6f,
                "time", 0.5f,
                "onComplete", "DidRunAnimationAddBonusPoints",
                "onCompleteTarget", this.gameObject));
    }

    void DidRunAnimationAddBonusPoints()
    {
        isRunningAddMagicHatEffect = false;
        Object.Destroy(panelBoardCleared);
    }

    /// <summary>
    /// Refreshes the hint block without triggering any ending, unlike CheckGameOver.
    /// </summary>
    public void CheckGameOVer()
    {
        blockHint = boardMono.CheckGameOver();
    }

    void OnApplicationQuit()
    {
    }

    /// <summary>
    /// On resume a drag that was in progress is abandoned, and the block goes back to its tray
    /// position and scale, since its touch end may never arrive.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else if (draggingMode && gameObjectToDrag)
        {
            iTween.Stop(gameObjectToDrag);
            gameObjectToDrag.transform.localScale = localScaleOriginal;
            gameObjectToDrag.transform.position = localPosOriginal;
            draggingMode = false;
            canFill = false;
            gameObjectToDrag = null;
        }
    }

    void OnDestroy()
    {
    }

    public void ButtonTurorialDoubleCross()
    {
        Object.Instantiate(canvasTutorialDoubleCrossPrefab);
    }

    /// <summary>
    /// Daily mode gives 90 seconds; the tick sound starts at 10 seconds left.
    /// </summary>
    int tenCountdown = 10;
    private float timeCountdown = 90f;
}
