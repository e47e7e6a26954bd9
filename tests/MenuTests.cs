/*
 * Runs menu-scene scripts through PlayerRun and checks the printed screens and the gamedata.json
 * written to the data folder. It covers sign-in, mode buttons, vibration, the gift and its
 * countdown, rewarded ads, more games, rate us, the back-key exit, sound and music switches,
 * analytics counters and the debug canvas. Folder makes a fresh data folder from alternating path
 * and text arguments, and GameData reads back the saved game data. PlayerRun.Prefs builds
 * PlayerPrefs.txt text, so a test can start with a counter or a time already set.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class MenuTests
{
    // A fresh data folder holding the given files (relative path, text).
    static string Folder(params string[] pathsAndTexts)
    {
        string folder = PlayerRun.NewDataFolder();
        // Arguments come in pairs, so an odd count reads past the end of the array at i + 1 and
        // throws.
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            string path = Path.Combine(folder, pathsAndTexts[i]);
            // Creating the parent folder lets nested paths such as moregames/name.png be written.
            // The call does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, pathsAndTexts[i + 1]);
        }
        return folder;
    }

    static string GameData(string folder) => File.ReadAllText(Path.Combine(folder, "gamedata.json"));

    [Fact]
    public void J1_StartShowsTheMenuAfterSignInIsRefused()
    {
        // Sign-in is refused in these runs, yet the menu must still come up without the sign-in
        // canvas.
        string output = PlayerRun.Play("show");
        Assert.Contains("== MainMenuScene", output);
        Assert.Contains("Login failed", output);
        Assert.Contains("<ButtonClassic>", output);
        Assert.DoesNotContain("CanvasSignIn", output);
        Assert.DoesNotContain("Exception", output);
    }

    // All five mode buttons go through the same handler with their mode value; one is enough here.
    [Fact]
    public void J2_ModeButtonStartsAGameOfThatMode()
    {
        string output = PlayerRun.Play("tap ButtonBomb; show");
        // Only the text from the game scene header onward is checked, so canvases printed by the
        // menu before it don't count.
        string game = output.Substring(output.IndexOf("== GameScene"));
        Assert.Contains("mode Bomb, Playing", game);
        Assert.Contains("tray 2: ", game);
        Assert.DoesNotContain("CanvasMainMenu", game);
        Assert.Contains("Analytics screen: Game", game);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void J18_VibrationToggleFlipsAndIsKept()
    {
        string folder = PlayerRun.NewDataFolder();
        string output = PlayerRun.Play("tap ButtonVibration; show; quit", folder);
        // The first screen starts the output with no newline before it, so [0] holds the menu as
        // first printed and [1] the show after the tap.
        Assert.Contains("<ButtonVibration VibrationOn>", output.Split("\n== ")[0]);
        Assert.Contains("<ButtonVibration VibrationOff>", output.Split("\n== ")[1]);
        Assert.Contains("Sound: buttonClicked", output);
        Assert.Contains("\"isVibrationOff\":true", GameData(folder));
        // A second run on the same folder flips the stored true back to false.
        PlayerRun.Play("tap ButtonVibration; quit", folder);
        Assert.Contains("\"isVibrationOff\":false", GameData(folder));
    }

    [Fact]
    public void J19_GiftGivesHatsThenCountsDownAndOffersAnAd()
    {
        string folder = PlayerRun.NewDataFolder();
        // The first tap gives a hat and starts a six-hour wait, so the countdown reads 05:59 and
        // some seconds. The second tap during that wait shows a rewarded ad instead of giving a
        // gift.
        string output = PlayerRun.Play("tap ButtonGift; show; tap ButtonGift; show; quit", folder);
        string[] shows = output.Split("== ");
        Assert.Contains("<ButtonGift GiftNormal> ImageGift[Gift] ImageHaveGiftNoti[GiftNoti]", shows[1]);
        Assert.Contains("<ButtonGift GiftDisable> TextCountdown", shows[2]);
        Assert.Contains("ImageWatchVideo[WatchVideo]", shows[2]);
        Assert.Contains("You received 1 Magic Hats!", shows[2]);
        Assert.Contains("Analytics: home_click_free_gift", shows[2]);
        Assert.Matches("TextCountdown=\"05:59:\\d\\d\"", shows[2]);
        Assert.DoesNotContain("Ads:", shows[2]);
        Assert.Contains("Ads: rewarded ad shown", shows[3]);
        Assert.DoesNotContain("home_click_free_gift", shows[3]);
        // The next start still counts down.
        Assert.Contains("TextCountdown=\"05:59:", PlayerRun.Play("show", folder));
    }

    [Fact]
    public void J19_GiftIsReadyAgainOnceItsTimeHasPassed()
    {
        // gift_time_next holds DateTime.ToBinary of an hour ago, written as a number string, so
        // the gift counts as ready at start.
        string past = DateTime.Now.AddHours(-1).ToBinary().ToString();
        string output = PlayerRun.Play("show; tap ButtonGift; show", Folder("PlayerPrefs.txt", PlayerRun.Prefs("gift_time_next", past)));
        string[] shows = output.Split("== ");
        // A ready gift is given by the tap itself: no countdown on the first show, and no ad after
        // the tap.
        Assert.DoesNotContain("TextCountdown", shows[2]);
        Assert.Contains("home_click_free_gift", shows[3]);
        Assert.DoesNotContain("Ads:", shows[3]);
    }

    [Fact]
    public void J20_WatchAdGivesHatsAndTurnsTheButtonOff()
    {
        string folder = PlayerRun.NewDataFolder();
        // Coming back from the ad does not pay again.
        string output = PlayerRun.Play("tap ButtonWatchAds; show; pause; resume; show; quit", folder);
        Assert.Contains("Ads: rewarded ad shown", output);
        Assert.Contains("You received 1 Magic Hats!", output);
        Assert.Contains("<ButtonWatchAds off>", output);
        Assert.Contains("\"numMagicHat\":4", GameData(folder));
    }

    [Fact]
    public void J21_MoreGamesShowPicturesAndOpenTheStore()
    {
        string folder = PlayerRun.NewDataFolder();
        Directory.CreateDirectory(Path.Combine(folder, "moregames"));
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 };
        // Only game1.png is present locally, so button 0 takes its picture from that file while
        // game2.png is fetched. Tapping button 1 opens game2's store page.
        File.WriteAllBytes(Path.Combine(folder, "moregames", "game1.png"), png);
        string output = PlayerRun.Play("tap ButtonMoreGames1; show", folder);
        Assert.Contains("<ButtonMoreGames0 picture 1x1> <ButtonMoreGames1>", output);
        Assert.DoesNotContain("WWWImage moregames/game1.png", output);
        Assert.Contains("WWWImage moregames/game2.png", output);
        Assert.Contains("OpenURL: market://details?id=com.example.game2", output);
        Assert.DoesNotContain("Exception", output);
    }

    // Seed 2 draws under ratePercent (30) at the fifth game's start; "Later" asks again next time,
    // "Rate us" never again.
    [Fact]
    public void J22_RateUsAfterFiveGamesLaterAsksAgainRateUsIsRemembered()
    {
        // NumGames starts at 4, so the Classic tap in each run below starts the fifth game.
        string folder = Folder("PlayerPrefs.txt", PlayerRun.Prefs("NumGames", 4));
        string later = PlayerRun.Play("tap ButtonClassic; popup Later; show; quit", folder, 2);
        Assert.Contains("Analytics: rate_game_pop_up", later);
        Assert.Contains("Analytics: rate_game_later", later);
        Assert.DoesNotContain("OpenURL", later);
        // After Later, the second run asks again. Rate us opens the store, and the third run no
        // longer raises the prompt.
        string rate = PlayerRun.Play("tap ButtonClassic; popup Rate us; show; quit", folder, 2);
        Assert.Contains("OpenURL: market://details?id=com.example.blockpuzzle", rate);
        Assert.Contains("Analytics: rate_game_rate_us", rate);
        Assert.DoesNotContain("rate_game_pop_up", PlayerRun.Play("tap ButtonClassic; show", folder, 2));
    }

    [Fact]
    public void J23_BackKeyAsksAndYesQuitsWithDataSaved()
    {
        string folder = PlayerRun.NewDataFolder();
        // The gift first raises the hats to 4, so the save at exit can be checked. No keeps the
        // menu and Yes quits, so the Classic tap and show after it print nothing. The split
        // therefore holds only the text before the first header, the start screen and the show
        // after No.
        string output = PlayerRun.Play("tap ButtonGift; key escape; popup No; show; key escape; popup Yes; tap ButtonClassic; show", folder);
        Assert.Contains("Popup: Block Puzzle: Are you sure you want to exit? [No] [Yes]", output);
        string[] shows = output.Split("== ");
        Assert.Equal(3, shows.Length);
        Assert.StartsWith("MainMenuScene", shows[2]);
        Assert.EndsWith("the app quit\n", output);
        Assert.Contains("\"numMagicHat\":4", GameData(folder));
    }

    [Fact]
    public void J26_SoundAndMusicSwitchesEachSilenceTheirOwn()
    {
        // This script clicks buttons, starts a game with music, deals new blocks and drops one.
        // With sound off, the music line is the only Sound line left; with music off, it is the
        // only one missing.
        string script = "tap ButtonVibration; tap ButtonClassic; drag 0 0 0; show";
        string soundOff = PlayerRun.Play(script, Folder("gamedata.json", "{\"isSoundOff\":true}"));
        Assert.Contains("Sound: musicBackground", soundOff);
        Assert.Single(soundOff.Split('\n').Where(l => l.Contains("Sound:")));
        string musicOff = PlayerRun.Play(script, Folder("gamedata.json", "{\"isMusicOff\":true}"));
        Assert.DoesNotContain("Sound: musicBackground", musicOff);
        foreach (string clip in new[] { "buttonClicked", "newBlocks", "drop" })
        {
            Assert.Contains("Sound: " + clip, musicOff);
        }
    }

    // A saved classic game at 16000 points with no move left: game over at once after "No".
    [Fact]
    public void J27_AnalyticsCountsGamesAndScoreLayers()
    {
        // (x + y + 1) % 2 makes a checkerboard: tiles where x + y is even, holes where it is odd.
        // No two holes touch up and down, so #/# has no place.
        string folder = PlayerRun.SavedGame((x, y) => (x + y + 1) % 2, "#/#", 1, 16000);
        // The counters sit one short of 20 plays and 100 finishes, so this game's start and end
        // reach both milestones.
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), PlayerRun.Prefs("key_play_game", 19, "key_finished_game", 99));
        // Waiting 3 seconds lets the continue offer appear before No ends the game at 16000.
        string output = PlayerRun.Play("tap ButtonClassic; wait 3; tap ButtonNo; wait 2; show", folder);
        Assert.Contains("Analytics screen: Main Menu", output);
        Assert.Contains("Analytics screen: Game\n", output);
        Assert.Contains("Analytics: play_game_20_times", output);
        Assert.Contains("Analytics: finished_game_100_times", output);
        Assert.Contains("Analytics: game_over_at_top_2", output);
        Assert.DoesNotContain("game_over_at_top_3", output);
        Assert.Contains("Analytics screen: Game Over", output);
    }

    [Fact]
    public void J28_DebugCanvasKeepsTheSignInLinesAndCloses()
    {
        // The debug text joins the sign-in lines with '|': two callbacks, then the refusal.
        string output = PlayerRun.Play("tap ButtonClassic; show; tap ButtonCloseDebug; show");
        string[] shows = output.Split("== ");
        Assert.Contains("[CanvasDebug] TextDebug=\"Signin callback|Signin callback|Login failed\"", shows[2]);
        Assert.Contains("GameScene", shows[3]);
        Assert.DoesNotContain("CanvasDebug", shows[3]);
    }
}
