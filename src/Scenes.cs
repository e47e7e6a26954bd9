/*
 * Builds each scene in code and registers the builders under the scene names that other code
 * loads. The main menu builds its camera, then builds the services object only when none is found,
 * then lays out the menu buttons. Building the services also builds the game prefabs and the hat
 * tutorial. The game scene builds its camera, rebuilds the game prefabs and lays out a normal game
 * through Game. MakeTutorialHat calls the same Game builder for its two steps, so any change to
 * Game's layout reaches the tutorial too.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes in code: the main menu (with the services kept across scenes) and the game, whose
/// layout the hat tutorial's step prefabs reuse.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The one entry point: fills Engine.scenes and Engine.resources.
    /// </summary>
    public static void Register()
    {
        // Only delegates are stored here; no scene is built until its name is requested.
        Engine.scenes[VersionConfig.SCENE_MAIN_MENU_NAME] = MainMenuScene;
        Engine.scenes[VersionConfig.SCENE_GAME_1010_NAME] = GameScene;
        // Prefab registration is chained here, so this method fills both tables.
        Prefabs.Register();
    }

    /// <summary>
    /// Every scene gets its own orthographic camera. Size 5 gives a view 10 world units tall, and z
    /// -10 puts everything at z 0 in front of it.
    /// </summary>
    static void MakeCamera()
    {
        GameObject go = Layout.Obj("Main Camera", null, 0, 0);
        // The MainCamera tag is what Camera.main looks for.
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5;
    }

    /// <summary>
    /// The camera comes first. The services test then depends on whether a GlobalServices object
    /// survived from an earlier menu visit.
    /// </summary>
    static void MainMenuScene()
    {
        MakeCamera();
        // The services keep themselves across scenes (DontDestroyOnLoad), so they are made once.
        if (GameObject.Find("GlobalServices") == null)
        {
            MakeServices();
        }
        MakeMainMenu();
    }

    /// <summary>
    /// MakeGamePrefabs must run before MakeTutorialHat, because the tutorial steps are game layouts
    /// that read the Prefabs fields.
    /// </summary>
    static void MakeServices()
    {
        GameObject services = new GameObject("GlobalServices");
        // The GoogleMobileAdsDemoScript, Purchaser and RateManager components share the services
        // object, and GlobalServices holds a link to each.
        GlobalServices global = services.AddComponent<GlobalServices>();
        global.admob = services.AddComponent<GoogleMobileAdsDemoScript>();
        global.inAppPurchaser = services.AddComponent<Purchaser>();
        global.rateManager = services.AddComponent<RateManager>();
        Prefabs.MakeGamePrefabs();
        global.tutorialNewControllerHatPrefab = Prefabs.MakeTutorialHat();

        // The effect source has playOnAwake off, the music source on: AudioManager tells them
        // apart so. They come before AudioManager, which requires an AudioSource.
        GameObject audio = new GameObject("AudioManager");
        AudioSource effects = audio.AddComponent<AudioSource>();
        effects.playOnAwake = false;
        AudioSource music = audio.AddComponent<AudioSource>();
        music.playOnAwake = true;
        AudioManager manager = audio.AddComponent<AudioManager>();
        // Type.GetFields with no flags returns the public fields. Each AudioClip field gets a
        // blank clip named after the field, and each AudioClip[] field gets two named field[0] and
        // field[1]. Other field types are skipped, so a new clip field needs no code here.
        foreach (FieldInfo field in typeof(AudioManager).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(manager, new AudioClip(field.Name, 0.5f));
            }
            else if (field.FieldType == typeof(AudioClip[]))
            {
                field.SetValue(manager, new AudioClip[] { new AudioClip(field.Name + "[0]", 0.5f), new AudioClip(field.Name + "[1]", 0.5f) });
            }
        }
        // The effects source is assigned after the loop, which touches only clip-typed fields.
        manager.audioSource = effects;
        // This must follow the loop, since musicBackground is only filled there. Before that, the
        // music source would get no clip.
        music.clip = manager.musicBackground;
        // The bird sound gets its own child object and source, also set not to play on awake, so
        // it doesn't share the effects source.
        manager.audioBirdSing = Layout.Obj("AudioBirdSing", audio, 0, 0).AddComponent<AudioSource>();
        manager.audioBirdSing.playOnAwake = false;

        // The debug canvas is built alongside the services, so it is made only when the services
        // are.
        GameObject debug = Layout.ScreenCanvas("CanvasDebug", null);
        CanvasDebug canvasDebug = debug.AddComponent<CanvasDebug>();
        canvasDebug.textDebug = Layout.AddText("TextDebug", debug, 0, 0, "");
        // The close button sits near the top right corner, offset 300, 580 from the canvas centre.
        Layout.AddButton("ButtonCloseDebug", debug, 300, 580, canvasDebug.CloseCanvas);
    }

    static void MakeMainMenu()
    {
        GameObject canvas = Layout.ScreenCanvas("CanvasMainMenu", null);
        CanvasMainMenu menu = canvas.AddComponent<CanvasMainMenu>();

        // names and modes match by index, so adding a mode needs an entry in both arrays.
        string[] names = { "ButtonClassic", "ButtonRotate", "ButtonBomb", "ButtonHard", "ButtonDoubleCross" };
        GameController.GameMode[] modes = { GameController.GameMode.Classic, GameController.GameMode.CanRotate,
            GameController.GameMode.Bomb, GameController.GameMode.Hard, GameController.GameMode.DoubleCross };
        for (int i = 0; i < names.Length; i++)
        {
            // The mode is copied on each pass so every lambda keeps its own value. It is passed as
            // an int because ButtonPlay takes an int and casts it back.
            int mode = (int)modes[i];
            // The buttons stack downward from y 300 in steps of 120: 300, 180, 60, -60 and -180.
            Layout.AddButton(names[i], canvas, 0, 300 - 120 * i, () => menu.ButtonPlay(mode));
        }

        // The button is made with no action; its click is added once DailyModeButton has its
        // fields.
        Button daily = Layout.AddButton("ButtonDaily", canvas, 0, -320, null);
        DailyModeButton dailyMode = daily.gameObject.AddComponent<DailyModeButton>();
        dailyMode.button = daily;
        dailyMode.textDailyCountDown = Layout.AddText("TextDailyCountDown", daily.gameObject, 0, -60, "");
        // The countdown text starts hidden, while the halo and the button stay visible.
        dailyMode.textDailyCountDown.gameObject.SetActive(false);
        dailyMode.halo = Layout.AddImage("Halo", daily.gameObject, 0, 0).gameObject;
        dailyMode.spriteLocked = Layout.NewSprite("DailyLocked");
        daily.onClick.AddListener(dailyMode.ButtonDailyMode);

        // Laid out as a gift that is ready: the first start sets no countdown.
        Button gift = Layout.AddButton("ButtonGift", canvas, -250, -480, null);
        ButtonGift buttonGift = gift.gameObject.AddComponent<ButtonGift>();
        buttonGift.button = gift;
        buttonGift.imageGift = Layout.AddImage("ImageGift", gift.gameObject, 0, 0);
        buttonGift.imageGift.sprite = Layout.NewSprite("Gift");
        buttonGift.imageGift.gameObject.AddComponent<GiftAnimation>();
        buttonGift.textCountdown = Layout.AddText("TextCountdown", gift.gameObject, 0, 0, "");
        buttonGift.textCountdown.gameObject.SetActive(false);
        buttonGift.imageWatchVideo = Layout.AddImage("ImageWatchVideo", gift.gameObject, 40, 40);
        buttonGift.imageWatchVideo.sprite = Layout.NewSprite("WatchVideo");
        buttonGift.imageWatchVideo.gameObject.SetActive(false);
        buttonGift.imageHaveGiftNoti = Layout.AddImage("ImageHaveGiftNoti", gift.gameObject, 40, 40);
        buttonGift.imageHaveGiftNoti.sprite = Layout.NewSprite("GiftNoti");
        buttonGift.spriteButtonGiftNormal = Layout.NewSprite("GiftNormal");
        buttonGift.spriteButtonGiftNormalHover = Layout.NewSprite("GiftNormalHover");
        buttonGift.spriteButtonGiftDisable = Layout.NewSprite("GiftDisable");
        // SpriteSwap needs a base sprite on the button's image, and the normal gift sprite serves
        // as that base.
        gift.image.sprite = buttonGift.spriteButtonGiftNormal;
        gift.transition = Button.Transition.SpriteSwap;
        gift.onClick.AddListener(buttonGift.ReceiveGift);

        Button watchAds = Layout.AddButton("ButtonWatchAds", canvas, 0, -480, null);
        // This component only gets its button link; the click listener isn't added here.
        watchAds.gameObject.AddComponent<ButtonWatchRewardAds>().button = watchAds;

        // The vibration button is made with no action, and only its button and four sprites are
        // assigned.
        Button vibration = Layout.AddButton("ButtonVibration", canvas, 250, -480, null);
        ButtonVibration buttonVibration = vibration.gameObject.AddComponent<ButtonVibration>();
        buttonVibration.button = vibration;
        buttonVibration.spriteOn = Layout.NewSprite("VibrationOn");
        buttonVibration.spriteOnHover = Layout.NewSprite("VibrationOnHover");
        buttonVibration.spriteOff = Layout.NewSprite("VibrationOff");
        buttonVibration.spriteOffHover = Layout.NewSprite("VibrationOffHover");

        // The strip of more-games buttons sits along the bottom of the menu, at y -590.
        GameObject moreGames = Layout.Rect("MoreGamesContainer", canvas, 0, -590, 600, 120);
        MoreGamesContainer container = moreGames.AddComponent<MoreGamesContainer>();
        container.buttons = new ButtonMoreGames[2];
        for (int i = 0; i < 2; i++)
        {
            // The two buttons sit at x -120 and 120 within the strip.
            Button button = Layout.AddButton("ButtonMoreGames" + i, moreGames, -120 + 240 * i, 0, null);
            ButtonMoreGames buttonMoreGames = button.gameObject.AddComponent<ButtonMoreGames>();
            buttonMoreGames.button = button;
            buttonMoreGames.wwwImage = button.gameObject.AddComponent<WWWImage>();
            // WWWImage draws onto the button's own Image, the one Layout.AddButton created under
            // it.
            buttonMoreGames.wwwImage.image = button.GetComponent<Image>();
            button.onClick.AddListener(buttonMoreGames.ShowGame);
            container.buttons[i] = buttonMoreGames;
        }
    }

    /// <summary>
    /// The game prefabs are rebuilt even when MakeServices has already made them, and then a
    /// non-tutorial game is laid out.
    /// </summary>
    static void GameScene()
    {
        MakeCamera();
        Prefabs.MakeGamePrefabs();
        Game(false, 0);
    }

    /// <summary>
    /// Each label pairs a "0" text with a ScoreLabel that holds that same text.
    /// </summary>
    static ScoreLabel AddScoreLabel(string name, GameObject parent, float y)
    {
        Text text = Layout.AddText(name, parent, 0, y, "0");
        ScoreLabel label = text.gameObject.AddComponent<ScoreLabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The game layout: one root "GameController" holding the board, the tray, the hat and the game's
    /// screen canvas, so that HideAll hides it whole. A tutorial game (the hat tutorial's steps) adds
    /// its step buttons. Needs Prefabs.MakeGamePrefabs first.
    /// </summary>
    public static GameObject Game(bool isTutorial, int stepTutorial)
    {
        GameObject root = new GameObject("GameController");
        GameController game = root.AddComponent<GameController>();
        game.isTutorial = isTutorial;
        game.stepTutorial = stepTutorial;
        // The bomb and help-canvas prefabs are read from the static Prefabs fields, so they are
        // null unless MakeGamePrefabs has run.
        game.bombPrefab = Prefabs.bomb;
        game.canvasTutorialDoubleCrossPrefab = Prefabs.canvasTutorialDoubleCross;

        // The board is raised 0.9 units; the bomb canvas below uses the same height so the two
        // line up.
        game.board = Layout.Obj("Board", root, 0, 0.9f);
        Board board = game.board.AddComponent<Board>();
        board.cellPrefab = Prefabs.cell;
        board.tilePrefab = Prefabs.tile;
        game.tutorialSquareBoard = Layout.AddSprite("TutorialSquareBoard", game.board, 0, 0).gameObject;
        game.tutorialSquareBoard.SetActive(false);
        // The bomb canvas is a 5 x 5 unit world canvas over the board, a sibling of the board
        // rather than its child.
        game.bombCanvas = Layout.NewCanvas("BombCanvas", root, 0, 0.9f, 5f, 5f).GetComponent<Canvas>();

        // The tray sits 3.3 units below centre, 5.6 units wide.
        game.blockList = Layout.Rect("BlockList", root, 0, -3.3f, 5.6f, 2.2f);
        BlockList blockList = game.blockList.AddComponent<BlockList>();
        blockList.blockPrefab = Prefabs.block;
        blockList.tilePrefab = Prefabs.tile;
        // All three containers start at the tray's origin.
        blockList.blockContainers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            blockList.blockContainers[i] = Layout.Obj("BlockContainer" + i, game.blockList, 0, 0);
        }

        // The hat is also its drop area (hatBounds).
        GameObject hat = Layout.Obj("MagicHat", root, 2.2f, 4.0f);
        game.magicHat = game.hatBounds = hat;
        // The hat's 1.2 unit 2D box is the area that counts as dropping a block on it.
        hat.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
        MagicHat magicHat = hat.AddComponent<MagicHat>();
        magicHat.magicHatImage = Layout.AddImage("MagicHatImage", hat, 0, 0);
        // The wand hangs from its own parent, offset from the hat, and GameController keeps that
        // parent.
        game.magicWandParent = Layout.Obj("MagicWandParent", hat, 0.4f, 0.2f);
        magicHat.magicWandSR = Layout.AddSprite("MagicWand", game.magicWandParent, 0, 0.3f);
        magicHat.numHatBoxSR = Layout.AddSprite("NumHatBox", hat, -0.5f, -0.4f);
        // The hat count text is a child of the count box sprite, so it moves with that box.
        game.textNumMagicHat = Layout.AddText("TextNumMagicHat", magicHat.numHatBoxSR.gameObject, 0, 0, "");
        game.hatPosition = Layout.Obj("HatPosition", hat, 0, 0);
        game.particleMagicHatApply = Layout.Obj("ParticleMagicHatApply", hat, 0, 0);
        game.particleMagicHatApply.AddComponent<ParticleSystem>();
        game.particleMagicHatAdd = Layout.Obj("ParticleMagicHatAdd", hat, 0, 0);
        game.particleMagicHatAdd.AddComponent<ParticleSystem>();
        game.animationMagicHatHalo = Layout.Obj("Halo", hat, 0, 0).AddComponent<Animator>();
        game.animatorMagicHatUsed = Layout.Obj("MagicHatUsed", hat, 0, 0).AddComponent<Animator>();
        // Of the hat's two Animator objects, only the used-hat one starts inactive; the halo
        // starts active.
        game.animatorMagicHatUsed.gameObject.SetActive(false);
        // The hat's button sits on top of the hat and calls GameController.ButtonMagicHat.
        Layout.AddButton("ButtonMagicHat", hat, 0, 0, game.ButtonMagicHat);

        game.tutorialHand = Layout.Obj("TutorialHand", root, 0, 0);
        Layout.AddSprite("Hand", game.tutorialHand, 0, 0);
        game.tutorialHand.SetActive(false);

        // The top panel is both the game's screen canvas and mainCanvas, and is a child of the
        // root.
        GameObject top = Layout.ScreenCanvas("TopPanel", root);
        game.topPanel = top;
        game.mainCanvas = top.GetComponent<Canvas>();
        // Pause is at the top left, and the skin button sits 120 units to its right.
        Layout.AddButton("ButtonPause", top, -300, 580, game.PauseGame);
        game.buttonChangeSkin = Layout.AddButton("ButtonChangeSkin", top, -180, 580, game.ChangeToNextSkin);
        game.scoreboard = Layout.Rect("Scoreboard", top, 0, 560, 300, 140);
        // The score and best rows each have a ScoreLabel and a separate text on its own parent at
        // the same height: 30 for the score and -30 for the best.
        game.scoreLabel = AddScoreLabel("ScoreLabel", game.scoreboard, 30);
        game.textPointsScored = Layout.AddText("TextPointsScored", Layout.Rect("TextPointsScoredParent", game.scoreboard, 0, 30, 300, 60), 0, 0, "");
        game.bestScoreLabel = AddScoreLabel("BestScoreLabel", game.scoreboard, -30);
        game.textBestScore = Layout.AddText("TextBestScore", Layout.Rect("TextBestScoreParent", game.scoreboard, 0, -30, 300, 60), 0, 0, "");
        game.textPointsAdd = Layout.AddText("TextPointsAdd", top, 0, 0, "");
        game.textPointsAdd.gameObject.SetActive(false);
        // The time panel takes the scoreboard's spot at y 560 and starts hidden.
        game.canvasTime = Layout.Rect("CanvasTime", top, 0, 560, 300, 100);
        game.textTime = Layout.AddText("TextTime", game.canvasTime, 0, 0, "");
        game.canvasTime.SetActive(false);
        game.canvasButtonDoubleCrossTutorial = Layout.Rect("CanvasButtonDoubleCrossTutorial", top, 300, 460, 100, 100);
        // The double-cross help button starts hidden inside its own rect near the top right.
        Layout.AddButton("ButtonTutorialDoubleCross", game.canvasButtonDoubleCrossTutorial, 0, 0, game.ButtonTurorialDoubleCross);
        game.canvasButtonDoubleCrossTutorial.SetActive(false);
        // The rotate mode places and shows these under the tray blocks.
        game.buttonRotates = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            game.buttonRotates[i] = Layout.AddButton("ButtonRotate" + i, top, 0, 0, null);
            game.buttonRotates[i].gameObject.SetActive(false);
        }
        // The tray gets the same array instance as GameController, so both address the same three
        // buttons.
        blockList.buttonRotates = game.buttonRotates;

        if (isTutorial)
        {
            // Skip is on every tutorial step, at the top right.
            Layout.AddButton("ButtonSkip", top, 280, 580, game.SkipTutorial);
            // Step 0 has only a Next button. Any other step gets Back and OK, with the hat text.
            if (stepTutorial == 0)
            {
                Layout.AddText("TextTutorial", top, 0, 460, "Drag the block onto the board to fill lines.");
                Layout.AddButton("ButtonNext", top, 250, -580, game.NextTutorial);
            }
            else
            {
                Layout.AddText("TextTutorial", top, 0, 460, "Drop a block on the Magic Hat to change it into a small one.");
                Layout.AddButton("ButtonBackTutorial", top, -250, -580, game.BackTutorial);
                Layout.AddButton("ButtonOK", top, 250, -580, game.OKTutorial);
            }
        }
        else
        {
            // Only a real game gets CanvasMainGame and its progress bar, so tutorial steps never
            // set CanvasMainGame.instance.
            GameObject canvasMainGame = Layout.ScreenCanvas("CanvasMainGame", root);
            canvasMainGame.AddComponent<CanvasMainGame>().progressBar = Layout.AddImage("ProgressBar", canvasMainGame, 0, 480);
        }
        return root;
    }
}
