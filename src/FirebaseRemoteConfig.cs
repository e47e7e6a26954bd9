/// <summary>
/// The remote-config values the game reads, at their defaults (nothing fetches new ones).
/// </summary>
public class FirebaseRemoteConfig
{
    public static int magicHatMinReward = 1;
    public static int magicHatMaxReward = 3;
    public static int magicHatMinRewardDaily = 1;
    public static int magicHatMaxRewardDaily = 3;
    // Hours between free gifts.
    public static int freeGiftTime = 6;
    public static int freeGiftValue = 1;
    public static int shareSocialReward = 1;
    // Chances in percent.
    public static int ratePercent = 30;
    public static int shareFBEndPercent = 0;
    public static int intersEndPercent = 30;
    public static int intersSplashAdsPercent = 30;
    // "imageUrl&appId"; a relative image url is a file in Application.persistentDataPath.
    public static string[] moreGamesData =
    {
        "moregames/game1.png&com.example.game1",
        "moregames/game2.png&com.example.game2"
    };
}
