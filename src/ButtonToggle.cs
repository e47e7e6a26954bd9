/*
 * Button that flips a boolean setting and swaps its sprites to match; Start and OnClick both
 * refresh them through UpdateUI. Subclasses can override the two virtual accessors to bind a
 * different setting; the base binds isVibrationOff.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggle : ButtonFunction
{
	public Sprite spriteOn, spriteOnHover, spriteOff, spriteOffHover;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		UpdateUI ();
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	private void UpdateUI() {
		bool value = GetSettingsValue();
		// The stored value means "off", so false shows the On sprites and true shows the Off
		// sprites.
		if(value == false) {
			button.image.sprite = spriteOn;
			// SpriteState is a struct, so it is copied, edited and assigned back; editing the copy
			// alone changes nothing.
			SpriteState state = button.spriteState;
			state.pressedSprite = spriteOnHover;
			button.spriteState = state;
		} else {
			button.image.sprite = spriteOff;
			SpriteState state = button.spriteState;
			state.pressedSprite = spriteOffHover;
			button.spriteState = state;
		}
	}

	override public void OnClick ()
	{
		base.OnClick ();
		ToggleSettingsValue ();
		UpdateUI ();
	}

	virtual protected bool GetSettingsValue() {
		GameData gameData = GameData.GetSharedGamedata ();
		return gameData.isVibrationOff;
	}

	virtual protected void ToggleSettingsValue() {
		GameData gameData = GameData.GetSharedGamedata ();
		gameData.isVibrationOff = !gameData.isVibrationOff;
	}
}
