/*
 * Toggle for the vibration flag, using ButtonToggle's default accessors unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonVibration : ButtonToggle
{
	override public void OnClick ()
	{
		base.OnClick ();
	}

}
