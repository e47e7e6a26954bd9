/*
 * Plays scripted Classic sessions around the Magic Hat: swapping a tray block for a single tile,
 * earning a hat at 1000 points, refused shop purchases and the hat tutorial. It also covers pause,
 * tray skins, the free-gift popup and the chance of an interstitial ad on returning to the app.
 * Screens splits the output at each "== " header, so s[0] is the text before the first screen and
 * later indices follow the order the script printed them. SavedGame writes a Classic save with a
 * vertical three in the tray, ads on and the given hat count. Tests that need ads off overwrite
 * gamedata.json in the same folder afterwards.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class HatTests
{
    // A saved Classic game: an empty board (or all full but the diagonal), a vertical line of three
    // in the tray, the score, and the hat count.
    static string SavedGame(int points, int hats, bool diagonalBoard = false) => PlayerRun.SavedGame((x, y) => diagonalBoard && x != y ? 1 : 0,
        "#/#/#", 1, points, 0, "{\"numMagicHat\":" + hats + ",\"isAdmobEnable\":true}");

    static string[] Screens(string output) => output.Split("== ");

    [Fact]
    public void J8_HatSwapsBlockAndWithNoHatTheShopOpens()
    {
        // A drag onto "hat" swaps the dragged block for a single tile and spends a hat. The count
        // reads 2 after the first swap, so a fresh run starts with 3. The next two drags use the
        // rest, and the fourth, on block 1, finds none.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; drag 0 hat; show; drag 0 hat; drag 0 hat; drag 1 hat; show"));
        Assert.Contains("tray 0: # ", s[2]);
        Assert.Contains("TextNumMagicHat=\"2\"", s[2]);
        Assert.Contains("Sound: useMagicHat", s[2]);
        // No hat left: the block goes back to the tray and the shop opens, pausing the game.
        Assert.Contains("tray 1: #/#/#/#/# ", s[3]);
        Assert.Contains("TextNumMagicHat=\"0\"", s[3]);
        Assert.Contains("Classic, Pause", s[3]);
        Assert.Contains("[CanvasBuyMagicHat(Clone)]", s[3]);
        Assert.DoesNotContain("Exception", s[3]);
    }

    [Fact]
    public void J8_ThousandPointsGiveAHatAfterWhichInputReturns()
    {
        // 998 + 3 points; the drag while the popup flies to the hat is ignored, the next one lands.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; drag 0 0 0; show; drag 0 5 5; show; drag 0 5 5; show", SavedGame(998, 3)));
        Assert.Contains("ScoreLabel=\"1001\"", s[2]);
        Assert.Contains("[PopupMagicHatAdd(Clone)] TextMessage=\"+1 Magic Hat\"", s[2]);
        Assert.Contains("TextNumMagicHat=\"3\"", s[2]);
        Assert.Contains("while dragging: no legal place", s[2]);
        Assert.Contains("TextNumMagicHat=\"4\"", s[3]);
        Assert.DoesNotContain("PopupMagicHatAdd", s[3]);
        Assert.Contains("ScoreLabel=\"1001\"", s[3]);
        Assert.Contains("ScoreLabel=\"1006\"", s[4]);
        // A game saved past 1000 does not grant that hat again.
        string again = PlayerRun.Play("tap ButtonClassic; drag 0 0 0; wait 2; show", SavedGame(1500, 3));
        Assert.Contains("ScoreLabel=\"1503\"", again);
        Assert.DoesNotContain("PopupMagicHatAdd", again);
        Assert.Contains("TextNumMagicHat=\"3\"", again);
    }

    [Fact]
    public void J9_ShopPurchasesAreRefusedAndBackResumes()
    {
        // ButtonBuy asks the store for 3_magic_hats and ButtonNoAds for remove_ads, as the two
        // refused lines show. Back closes the shop and play resumes, so the drop scores 3.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; tap ButtonMagicHat; tap ButtonBuy; tap ButtonNoAds; show; tap ButtonBack; show; drag 0 0 0; show", SavedGame(0, 0)));
        Assert.Contains("[CanvasBuyMagicHat(Clone)]", s[2]);
        Assert.Contains("Store: purchase refused (3_magic_hats)", s[2]);
        Assert.Contains("Store: purchase refused (remove_ads)", s[2]);
        Assert.Contains("TextNumMagicHat=\"0\"", s[2]);
        Assert.DoesNotContain("CanvasBuyMagicHat", s[3]);
        Assert.Contains("Classic, Playing", s[3]);
        Assert.Contains("ScoreLabel=\"3\"", s[4]);
        // With ads already off, remove-ads only says so.
        string folder = SavedGame(0, 0);
        // Writing gamedata.json again turns ads off before the run, so remove-ads only reports it
        // and makes no store request.
        File.WriteAllText(Path.Combine(folder, "gamedata.json"), "{\"numMagicHat\":0,\"isAdmobEnable\":false}");
        string off = PlayerRun.Play("tap ButtonClassic; tap ButtonMagicHat; tap ButtonNoAds; show", folder);
        Assert.Contains("All ads removed!", off);
        Assert.DoesNotContain("remove_ads", off);
    }

    [Fact]
    public void J15_HatTutorialStepsHideTheGameAndBringItBack()
    {
        // In step 0, block 1 at 0,0 and block 0 at 5,4 are both refused, and block 1 at 5,4 is
        // taken. Step 1 then asks for a drop on the hat. Back and Next are tapped before the hat
        // drag with block 1, and the drop at 4,2 finishes the tutorial.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; tap ButtonMagicHat; tap ButtonQuestion; show; drag 1 0 0; drag 0 5 4; show; " +
            "drag 1 5 4; show; tap ButtonBackTutorial; tap ButtonNext; drag 1 hat; drag 1 4 2; show; tap ButtonQuestion; tap ButtonSkip; tap ButtonSkip; show", SavedGame(0, 0)));
        Assert.Contains("TextTutorial=\"Drag the block", s[2]);
        Assert.DoesNotContain("[GameController]", s[2]);
        Assert.DoesNotContain("CanvasBuyMagicHat", s[2]);
        // Step 0 takes only the middle block, and only where it clears three lines.
        Assert.Contains("TextTutorial=\"Drag the block", s[3]);
        Assert.Contains("tray 0: #/#/# ", s[3]);
        Assert.Contains("tray 1: ..#/..#/### ", s[3]);
        Assert.Contains("TextTutorial=\"Drop a block on the Magic Hat", s[4]);
        Assert.Contains("  ####.#####", s[4]);
        // Back, Next, the hat and a clearing drop end it: the game and the shop come back, its hats untouched,
        // the game paused under the shop as before.
        Assert.Contains("[GameController] TextNumMagicHat=\"0\"", s[5]);
        Assert.Contains("Classic, Pause", s[5]);
        Assert.Contains("[CanvasBuyMagicHat(Clone)]", s[5]);
        Assert.Contains("Sound: useMagicHat", s[5]);
        Assert.DoesNotContain("TextTutorial", s[5]);
        // Question reopens the tutorial, and two Skips leave it again, back to the shop.
        Assert.Contains("[CanvasBuyMagicHat(Clone)]", s[6]);
        Assert.DoesNotContain("TextTutorial", s[6]);
        Assert.DoesNotContain("Exception", string.Join("", s));
    }

    [Fact]
    public void J16_PauseStopsTheGameUntilResumed()
    {
        // While paused, the drag is ignored and the score stays 0. After Resume, the same drag
        // scores 3.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; tap ButtonPause; drag 0 0 0; show; tap ButtonResume; drag 0 0 0; show"));
        Assert.Contains("Classic, Pause", s[2]);
        Assert.Contains("[CanvasPause(Clone)] <ButtonResume>", s[2]);
        Assert.Contains("ScoreLabel=\"0\"", s[2]);
        Assert.Contains("Classic, Playing", s[3]);
        Assert.DoesNotContain("CanvasPause", s[3]);
        Assert.Contains("ScoreLabel=\"3\"", s[3]);
    }

    [Fact]
    public void J17_ChangeSkinRecoloursTheTrayAndIsKept()
    {
        string folder = PlayerRun.NewDataFolder();
        // The quit stores the chosen skin, so the next run on this folder opens with the changed
        // tray colour.
        string[] s = Screens(PlayerRun.Play("tap ButtonClassic; show; tap ButtonChangeSkin; show; quit", folder));
        Assert.Contains("tray 2: ##/.# #997fd8", s[2]);
        Assert.Contains("tray 2: ##/.# #725bb2", s[3]);
        Assert.Contains("tray 1: #/#/#/#/# #cc9e28", s[3]);
        string again = PlayerRun.Play("tap ButtonClassic; show", folder);
        Assert.Contains("tray 2: ##/.# #725bb2", again);
    }

    [Fact]
    public void J24_FreeGiftShowsTheReceivedHatsPopup()
    {
        // The gift raises the count by one, from 3 to 4. Three seconds later the popup is gone.
        string[] s = Screens(PlayerRun.Play("tap ButtonGift; show; wait 3; show; tap ButtonClassic; show"));
        Assert.Contains("[CanvasAddMagicHat(Clone)] TextMessage=\"You received 1 Magic Hats!\" TextNumHat=\"+1\"", s[2]);
        Assert.DoesNotContain("CanvasAddMagicHat", s[3]);
        Assert.Contains("TextNumMagicHat=\"4\"", s[4]);
    }

    // Seed 1 draws under intersSplashAdsPercent (30) on 3 of 10 returns.
    [Fact]
    public void J25_ReturningShowsAnInterstitialByChanceNeverWithAdsRemoved()
    {
        // Each pause and resume pair is one return to the app. With isAdmobEnable false, no return
        // shows an interstitial.
        string returns = string.Concat(Enumerable.Repeat("pause; resume; ", 10)) + "show";
        Assert.Equal(3, Regex.Matches(PlayerRun.Play(returns), "Ads: interstitial shown").Count);
        string adsRemoved = PlayerRun.NewDataFolder();
        File.WriteAllText(Path.Combine(adsRemoved, "gamedata.json"), "{\"isAdmobEnable\":false}");
        Assert.DoesNotContain("interstitial", PlayerRun.Play(returns, adsRemoved));
    }
}
