/*
 * Builds the game's prefabs in code from Layout helpers, with blank art. MakeGamePrefabs fills the
 * static fields that layouts link directly, building dependencies first: the smile face goes into
 * the tile, and the tile goes into the block. Scenes.Game reads those fields, so MakeGamePrefabs
 * must run before any game layout is built. MakeTutorialHat wraps two tutorial game layouts as the
 * steps of one controller. Register stores a factory per resource path in Engine.resources without
 * calling any of them, and the game-over variants share GameOverPanel's common body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs in code: the ones the code loads by path (Resources "Prefab/...") and the ones the
/// layouts link (cell, tile, block, bomb, help canvas, hat tutorial). Art is blank.
/// </summary>
public static class Prefabs
{
    // The linked game prefabs, made by MakeGamePrefabs before a game layout is built.
    public static GameObject cell, tile, block, bomb, canvasTutorialDoubleCross;

    /// <summary>
    /// Each call reassigns all five fields with new Engine.Prefab results. Both MakeServices and
    /// the game scene call it.
    /// </summary>
    public static void MakeGamePrefabs()
    {
        cell = Engine.Prefab(() => Layout.AddSprite("Cell", null, 0, 0).gameObject);
        // The smile face is kept in a local only, because nothing but the tile prefab links it.
        GameObject smileFace = Engine.Prefab(() =>
        {
            GameObject go = Layout.AddSprite("SmileFace", null, 0, 0).gameObject;
            go.AddComponent<SmileFace>();
            return go;
        });
        // The prefab is also kept in a local, so the block lambda captures this tile rather than
        // reading the static field, which a later call reassigns.
        GameObject tilePrefab = Engine.Prefab(() =>
        {
            GameObject go = Layout.AddSprite("Tile", null, 0, 0).gameObject;
            go.AddComponent<Tile>().smileFacePrefab = smileFace;
            return go;
        });
        tile = tilePrefab;
        block = Engine.Prefab(() =>
        {
            // The block has no sprite of its own. It carries a 3D collider and links the tile
            // prefab.
            GameObject go = new GameObject("Block");
            go.AddComponent<BoxCollider>();
            go.AddComponent<Block>().tilePrefab = tilePrefab;
            return go;
        });
        bomb = Engine.Prefab(() =>
        {
            GameObject go = new GameObject("TileBomb");
            Layout.AddSprite("Bomb", go, 0, 0);
            // The bomb count text sits on a half-unit world canvas that is a child of the bomb, so
            // it moves with the tile.
            Layout.AddText("TextBombCount", Layout.NewCanvas("Canvas", go, 0, 0, 0.5f, 0.5f), 0, 0, "");
            GameObject warning = Layout.Obj("BombWarning", go, 0, 0);
            warning.AddComponent<Animator>();
            // The warning starts inactive, and only the bomb sprite and the empty count text show
            // at first.
            warning.SetActive(false);
            return go;
        });
        canvasTutorialDoubleCross = Engine.Prefab(() =>
        {
            // This uses the plain CanvasGame class, so its close button only calls HidePanelMain
            // and has no other effect.
            CanvasGame canvas = Layout.Panel<CanvasGame>("CanvasTutorialDoubleCross", 600, 800);
            Layout.AddText("TextContent", canvas.panelMain, 0, 100, "Tiles of one colour form a group: a group of ten or more tiles gets one dot for every ten.");
            Layout.AddButton("ButtonClose", canvas.panelMain, 0, -300, canvas.HidePanelMain);
            return canvas.gameObject;
        });
    }

    /// <summary>
    /// The hat tutorial: a TutorialNewController with its two steps, each a tutorial game.
    /// </summary>
    public static TutorialNewController MakeTutorialHat()
    {
        // Both steps are full game layouts flagged as tutorial, and Scenes.Game picks each step's
        // text and buttons from the step number. They read the Prefabs fields, so MakeGamePrefabs
        // must have run first.
        GameObject[] steps = { Engine.Prefab(() => Scenes.Game(true, 0)), Engine.Prefab(() => Scenes.Game(true, 1)) };
        GameObject prefab = Engine.Prefab(() =>
        {
            GameObject go = new GameObject("TutorialNewController");
            go.AddComponent<TutorialNewController>().steps = steps;
            return go;
        });
        // The component on the prefab is returned, which is the type GlobalServices stores for the
        // hat tutorial.
        return prefab.GetComponent<TutorialNewController>();
    }

    /// <summary>
    /// This is the shared body of every CanvasGameOver variant: a 600 x 900 panel with three texts
    /// at heights 350, 150 and 50. Callers then add their own pair of buttons lower down, at y
    /// -300.
    /// </summary>
    static T GameOverPanel<T>(string name, string message) where T : CanvasGameOver
    {
        T canvas = Layout.Panel<T>(name, 600, 900);
        // The image goes on the panel object itself, not on a child, so mainImage is the panel's
        // own graphic.
        canvas.mainImage = canvas.panelMain.AddComponent<Image>();
        canvas.spriteBombExploded = Layout.NewSprite("BombExploded");
        canvas.spriteBombExplodedMsg = new Sprite();
        canvas.textMessage = Layout.AddText("TextMessage", canvas.panelMain, 0, 350, message);
        canvas.textFinalPoints = Layout.AddText("TextFinalPoints", canvas.panelMain, 0, 150, "");
        canvas.textBest = Layout.AddText("TextBest", canvas.panelMain, 0, 50, "");
        return canvas;
    }

    /// <summary>
    /// Registers every "Prefab/..." path the code loads and uses. CanvasLeaves, CanvasExitGame1 and
    /// PopupBoardClearedBonus stay unregistered (Resources.Load gives null): nothing shows them.
    /// </summary>
    public static void Register()
    {
        // This is a short alias for the shared path-to-factory table. Assigning a key again
        // replaces that factory.
        Dictionary<string, Func<GameObject>> r = Engine.resources;

        r["Prefab/CanvasPause"] = () =>
        {
            CanvasPause canvas = Layout.Panel<CanvasPause>("CanvasPause", 600, 600);
            // Resume only hides the panel; CanvasPause resumes the game once the hide has
            // finished.
            Layout.AddButton("ButtonResume", canvas.panelMain, 0, 0, canvas.ButtonResume);
            return canvas.gameObject;
        };
        r["Prefab/CanvasBuyMagicHat"] = () =>
        {
            CanvasBuyMagicHat canvas = Layout.Panel<CanvasBuyMagicHat>("CanvasBuyMagicHat", 600, 900);
            // Buy and no-ads are stacked in the middle, while back and question sit at the bottom
            // left and right.
            Layout.AddButton("ButtonBuy", canvas.panelMain, 0, 200, canvas.ButtonBuyMagicHat);
            Layout.AddButton("ButtonNoAds", canvas.panelMain, 0, 0, canvas.ButtonNoAds);
            Layout.AddButton("ButtonBack", canvas.panelMain, -200, -300, canvas.ButtonBack);
            Layout.AddButton("ButtonQuestion", canvas.panelMain, 200, -300, canvas.ButtonQuestion);
            return canvas.gameObject;
        };
        r["Prefab/CanvasGameOver"] = () =>
        {
            CanvasGameOver canvas = GameOverPanel<CanvasGameOver>("CanvasGameOver", "GAME OVER");
            // Restart and home sit side by side, at x -150 and 150, under the shared texts.
            Layout.AddButton("ButtonRestart", canvas.panelMain, -150, -300, canvas.RestartGame);
            Layout.AddButton("ButtonHome", canvas.panelMain, 150, -300, canvas.BackToHome);
            return canvas.gameObject;
        };
        r["Prefab/CanvasGameOverUseHat"] = () =>
        {
            // The two continue prefabs share CanvasGameOverContinue. They differ only in useHat,
            // their message and their left button; the No button is the same on both.
            CanvasGameOverContinue canvas = GameOverPanel<CanvasGameOverContinue>("CanvasGameOverUseHat", "No more moves! Use a Magic Hat to go on?");
            canvas.useHat = true;
            Layout.AddButton("ButtonUseHat", canvas.panelMain, -150, -300, canvas.ButtonUseMagicHat);
            Layout.AddButton("ButtonNo", canvas.panelMain, 150, -300, canvas.ButtonNo);
            return canvas.gameObject;
        };
        r["Prefab/CanvasGameOverWatchVideo"] = () =>
        {
            CanvasGameOverContinue canvas = GameOverPanel<CanvasGameOverContinue>("CanvasGameOverWatchVideo", "No more moves! Watch a video to go on?");
            // useHat is set explicitly to false here, to match the watch-video button below.
            canvas.useHat = false;
            Layout.AddButton("ButtonWatchVideo", canvas.panelMain, -150, -300, canvas.ButtonWatchVideo);
            Layout.AddButton("ButtonNo", canvas.panelMain, 150, -300, canvas.ButtonNo);
            return canvas.gameObject;
        };
        // Loaded into GameController.canvasMagicHatTutorialPrefab, which nothing opens.
        r["Prefab/CanvasMagicHatTutorial"] = () =>
        {
            CanvasMagicHatTutorial canvas = Layout.Panel<CanvasMagicHatTutorial>("CanvasMagicHatTutorial", 600, 900);
            // The page label starts at 1/2.
            canvas.textPage = Layout.AddText("TextPage", canvas.panelMain, 0, 350, "1/2");
            canvas.textContent1 = Layout.AddText("TextContent1", canvas.panelMain, 0, 150, "Drop a block on the Magic Hat to change it into a small one.");
            // Both page texts share height 150. The second starts hidden so that only page one
            // shows at first.
            canvas.textContent2 = Layout.AddText("TextContent2", canvas.panelMain, 0, 150, "You get a Magic Hat for every 1000 points.");
            canvas.textContent2.gameObject.SetActive(false);
            canvas.textNumHat = Layout.AddText("TextNumHat", canvas.panelMain, 0, 0, "");
            Layout.AddButton("ButtonNextPage", canvas.panelMain, 0, -300, canvas.ButtonNextPage);
            return canvas.gameObject;
        };
        // The daily-mode banners are world-space canvases from Layout.Message and differ only in
        // name and text.
        r["Prefab/MessageDailyModeRule"] = () => Layout.Message("MessageDailyModeRule", "Break all the ice within 90 seconds!");
        r["Prefab/MessageDailyModeBegin"] = () => Layout.Message("MessageDailyModeBegin", "Go!");
        r["Prefab/MessageDailyModeAllCleared"] = () => Layout.Message("MessageDailyModeAllCleared", "All ice broken!");
        r["Prefab/MessageDailyModeTimeUp"] = () => Layout.Message("MessageDailyModeTimeUp", "Time up!");
        r["Prefab/MessageDailyModeNoMoves"] = () => Layout.Message("MessageDailyModeNoMoves", "No more moves!");
        r["Prefab/MessageDailyModeUnlocked"] = () => Layout.Message("MessageDailyModeUnlocked", "Daily Challenge unlocked!");
        r["Prefab/CanvasGameOverDailyModeWon"] = () =>
        {
            CanvasGameOverWonDailyMode canvas = Layout.Panel<CanvasGameOverWonDailyMode>("CanvasGameOverDailyModeWon", 600, 900);
            canvas.textMessage = Layout.AddText("TextMessage", canvas.panelMain, 0, 350, "You broke all the ice! Pick a gift.");
            canvas.textNumHatCurrent = Layout.AddText("TextNumHatCurrent", canvas.panelMain, 0, 250, "");
            // The gift hat image sits at the left, with its count text as a child 60 units below.
            // It stays hidden until the image is activated.
            canvas.hatGift = Layout.AddImage("HatGift", canvas.panelMain, -100, 250).gameObject;
            canvas.textNumHat = Layout.AddText("TextNumHat", canvas.hatGift, 0, -60, "");
            canvas.hatGift.SetActive(false);
            canvas.giftButtons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                // The index is copied on each pass, so every lambda passes its own 0, 1 or 2.
                // Capturing i directly would hand all three lambdas the final value, 3.
                int index = i;
                // The three gift buttons sit at x -200, 0 and 200, in one row at the panel's
                // centre height.
                canvas.giftButtons[i] = Layout.AddButton("ButtonGift" + i, canvas.panelMain, -200 + 200 * i, 0, () => canvas.ButtonClickReward(index));
            }
            canvas.buttonOK = Layout.AddButton("ButtonOK", canvas.panelMain, 0, -300, canvas.ButtonOK);
            // The OK button starts hidden, and only the gift buttons and the message text are
            // visible.
            canvas.buttonOK.gameObject.SetActive(false);
            return canvas.gameObject;
        };
        r["Prefab/CanvasGameOverDailyMode"] = () =>
        {
            CanvasGameOverDailyMode canvas = Layout.Panel<CanvasGameOverDailyMode>("CanvasGameOverDailyMode", 600, 700);
            canvas.textMessage = Layout.AddText("TextMessage", canvas.panelMain, 0, 200, "NO MORE MOVES!");
            Layout.AddButton("ButtonOK", canvas.panelMain, 0, -250, canvas.ButtonOK);
            return canvas.gameObject;
        };
        r["Prefab/CanvasGameOverDailyModeIntro"] = () =>
        {
            CanvasGameOverDailyModeIntro canvas = Layout.Panel<CanvasGameOverDailyModeIntro>("CanvasGameOverDailyModeIntro", 600, 700);
            Layout.AddText("TextMessage", canvas.panelMain, 0, 200, "Daily Challenge: break all the ice within 90 seconds to win Magic Hats.");
            Layout.AddButton("ButtonOK", canvas.panelMain, 0, -250, canvas.ButtonOK);
            return canvas.gameObject;
        };
        r["Prefab/PopupMagicHatAdd"] = () =>
        {
            // This is a world-space canvas 2 by 1 units. The PopupMagicHatAdd component added to
            // it scales the popup up from zero when it starts.
            GameObject go = Layout.NewCanvas("PopupMagicHatAdd", null, 0, 0, 2f, 1f);
            go.AddComponent<PopupMagicHatAdd>();
            Layout.AddText("TextMessage", go, 0, 0, "+1 Magic Hat");
            return go;
        };
        r["Prefab/TileDots"] = () =>
        {
            GameObject go = new GameObject("TileDots");
            // As many dots as a colour group on the board can earn: one per ten of its cells.
            for (int i = 0; i < Board.matrixWidth * Board.matrixHeight / 10; i++)
            {
                // Dots run five to a row, 0.1 units apart: dot i goes to column i % 5 (x from -0.2
                // to 0.2) and row i / 5 (y 0.05, then -0.05, and so on). For example, dot 7 lands
                // at (0.0, -0.05). All dots start hidden.
                Layout.AddSprite("Dot" + i, go, -0.2f + 0.1f * (i % 5), 0.05f - 0.1f * (i / 5)).gameObject.SetActive(false);
            }
            return go;
        };
        r["Prefab/CanvasSignIn"] = () =>
        {
            // This is a bare screen canvas with no component of its own, holding only its message
            // text.
            GameObject go = Layout.ScreenCanvas("CanvasSignIn", null);
            Layout.AddText("TextMessage", go, 0, 0, "Signing in...");
            return go;
        };
        r["Prefab/CanvasAddMagicHat"] = () =>
        {
            CanvasAddMagicHat canvas = Layout.Panel<CanvasAddMagicHat>("CanvasAddMagicHat", 600, 600);
            // The added component drives the timed show: it calls ShowTextNumHat after 0.5 s and
            // DestroyMe 2 s after that, so the popup removes itself.
            canvas.gameObject.AddComponent<CanvasAddMagicHatShow>();
            canvas.textMessage = Layout.AddText("TextMessage", canvas.panelMain, 0, 150, "");
            // Both texts start empty.
            canvas.textNumHat = Layout.AddText("TextNumHat", canvas.panelMain, 0, 0, "");
            return canvas.gameObject;
        };
    }
}
