/*
 * Shows one promotion button from a string split on '&': the first part is an image URL to load,
 * and the second is the app id that ShowGame opens in the store. Null data or data without '&'
 * hides the button and returns false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ButtonMoreGames : MonoBehaviour {

	string appID = "";

	public WWWImage wwwImage;
	public Button button;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool LoadData(string data) {
		if (data != null) {
			var splits = data.Split ('&');
			if (splits.Length > 1) {
				appID = splits [1];
				wwwImage.url = splits [0];
				wwwImage.LoadUrl ();
				return true;
			}
		}
		gameObject.SetActive(false);
		return false;
	}

	public void ShowGame() {
		Application.OpenURL ("market://details?id="+appID);
	}
}
