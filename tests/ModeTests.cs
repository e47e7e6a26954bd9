/*
 * Plays each special mode from saved boards: Rotate, Hard, Bomb, DoubleCross, and the Daily
 * challenge with its unlock, ice, timer and gifts. Saved here takes a cell function that returns
 * the raw saved value, so a save can hold bombs as well as plain tiles, along with the mode
 * number, score and bomb deal counter. Mode 0 goes with ButtonRotate, 1 with Classic, 2 with Bomb
 * and 4 with DoubleCross. Row reads one board line from a show, so tests compare whole
 * ten-character rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ModeTests
{
    static string Saved(Func<int, int, int> cell, string blocks, int mode, int points = 0, int bombGenerateCount = 0) => PlayerRun.SavedGame(cell, blocks, mode, points, bombGenerateCount);

    static string[] Shows(string output) => PlayerRun.Shows(output);

    /// <summary>
    /// SkipWhile finds the board header, and Skip(1 + y) passes it and y rows, so Row(show, 0) is
    /// the top row. First throws if the show has no such line.
    /// </summary>
    static string Row(string show, int y) => show.Split('\n').SkipWhile(l => !l.StartsWith("board")).Skip(1 + y).First().Trim();

    // The board is full but for row 0's cells 0..4 and single cells elsewhere: a 5-line fits only
    // lying down, in row 0.
    static int OnlyLyingFits(int x, int y) => y == 0 && x < 5 || x >= 5 && x == y || (x, y) == (6, 1) || (x, y) == (8, 2) || (x, y) == (6, 3) || (x, y) == (8, 4) ? 0 : 1;

    [Fact]
    public void J10_RotateButtonTurnsTheBlockAndTurnedBlocksCountForGameOver()
    {
        // Standing, the block fits nowhere: the rotate mode goes on, the classic one asks to continue.
        string[] shows = Shows(PlayerRun.Play("tap ButtonRotate; wait 2; show; tap ButtonRotate0; show; drag 0 0 0; tap ButtonRotate0; show", Saved(OnlyLyingFits, "#/#/#/#/#", 0)));
        Assert.Contains("mode CanRotate, Playing", shows[1]);
        Assert.Contains("tray 0: #/#/#/#/# ", shows[1]);
        Assert.DoesNotContain("CanvasGameOverUseHat", shows[1]);
        Assert.Contains("tray 0: ##### ", shows[2]);
        Assert.Contains("while dragging: 5 cells highlighted", shows[2]);
        Assert.Equal("..........", Row(shows[3], 0));
        Assert.Contains("ScoreLabel=\"215\"", shows[3]);
        // The new tray has buttons again; its first block "##/.#" turned a quarter clockwise.
        Assert.Matches("<ButtonRotate0[^>]*> <ButtonRotate1[^>]*> <ButtonRotate2", shows[3]);
        Assert.Contains("tray 0: .#/## ", shows[3]);

        // Mode 1 on the same board cannot turn the block, so the upright five leaves no move and
        // the hat offer appears.
        string classic = PlayerRun.Play("tap ButtonClassic; wait 2; show", Saved(OnlyLyingFits, "#/#/#/#/#", 1));
        Assert.Contains("CanvasGameOverUseHat", classic);
        Assert.DoesNotContain("ButtonRotate0", classic);
    }

    [Fact]
    public void J11_HardModeDealsABlockWheneverTheTrayIsNotFull()
    {
        // After each drop the tray still lists a third block, dealt at once rather than after all
        // three are used.
        string[] shows = Shows(PlayerRun.Play("tap ButtonHard; drag 0 0 0; show; drag 1 0 1; show"));
        Assert.Contains("mode Hard, Playing", shows[1]);
        Assert.Equal("###.......", Row(shows[1], 0));
        Assert.Contains("tray 2:", shows[1]);
        Assert.Contains("tray 2:", shows[2]);
        Assert.Contains("Sound: newBlocks", shows[2]);
    }

    [Fact]
    public void J12_BombsComeCountDownAreClearedAndExplodeIntoGameOver()
    {
        // Row 0 lacks three cells and holds a bomb of 1; a bomb of 2 at (0,5); a plain tile at (5,5);
        // the next placement is the fifth, which brings a new bomb.
        string folder = Saved((x, y) => (x, y) == (0, 0) ? 101 : (x, y) == (0, 5) ? 201 : y == 0 && x < 7 || (x, y) == (5, 5) ? 1 : 0,
            "###;#;#", 2, bombGenerateCount: 4);
        // Drag 0 7 0 puts ### on row 0's last three cells and clears the row together with its
        // bomb. The bomb at 0,5 ticks from 2 to 1, and because this is the fifth placement the
        // tile at 5,5 becomes a bomb of 9. The single tile dropped at 0,9 ticks the bombs to 0 and
        // 8, and the 0 explodes. The score of 14 is 3 + 10 for the line + 1.
        string[] shows = Shows(PlayerRun.Play("tap ButtonBomb; show; drag 0 7 0; show; drag 0 0 9; show; wait 1; show", folder));
        Assert.Equal("1######...", Row(shows[1], 0));
        Assert.Equal("2....#....", Row(shows[1], 5));
        // The bomb in the cleared row is gone, the other ticks, the plain tile gets a bomb of 9.
        Assert.Equal("..........", Row(shows[2], 0));
        Assert.Equal("1....9....", Row(shows[2], 5));
        Assert.Contains("Sound: bombCancel", shows[2]);
        Assert.Contains("Sound: bombOpen", shows[2]);
        Assert.DoesNotContain("Sound: bombExploded", shows[2]);
        Assert.Equal("0....8....", Row(shows[3], 5));
        Assert.Contains("mode Bomb, GameOver", shows[3]);
        Assert.Contains("Sound: bombExploded", shows[3]);
        // Straight to the game-over screen: no offer to continue.
        Assert.Contains("[CanvasGameOver(Clone)] PanelMain[BombExploded] TextMessage=\"GAME OVER\" TextFinalPoints=\"14\" TextBest=\"14\"", shows[4]);
        Assert.DoesNotContain("CanvasGameOverUseHat", string.Join("", shows));
        // The exploded game's progress entry is written as null, while the bomb best takes 14.
        Assert.Contains("\"gameProgress1010\":null", File.ReadAllText(Path.Combine(folder, "progress.json")));
        Assert.Contains("\"bestScoredBomb\":14", File.ReadAllText(Path.Combine(folder, "gamedata.json")));
    }

    [Fact]
    public void J13_TenTilesOfAColourGetDotsHelpOpensAndNoHat()
    {
        // Nine tiles of group 0 in row 9; tray: single tiles of groups 0, 1, 2.
        string folder = Saved((x, y) => y == 9 && x < 9 ? 1 : 0, "#;#;#", 4);
        // Drag 1 puts a group 1 tile at 0,0 and leaves row 9 at nine tiles. Drag 0 adds the tenth
        // group 0 tile at 0,1, and those ten tiles each get a dot while the group 1 tile stays
        // plain.
        string[] shows = Shows(PlayerRun.Play("tap ButtonDoubleCross; drag 1 0 0; show; drag 0 0 1; show; tap ButtonTutorialDoubleCross; show; tap ButtonClose; show", folder));
        Assert.Contains("mode DoubleCross, Playing", shows[1]);
        Assert.Equal("#########.", Row(shows[1], 9));
        Assert.Contains("tray 2:", shows[1]);
        Assert.Equal("o.........", Row(shows[2], 1));
        Assert.Equal("ooooooooo.", Row(shows[2], 9));
        Assert.Equal("#.........", Row(shows[2], 0));
        Assert.Contains("CanvasTutorialDoubleCross(Clone)", shows[3]);
        Assert.DoesNotContain("CanvasTutorialDoubleCross(Clone)", shows[4]);
        Assert.DoesNotContain("MagicHat", string.Join("", shows.Skip(1)));
        Assert.DoesNotContain("Exception", string.Join("", shows));
        // A group of 40 tiles: one drop gives each 4 dots, and the drop is saved.
        string group40 = Saved((x, y) => x < 8 && y < 5 ? 1 : 0, "#;#;#", 4, 5);
        string output = PlayerRun.Play("tap ButtonDoubleCross; drag 0 9 9; show", group40);
        Assert.Contains("most dots on a tile: 4", output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("\"pointsScored\":6", File.ReadAllText(Path.Combine(group40, "progress.json")));
    }

    // Seed 1: the ice of the first daily game lies in rows 2, 4, 5, 6, 9; these drops break it all.
    const string DailyWin = "drag 1 6 1; drag 1 5 6; drag 0 4 9; drag 0 5 0; drag 0 6 7; drag 0 2 8; drag 0 6 9; drag 0 3 0; drag 0 3 4; drag 0 1 7; drag 1 2 2; "
        + "drag 0 0 8; drag 2 3 9; drag 0 8 1; drag 0 0 1; drag 1 5 2; drag 0 7 2; drag 0 0 4; drag 1 2 4; drag 1 6 2; drag 0 7 5; drag 0 4 4";

    [Fact]
    public void J14_UnlockAt1100ThenDailyGameWonByBreakingAllIceGivesHats()
    {
        // 1095 plus 5 for the flat five makes 1100, the unlock score. The Daily tap before that is
        // refused with a popup.
        string folder = Saved((x, y) => 0, "#####;#", 1, points: 1095);
        string[] shows = Shows(PlayerRun.Play("tap ButtonDaily; popup OK; tap ButtonClassic; drag 0 0 0; show; wait 4; show; quit", folder));
        Assert.Contains("Popup: Block Puzzle: Score 1100 points in a game to unlock", shows[1]);
        Assert.DoesNotContain("popup \"", shows[1]);
        Assert.DoesNotContain("CanvasGameOverDailyModeIntro", shows[1]);
        Assert.Contains("ScoreLabel=\"1100\"", shows[1]);
        Assert.Contains("Daily Challenge unlocked!", shows[1]);
        Assert.DoesNotContain("Daily Challenge unlocked!", shows[2]);

        // On the same folder, Daily is now open. OK starts a paused intro, "Go!" follows, and then
        // play runs against the clock. The DailyWin drops break all twelve ice cells, a gift pick
        // pays one hat, and OK returns to the menu.
        shows = Shows(PlayerRun.Play("show; tap ButtonDaily; tap ButtonOK; show; wait 2; show; wait 2; show; " + DailyWin + "; show; wait 3; show; tap ButtonGift1; wait 2; show; tap ButtonOK; show; quit", folder));
        Assert.DoesNotContain("TextDailyCountDown", shows[1]);
        Assert.DoesNotMatch("<ButtonDaily[^>]* off>", shows[1]);
        Assert.Contains("mode DailyMode, Pause", shows[2]);
        Assert.Contains("Break all the ice within 90 seconds!", shows[2]);
        Assert.Contains("\"Go!\"", shows[3]);
        Assert.Equal(12, Enumerable.Range(0, 10).Sum(y => Row(shows[3], y).Count(c => c == 'I')));
        Assert.Contains("mode DailyMode, Playing", shows[4]);
        Assert.Contains("TextTime=\"01:29\"", shows[4]);
        Assert.Contains("mode DailyMode, GameOver", shows[5]);
        Assert.Contains("All ice broken!", shows[5]);
        Assert.Contains("Sound: iceClearedAll", shows[5]);
        Assert.DoesNotContain("ScoreLabel", shows[5]);
        Assert.Contains("Pick a gift.", shows[6]);
        Assert.Contains("You earned 1 hat(s)\" TextNumHatCurrent=\" x 4\"", shows[7]);
        Assert.StartsWith("MainMenuScene", shows[8]);
        Assert.Matches("<ButtonDaily[^>]* off> TextDailyCountDown=\"\\d\\d:\\d\\d:\\d\\d\"", shows[8]);
        Assert.Contains("\"numMagicHat\":4", File.ReadAllText(Path.Combine(folder, "gamedata.json")));
        // The daily game is not kept: the classic game saved before it stays.
        Assert.Contains("\"pointsScored\":1100,\"gameMode\":1", File.ReadAllText(Path.Combine(folder, "progress.json")));
    }

    [Fact]
    public void J14_TimeUpShowsItsMessageThenTheDailyGameOverCanvas()
    {
        string folder = PlayerRun.NewDataFolder();
        // Setting daily_mode_unlocked to 1 skips the 1100-point step.
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), PlayerRun.Prefs("daily_mode_unlocked", 1));
        // After 92 seconds of waiting the clock reads 00:01. Two more seconds give "Time up!", two
        // more the TIME UP! canvas, and OK returns to the menu with Daily off.
        string[] shows = Shows(PlayerRun.Play("tap ButtonDaily; tap ButtonOK; wait 92; show; wait 2; show; wait 2; show; tap ButtonOK; show", folder));
        Assert.Contains("TextTime=\"00:01\"", shows[1]);
        Assert.Equal(10, Regex.Matches(shows[1], "Sound: clockCountDown").Count);
        Assert.Contains("mode DailyMode, GameOver", shows[2]);
        Assert.Contains("\"Time up!\"", shows[2]);
        Assert.Contains("[CanvasGameOverDailyMode(Clone)] TextMessage=\"TIME UP!\"", shows[3]);
        Assert.Matches("<ButtonDaily[^>]* off>", shows[4]);
    }
}
