using UnityEngine;

public class MoreGamesContainer : MonoBehaviour {

	public ButtonMoreGames[] buttons;

	// Use this for initialization
	void Start () {
		var moreGamesData = FirebaseRemoteConfig.moreGamesData;
		// Loops over the config entries, not the buttons, so there must be at least as many
		// buttons as entries; remaining buttons keep their scene state.
		for (int i = 0; i < moreGamesData.Length; i++) {
			buttons [i].LoadData (moreGamesData [i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
