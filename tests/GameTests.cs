/*
 * Drives whole Classic and Rotate games through PlayerRun scripts of taps, drags, waits and shows,
 * then checks the printed screens and the progress.json and gamedata.json files left in the data
 * folder. Saved builds a folder with a board where every cell is a tile except those the predicate
 * marks empty, tray blocks written as rows split by '/' and blocks split by ';', a mode number and
 * a score. EmptyBoard is the text a show prints for a board with no tile. Each test reads its show
 * screens by index, in the order its script printed them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Ten rows of ten dots, each with the two-space indent a show uses, so a Contains on it passes
    /// only when every row of the board is empty.
    /// </summary>
    static readonly string EmptyBoard = string.Concat(Enumerable.Repeat("  ..........\n", 10));

    // A saved game whose board is full but where empty(x, y).
    static string Saved(Func<int, int, bool> empty, string blocks, int mode = 1, int points = 0, string gameData = null)
        => PlayerRun.SavedGame((x, y) => empty(x, y) ? 0 : 1, blocks, mode, points, 0, gameData);

    static string[] Shows(string output) => PlayerRun.Shows(output);

    [Fact]
    public void J3_DragPlacesScoresDealsAgainAndReturnsAnIllegalDrop()
    {
        string folder = PlayerRun.NewDataFolder();
        // The drag at 0 0 9 finds no legal place for the three-long block, so the block goes back
        // to the tray with the returned sound and scores nothing. The score then goes from 3 to
        // 11, so the two later drops add 8.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; drag 0 0 0; drag 0 0 9; show; drag 0 0 1; drag 0 5 5; show; quit", folder));
        Assert.Contains("while dragging: 3 cells highlighted", shows[0]);
        Assert.Contains("dropped: +3", shows[0]);
        Assert.Contains("while dragging: no legal place", shows[0]);
        Assert.Contains("  ###.......\n  ..........", shows[1]);
        Assert.Contains("tray 1: ##/.#", shows[1]);
        Assert.Contains("ScoreLabel=\"3\"", shows[1]);
        Assert.Contains("Sound: returned", shows[1]);
        Assert.Contains("  #....##...", shows[2]);
        Assert.Contains("tray 2:", shows[2]);
        Assert.Contains("ScoreLabel=\"11\"", shows[2]);
        // The saved progress carries the same 11 as the score label.
        Assert.Contains("\"pointsScored\":11", File.ReadAllText(Path.Combine(folder, "progress.json")));
    }

    [Fact]
    public void J5_AfterTenIdleSecondsAPlaceableBlockPulsesUntilTheNextDrag()
    {
        // Eight idle seconds are not enough. After two more, ten in all, the first tray block
        // pulses, and a drag of a different block stops it.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; wait 8; show; wait 2; show; drag 1 0 0; show"));
        Assert.DoesNotContain("(pulsing)", shows[1]);
        Assert.Contains("tray 0: ### #5bc687 (pulsing)", shows[2]);
        Assert.DoesNotContain("(pulsing)", shows[3]);
    }

    [Fact]
    public void J4_FullLinesClearWithSmileFacesBonusAndAHatForAnEmptyBoard()
    {
        // A row and a column, each one tile short; a single tile completes both.
        string folder = Saved((x, y) => !(y == 0 && x < 9 || x == 9 && y > 0), "#;#####", points: 100);
        // Only (9,0) is empty where the row and column meet, so one tile completes row 0 and
        // column 9. Their 10 + 10 cells share that corner, which gives the 19 smile faces. The
        // score is 131: 100 saved, plus 1 for the tile, plus 30 for the two lines. The rest of the
        // board was already empty, so clearing both lines empties the board and earns the hat.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; drag 0 9 0; show; wait 3; show", folder));
        Assert.Contains("while dragging: 1 cells highlighted, 19 smile faces", shows[0]);
        Assert.Contains(EmptyBoard, shows[1]);
        Assert.Contains("ScoreLabel=\"131\"", shows[1]);
        Assert.Contains("+1 Magic Hat", shows[1]);
        Assert.Contains("TextNumMagicHat=\"4\"", shows[2]);
    }

    // Three gaps a row and a column, never two side by side: a single tile fits, "#####" never does.
    static bool Gaps(int x, int y) => (x - y + 10) % 10 % 3 == 0 && (x - y + 10) % 10 < 9;

    [Fact]
    public void J6_NoMoveOffersAHatThenAVideoThenGameOverKeepsTheBestAndRestarts()
    {
        string folder = Saved(Gaps, "#;#####;#####", points: 100, gameData: "{\"numMagicHat\":1,\"bestScored\":50}");
        // Only single tiles fit the gaps. Drag 0 0 0 fills gap (0,0), and the two fives left have
        // no place, so the game goes to GameOver and offers the one hat. The hat swaps a five for
        // a single tile, which drag 0 1 1 puts in gap (1,1). With no hat left, the video is
        // offered next. No ends the game at 100 + 1 + 1 = 102, above the saved best of 50.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; drag 0 0 0; show; wait 2; show; tap ButtonUseHat; wait 2; show; "
            + "drag 0 1 1; wait 2; show; tap ButtonNo; show; tap ButtonRestart; show; quit", folder));
        Assert.Contains("mode Classic, GameOver", shows[1]);
        Assert.Contains("Use a Magic Hat to go on?", shows[2]);
        Assert.Contains("tray 0: # ", shows[3]);
        Assert.Contains("TextNumMagicHat=\"0\"", shows[3]);
        Assert.Contains("Watch a video to go on?", shows[4]);
        Assert.Contains("TextFinalPoints=\"102\" TextBest=\"102\" <ButtonRestart> <ButtonHome>", shows[5]);
        Assert.Contains("Analytics: game_over_at_top_0", shows[5]);
        // Restart clears the board and the score but keeps the new best of 102.
        Assert.Contains(EmptyBoard, shows[6]);
        Assert.Contains("ScoreLabel=\"0\" BestScoreLabel=\"102\"", shows[6]);
        Assert.Contains("\"bestScored\":102", File.ReadAllText(Path.Combine(folder, "gamedata.json")));
    }

    [Fact]
    public void J6_WatchingTheVideoGoesOnAndHomeAfterGameOverLeavesNoSave()
    {
        string folder = Saved(Gaps, "#;#####;#####", points: 100, gameData: "{\"numMagicHat\":0,\"bestScored\":50}");
        // With zero hats, the first dead end goes straight to the video offer. The second dead
        // end, after the single tile is placed, ends with No and then Home.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; drag 0 0 0; wait 2; tap ButtonWatchVideo; pause; resume; wait 2; show; "
            + "drag 0 1 1; wait 2; tap ButtonNo; tap ButtonHome; tap ButtonClassic; show", folder));
        Assert.Contains("Ads: rewarded ad shown", shows[1]);
        // Coming back from the video swaps no second block.
        Assert.Single(shows[1].Split('\n'), l => l.Contains("Sound: useMagicHat"));
        Assert.Contains("mode Classic, Playing", shows[1]);
        Assert.Contains("tray 0: # ", shows[1]);
        // Home from the game-over screen leaves no saved game, so the next Classic tap starts on
        // an empty board while keeping the best of 102.
        Assert.Contains("Analytics: game_over_click_home", shows[2]);
        Assert.Contains(EmptyBoard, shows[2]);
        Assert.Contains("BestScoreLabel=\"102\"", shows[2]);
        // With no hat and no ad loaded there is nothing to offer: straight to the game-over screen.
        string noAd = PlayerRun.Play("tap ButtonClassic; drag 0 0 0; wait 2; show", Saved(Gaps, "#;#####", gameData: "{\"numMagicHat\":0}"), options: "--no-ad");
        Assert.Contains("[CanvasGameOver(Clone)]", noAd);
        Assert.DoesNotContain("CanvasGameOverWatchVideo", noAd);
    }

    [Fact]
    public void J7_QuitMidGameRestoresBoardTrayAndScoreOnlyInItsMode()
    {
        string folder = PlayerRun.NewDataFolder();
        PlayerRun.Play("tap ButtonClassic; drag 0 0 0; quit", folder);
        // The Rotate mode opens on an empty board, although the Classic game was quit with a row
        // of tiles on it.
        Assert.Contains("mode CanRotate, Playing\nboard (. empty, # tile, digit bomb, I ice, o dots):\n" + EmptyBoard,
            PlayerRun.Play("tap ButtonRotate; show; quit", folder, 2));
        string back = PlayerRun.Play("tap ButtonClassic; show; quit", folder, 3);
        Assert.Contains("  ###.......\n", back);
        // The "\n[" right after tray 1 checks that only the two undropped blocks came back, in
        // their order.
        Assert.Contains("tray 0: #/#/#/#/# #fcc63d\ntray 1: ##/.# #997fd8\n[", back);
        Assert.Contains("ScoreLabel=\"3\"", back);
    }

    [Fact]
    public void Board_RowAndColumnClearTogetherScoreTheBonusAndFreeTheirCellsAtOnce()
    {
        // The corner block completes row 0 and column 9; one gap a line elsewhere keeps the rest.
        string folder = Saved((x, y) => y == 0 && x >= 8 || x == 9 && y == 1 || x == y - 1, "##/.#;#####");
        // The corner block ##/.# dropped at 8,0 fills (8,0), (9,0) and (9,1), finishing row 0 and
        // column 9 together: 3 cells plus 30 gives 33. The x == y - 1 gaps keep row 1 at
        // .########., because the column clear also removed (9,1). The flat five then still fits
        // in row 0, so play goes on.
        string[] shows = Shows(PlayerRun.Play("tap ButtonClassic; drag 0 8 0; show; drag 0 0 0; show", folder));
        Assert.Contains("  ..........\n  .########.\n", shows[1]);
        Assert.Contains("ScoreLabel=\"33\"", shows[1]);
        Assert.Contains("mode Classic, Playing", shows[1]);
        Assert.Contains("  #####.....\n", shows[2]);
    }

    [Fact]
    public void Board_FitSearchReachesTheLastCellsAndTurnsBlocksOnlyInRotateMode()
    {
        // The only room for five in a line is the bottom of the last column.
        Func<int, int, bool> room = (x, y) => x == 2 * y || x == 9 && y >= 5 || x % 2 == 1 && x < 9 && y == 5 + (x + 1) / 2 % 4;
        // Mode 1 goes with ButtonClassic and mode 0 with ButtonRotate. The upright five fits only
        // in rows 5 to 9 of column 9. The flat five fits nowhere in Classic, which plays
        // outOfMove, while Rotate can turn it upright, so that game goes on.
        foreach (var (mode, button, block, over) in new[] { (1, "ButtonClassic", "#/#/#/#/#", false), (1, "ButtonClassic", "#####", true), (0, "ButtonRotate", "#####", false) })
        {
            string output = PlayerRun.Play("tap " + button + "; show", Saved(room, block, mode));
            Assert.Equal(over, output.Contains("Sound: outOfMove"));
        }
    }
}
