/*
 * Drives the game from typed commands with no screen or finger. The constructor registers the
 * scenes, resets the engine with the data folder and seed, loads the main menu, runs one frame,
 * sets the ad flag and then lets a second of game time pass. Command splits a line into words and
 * dispatches it: taps call button handlers directly, drags feed touch phases into Engine.touches
 * one frame at a time, and most commands then advance settleTime worth of frames. Show prints the
 * board, the tray, visible texts and buttons, popups and new log lines. The quit flag is set by
 * Quit and stops both Run and the caller's input loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of Unity for this game: it starts the first scene, runs frames of game time,
/// turns typed commands into touches, taps, keys and app pauses, and prints a text screen.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame of game time. Run turns seconds into frames with it, so settleTime of 1 s becomes
    /// 30 frames.
    /// </summary>
    const float frameTime = 1f / 30f;
    // Game time that passes after each command, so its animations settle before the next one.
    const float settleTime = 1f;

    /// <summary>
    /// Index of the first Engine.log entry not yet printed. Show moves it forward, so each log line
    /// is printed by only one call.
    /// </summary>
    int logShown;
    /// <summary>
    /// Once true, Run stops stepping frames and Command appends "the app quit" to its output.
    /// </summary>
    public bool quit;

    public Host(string dataFolder, int seed, bool noAd)
    {
        Scenes.Register();
        Engine.Reset(dataFolder, seed);
        UnityEngine.SceneManagement.SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
        Engine.Frame();
        GoogleMobileAdsDemoScript.instance.noAdLoaded = noAd;
        Run(settleTime);
    }

    public string Command(string line)
    {
        // Empty entries are removed, so repeated spaces do not create empty words. A blank line or
        // a line starting with "#" returns nothing and lets no time pass.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        string output = "";
        switch (words[0])
        {
            case "tap":
                // INDEX picks among the live, enabled, interactable buttons with that exact name,
                // in hierarchy order. It defaults to the first.
                output = Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                break;
            case "drag":
                // The third word is a column number or "hat". For "hat" no row is read, so the row
                // stays null.
                output = Drag(int.Parse(words[1]), words[2], words.Length > 3 ? words[3] : null);
                break;
            case "wait":
                // Unlike the other commands, wait runs only the given time with no extra settle.
                // The invariant culture makes "0.5" parse the same under any system locale.
                Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return quit ? "the app quit\n" : "";
            case "key":
                // Escape is queued whatever key name follows the command, and the settle frames
                // below consume it.
                Engine.keysUp.Add(KeyCode.Escape);
                break;
            case "popup":
                // The remaining words are joined back together, so action titles that contain
                // spaces still match.
                string title = string.Join(" ", words.Skip(1));
                output = MNPopup.Press(title) ? "" : "no popup action " + title + "\n";
                break;
            case "pause":
                Engine.ApplicationPause(true);
                break;
            case "resume":
                Engine.ApplicationPause(false);
                break;
            case "show":
                // Show lets no game time pass, so it can be repeated without changing the game.
                return Show();
            case "quit":
                Quit();
                return "the app quit\n";
            default:
                return "unknown command: " + words[0] + "\n";
        }
        // Reached after tap, drag, key, popup, pause and resume, so their animations finish before
        // the next command or show.
        Run(settleTime);
        return output + (quit ? "the app quit\n" : "");
    }

    public void Run(float seconds)
    {
        // Rounded to whole frames with at least one. Wait 0.01 gives 0.3, which rounds to 0 and is
        // raised to 1 frame; wait 2.5 gives 75 frames.
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameTime));
        for (int i = 0; i < frames && !quit; i++)
        {
            Engine.Frame();
            // A quit the game asks for during a frame ends the loop at once, and later frames are
            // skipped.
            if (Engine.quitRequested) Quit();
        }
    }

    public void Quit()
    {
        // Repeated calls do nothing. Program calls Quit again after its loop, but ApplicationQuit
        // still runs just once.
        if (quit) return;
        Engine.ApplicationQuit();
        quit = true;
    }

    /// <summary>
    /// Roots that are inactive are skipped, and GetComponentsInChildren(false) leaves out inactive
    /// children. Each root's own object is included. The sequence is lazy and is rebuilt every time
    /// it is enumerated.
    /// </summary>
    static IEnumerable<GameObject> LiveObjects()
    {
        foreach (GameObject root in Engine.Roots())
        {
            if (!root.activeSelf) continue;
            foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
            {
                yield return t.gameObject;
            }
        }
    }

    string Tap(string name, int index)
    {
        List<Button> buttons = LiveObjects().Where(o => o.name == name)
            .Select(o => o.GetComponent<Button>()).Where(b => b != null && b.enabled && b.interactable).ToList();
        if (index >= buttons.Count) return "no button " + name + " to tap\n";
        // The handler is invoked directly, so whether the button is covered or on screen plays no
        // part.
        buttons[index].onClick.Invoke();
        return "";
    }

    static void Touch(Vector3 world, TouchPhase phase)
    {
        // The point is mapped through Camera.main, queued as a touch and followed by one frame, so
        // the game reads exactly this phase in that frame.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Engine.touches.Add(new Touch { position = new Vector2(screen.x, screen.y), phase = phase });
        Engine.Frame();
    }

    string Drag(int slot, string col, string row)
    {
        // With no GameController instance there is no tray or board to drag on.
        if (GameController.instance == null) return "no game\n";
        BlockList blockList = GameController.instance.blockList.GetComponent<BlockList>();
        if (slot >= blockList.listBlocks.Count) return "no block in slot " + slot + "\n";
        GameObject blockObject = (GameObject)blockList.listBlocks[slot];
        Block block = blockObject.GetComponent<Block>();

        // The finger lands on the block, then moves so that its top-left tile lies on the cell.
        Vector3 grab = blockObject.transform.position;
        Touch(grab, TouchPhase.Began);
        // This is how far the block moved during the Began frame. Subtracting it from the target
        // lands the block on the target, provided it keeps this offset from the finger while it
        // moves.
        Vector3 lift = blockObject.transform.position - grab;
        Vector3 target;
        if (col == "hat")
        {
            target = GameController.instance.hatBounds.GetComponent<BoxCollider2D>().bounds.center;
        }
        else
        {
            Board board = GameController.instance.board.GetComponent<Board>();
            Vector3 cell = board.matrix[int.Parse(col), int.Parse(row)].transform.position;
            // This is the same offset that Board.PlaceSelectedBlockInPosition uses to snap a
            // block's centre so that its top-left tile sits on its cell.
            target = cell + new Vector3(block.blockWidth / 2 - Board.tileWidth / 2, -(block.blockHeight / 2 - Board.tileHeight / 2));
        }
        Vector3 finger = target - lift;
        Touch(finger, TouchPhase.Moved);
        // Sampled while the finger is still down, before the Ended frame drops the block and
        // clears the highlights.
        string seen = DragSeen();
        Touch(finger, TouchPhase.Ended);
        // The instance is read again after the drop frame rather than reused from before it.
        Text pointsAdd = GameController.instance != null ? GameController.instance.textPointsAdd : null;
        if (pointsAdd != null && pointsAdd.gameObject.activeInHierarchy) seen += "dropped: " + pointsAdd.text + "\n";
        return seen;
    }

    static string DragSeen()
    {
        if (GameController.instance == null) return "";
        Board board = GameController.instance.board.GetComponent<Board>();
        int smiles = LiveObjects().Count(o => o.GetComponent<SmileFace>() != null);
        // An empty highlight list means the last validity check found the block's current spot
        // invalid.
        if (board.highlightedTiles == null || board.highlightedTiles.Count == 0) return "while dragging: no legal place\n";
        return "while dragging: " + board.highlightedTiles.Count + " cells highlighted, " + smiles + " smile faces\n";
    }

    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("== " + Engine.sceneName + ", " + Engine.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        if (GameController.instance != null && GameController.instance.gameObject.activeInHierarchy)
        {
            sb.AppendLine("mode " + GameController.gameMode + ", " + GameController.gameState);
            ShowBoard(sb, GameController.instance.board.GetComponent<Board>());
            ShowTray(sb, GameController.instance.blockList.GetComponent<BlockList>());
        }
        foreach (GameObject root in Engine.Roots())
        {
            // A root is listed only when it is active and has at least one active Text or Button
            // under it.
            if (!root.activeSelf || root.GetComponentsInChildren<Text>(false).Length == 0 && root.GetComponentsInChildren<Button>(false).Length == 0) continue;
            sb.Append("[" + root.name + "]");
            foreach (GameObject o in LiveObjects().Where(o => o.transform.root == root.transform))
            {
                Text text = o.GetComponent<Text>();
                // Each CRLF pair becomes "|" and trailing ones are trimmed, so "A\r\nB\r\n" prints
                // as "A|B".
                if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" " + o.name + "=\"" + text.text.Replace("\r\n", "|").TrimEnd('|') + "\"");
                Image image = o.GetComponent<Image>();
                string picture = image != null ? Picture(image.sprite) : "";
                Button button = o.GetComponent<Button>();
                // A plain image is listed only when its picture can be named. Buttons are listed
                // separately with their state.
                if (button == null && picture != "") sb.Append(" " + o.name + "[" + picture + "]");
                // A button's picture tells its state, as the toggles' on and off sprites do.
                if (button != null && button.enabled) sb.Append(" <" + o.name + (picture != "" ? " " + picture : "") + (button.interactable ? ">" : " off>"));
            }
            sb.AppendLine();
        }
        foreach (MNPopup popup in MNPopup.shown)
        {
            sb.AppendLine("popup \"" + popup.Title + "\": " + popup.Message + " " + string.Join(" ", popup.ActionTitles.Select(a => "<" + a + ">")));
        }
        // Prints only the entries added since the previous Show, then leaves logShown at the end
        // of the log.
        for (; logShown < Engine.log.Count; logShown++)
        {
            sb.AppendLine("log: " + Engine.log[logShown]);
        }
        return sb.ToString();
    }

    // A sprite's name; a picture loaded from a file or the network has none, so its size stands in.
    static string Picture(Sprite sprite)
    {
        if (sprite == null) return "";
        if (!string.IsNullOrEmpty(sprite.name)) return sprite.name;
        // For example, a 256 by 256 texture with an unnamed sprite prints as "picture 256x256".
        return sprite.texture != null ? "picture " + sprite.texture.width + "x" + sprite.texture.height : "";
    }

    static void ShowBoard(StringBuilder sb, Board board)
    {
        // Nothing is printed before InitBoard has built the cells, or while the board is hidden.
        if (board.matrix == null || !board.gameObject.activeInHierarchy) return;
        sb.AppendLine("board (. empty, # tile, digit bomb, I ice, o dots):");
        int mostDots = 0;
        // Rows are the outer loop, so row y = 0 is printed first at the top, and x runs left to
        // right as on screen.
        for (int y = 0; y < board.matrix.GetLength(1); y++)
        {
            sb.Append("  ");
            for (int x = 0; x < board.matrix.GetLength(0); x++)
            {
                GameObject tile = board.tiles[x, y];
                Transform ice = board.matrix[x, y].transform.Find("Ice");
                char c = '.';
                // Ice is drawn over a tile placed on it.
                if (ice != null && ice.gameObject.activeSelf)
                {
                    c = 'I';
                }
                else if (tile != null)
                {
                    Tile t = tile.GetComponent<Tile>();
                    mostDots = Mathf.Max(mostDots, t.myNumDots);
                    // The bomb count is clamped to one digit, so a count of 12 prints as '9'. Dots
                    // are still counted for bomb tiles even though the bomb digit is printed.
                    c = t.isHaveBomb ? (char)('0' + Mathf.Clamp(t.bombCount, 0, 9)) : t.myNumDots > 0 ? 'o' : '#';
                }
                sb.Append(c);
            }
            sb.AppendLine();
        }
        if (mostDots > 0) sb.AppendLine("most dots on a tile: " + mostDots);
    }

    static void ShowTray(StringBuilder sb, BlockList blockList)
    {
        if (blockList.listBlocks == null || !blockList.gameObject.activeInHierarchy) return;
        int slot = 0;
        foreach (GameObject blockObject in blockList.listBlocks)
        {
            Block block = blockObject.GetComponent<Block>();
            List<string> rows = new List<string>();
            for (int j = 0; j < block.matrix.GetLength(1); j++)
            {
                string row = "";
                // Row j is built across columns i. A 2x2 block matrix with only [1, 1] empty
                // prints as "##/#.".
                for (int i = 0; i < block.matrix.GetLength(0); i++) row += block.matrix[i, j] != null ? "#" : ".";
                rows.Add(row);
            }
            GameObject first = block.matrix.Cast<GameObject>().FirstOrDefault(t => t != null);
            string colour = first != null ? ColorUtility(first.GetComponent<SpriteRenderer>().color) : "";
            // A hint pulses its block until the next drag.
            string pulsing = blockObject.GetComponents<iTween>().Any(t => t.loopType == iTween.LoopType.pingPong) ? " (pulsing)" : "";
            sb.AppendLine("tray " + slot + ": " + string.Join("/", rows) + " " + colour + pulsing);
            slot++;
        }
    }

    static string ColorUtility(Color c)
    {
        // Each channel is truncated, not rounded: 0.5 × 255 = 127.5 becomes 127, printed as "7f".
        return "#" + ((int)(c.r * 255)).ToString("x2") + ((int)(c.g * 255)).ToString("x2") + ((int)(c.b * 255)).ToString("x2");
    }
}
