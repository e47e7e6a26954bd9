// Stand-in for the ads service (Google Mobile Ads), written from its callers in the game code: it behaves like the network's test ads, and answers through the callback only (didViewRewardAd and didReceiveReward stay as they are).
using System;
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public static GoogleMobileAdsDemoScript instance;

    // The switch a run uses to say that no rewarded ad is loaded.
    public bool noAdLoaded;

    public bool didViewRewardAd;
    public bool didReceiveReward;

    void Awake()
    {
        instance = this;
    }

    public bool IsRewardAdsLoaded()
    {
        return !noAdLoaded;
    }

    public void ShowRewardAds(Action<bool> callback)
    {
        if (noAdLoaded)
        {
            Debug.Log("Ads: no rewarded ad loaded");
            callback(false);
            return;
        }
        Debug.Log("Ads: rewarded ad shown");
        callback(true);
    }

    public void ShowInterstitial()
    {
        Debug.Log("Ads: interstitial shown");
    }
}
