/*
 * Closes the battle reports popup, then plays ButtonTappedSound.
 */
using Tyrant;
using Tyrant.Data;
using UnityEngine;

public class BattleReportsPopup : Popup
{
	
	public override void ClosePopup()
	{
		base.ClosePopup();
		Managers.Audio.PlaySound(ButtonTappedSound);
	}
}
