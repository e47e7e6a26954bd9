/*
 * Plays a rewarded ad. The button is enabled at Start only if an ad is loaded and is disabled once
 * clicked. A successful view grants a random number of magic hats from the remote min to max, both
 * inclusive, since integer Random.Range excludes its upper bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWatchRewardAds : ButtonFunction
{
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		if (GoogleMobileAdsDemoScript.instance.IsRewardAdsLoaded ()) {
			button.interactable = true;
		} else {
			button.interactable = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	override public void OnClick ()
	{
		GoogleMobileAdsDemoScript.instance.ShowRewardAds (delegate(bool success) {
			if (success) {
				// give reward
				GlobalServices.shareInstance.AddRewardedMagicHats(Random.Range(FirebaseRemoteConfig.magicHatMinReward, FirebaseRemoteConfig.magicHatMaxReward + 1));
			}
		});
		button.interactable = false;
		base.OnClick ();
	}
}
